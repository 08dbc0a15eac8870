/*
 * A request class names its endpoint in name, builds its empty reply type in newRet and adds its
 * own fields in write. go wraps those fields with the account, posts them, and hands the reply to
 * that reply type's read. Each read override calls base.read first, so errcode, isOk and state are
 * filled the same way for every request before the request's own fields. A field missing from the
 * reply keeps its default, because each GetField is given no fail callback.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The game server's HTTP API. Each request posts its fields as JSON, with the current account's
/// id and key, to the game server + its name, and calls back on the main thread with its reply; a
/// request that fails on the network calls back with errcode -1.
/// </summary>
namespace HttpServerAPI
{
	public delegate void ServerAPICallback (ServerAPIRet r);

	public class ServerAPIRet
	{
		public int errcode;
		public bool isOk;
		public int state;

		public virtual void read (JSONObject j)
		{
			j.GetField (ref errcode, "errcode", null);
			j.GetField (ref isOk, "isOk", null);
			j.GetField (ref state, "state", null);
		}
	}

	public abstract class ServerAPI
	{
		protected abstract string name ();

		protected abstract ServerAPIRet newRet ();

		protected abstract void write (JSONObject j);

		public void go (ServerAPICallback callback)
		{
			JSONObject j = new JSONObject ();
			// With no current account the body carries only the request's own fields.
			AppConfig.AccountInfo account = AppConfig.Instance.currentAccount;
			if (account != null) {
				j.AddField ("accountId", account.accountId);
				j.AddField ("accountKey", account.accountKey);
			}
			// write runs after the account fields, so a request can replace them; Login does this
			// with SetField.
			write (j);
			// Until HttpCenterAPI has stored the game server's address, GAME_SERVER_URL is null
			// and the API server is used. The endpoint name is appended with no separator, so
			// "login" goes to the base URL plus "login".
			string url = (Constants.GAME_SERVER_URL ?? Constants.API_SERVER_URL) + name ();
			// Giving WWW a body makes it a POST; the body is the JSON text in UTF-8.
			WWW www = new WWW (url, Encoding.UTF8.GetBytes (j.ToString ()));
			WWWPoller.wait (www, () => {
				// The reply object is made only once the WWW is done, and a new one is made for
				// each call.
				ServerAPIRet ret = newRet ();
				if (string.IsNullOrEmpty (www.error)) {
					ret.read (new JSONObject (www.text));
				} else {
					Debug.Log (name () + ": " + www.error);
					// On a network error only errcode is set. isOk stays false, state stays 0 and
					// the request's own reply fields keep their defaults (for example,
					// ExchangeCodeRet.items stays empty).
					ret.errcode = -1;
				}
				callback (ret);
			});
		}
	}

	public class Login : ServerAPI
	{
		public string accountId;
		public string accountKey;

		protected override string name () { return "login"; }

		protected override ServerAPIRet newRet () { return new LoginRet (); }

		protected override void write (JSONObject j)
		{
			// SetField is used here, not AddField, so that these values take the place of the
			// current account's id and key that go already added.
			j.SetField ("accountId", new JSONObject (JSONObject.Type.STRING) { str = accountId });
			j.SetField ("accountKey", new JSONObject (JSONObject.Type.STRING) { str = accountKey });
		}
	}

	public class LoginRet : ServerAPIRet
	{
	}

	public class UploadJsonData : ServerAPI
	{
		public string json;

		protected override string name () { return "uploadJsonData"; }

		protected override ServerAPIRet newRet () { return new UploadJsonDataRet (); }

		protected override void write (JSONObject j)
		{
			j.AddField ("json", json);
		}
	}

	public class UploadJsonDataRet : ServerAPIRet
	{
	}

	public class ExchangeCode : ServerAPI
	{
		public string code;

		protected override string name () { return "exchangeCode"; }

		protected override ServerAPIRet newRet () { return new ExchangeCodeRet (); }

		protected override void write (JSONObject j)
		{
			j.AddField ("code", code);
		}
	}

	public class ExchangeCodeRet : ServerAPIRet
	{
		public int gold;
		public int rare;
		public int gem;
		public int star;
		public List<int[]> items = new List<int[]> ();

		public override void read (JSONObject j)
		{
			base.read (j);
			j.GetField (ref gold, "gold", null);
			j.GetField (ref rare, "rare", null);
			j.GetField (ref gem, "gem", null);
			j.GetField (ref star, "star", null);
			// If the reply has no items field, list is null and the loop adds nothing.
			JSONObject list = j ["items"];
			for (int i = 0; list != null && i < list.Count; i++) {
				// Each entry is read as an array whose first two numbers are kept, cast from float
				// to int. For example, [[3,2],[7,1]] gives {3,2} and {7,1}.
				items.Add (new int[] { (int)list [i] [0].n, (int)list [i] [1].n });
			}
		}
	}

	public class WOPaymentCodeSMS : ServerAPI
	{
		public string paymentUser;
		public int chargeId;

		protected override string name () { return "woPaymentCodeSMS"; }

		protected override ServerAPIRet newRet () { return new WOPaymentCodeSMSRet (); }

		protected override void write (JSONObject j)
		{
			j.AddField ("paymentUser", paymentUser);
			j.AddField ("chargeId", chargeId);
		}
	}

	public class WOPaymentCodeSMSRet : ServerAPIRet
	{
		public string outTradeNo;

		public override void read (JSONObject j)
		{
			base.read (j);
			j.GetField (ref outTradeNo, "outTradeNo", null);
		}
	}

	public class WOPayment : ServerAPI
	{
		public string outTradeNo;
		public string paymentcodesms;

		protected override string name () { return "woPayment"; }

		protected override ServerAPIRet newRet () { return new WOPaymentRet (); }

		protected override void write (JSONObject j)
		{
			j.AddField ("outTradeNo", outTradeNo);
			j.AddField ("paymentcodesms", paymentcodesms);
		}
	}

	public class WOPaymentRet : ServerAPIRet
	{
		public string transactionId;

		public override void read (JSONObject j)
		{
			base.read (j);
			j.GetField (ref transactionId, "transactionId", null);
		}
	}
}
