/*
 * Keeps the saved guest and platform accounts in an encoded app.json under the base path, and
 * starts the table loading. AppConfig is a single lazily made instance. Its constructor makes sure
 * the file exists, writing an encoded empty object when it does not, then decodes the file and
 * fills the two accounts. toJsonFile writes them back the same way, while the current account
 * lives only in memory. DB runs its setup once and returns a table's bytes from a copied data
 * file, or from the bundled Resources when no copy exists.
 */
using UnityEngine;
using System.IO;
using Data;

public class AppConfig
{
	public class AccountInfo
	{
		public string accountId;
		public string accountKey;
		public bool isBindPlatform;
		public string platform;
		public string platformUserid;

		public AccountInfo()
		{

		}

		public AccountInfo(JSONObject jo)
		{
			jo.GetField(ref this.accountId, "accountId");
			jo.GetField(ref this.accountKey, "accountKey");
			jo.GetField(ref this.isBindPlatform, "isBindPlatform");
			jo.GetField(ref this.platform, "platform");
			jo.GetField(ref this.platformUserid, "platformUserid");
		}

		public JSONObject toJson()
		{
			JSONObject j = new JSONObject();
			j.AddField("accountId", this.accountId);
			j.AddField("accountKey", this.accountKey);
			j.AddField("isBindPlatform", this.isBindPlatform);
			j.AddField("platform", this.platform);
			j.AddField("platformUserid", this.platformUserid);
			return j;
		}

		public override string ToString()
		{
			return toJson().ToString();
		}
	}

	private static AppConfig instance;

	public static AppConfig Instance
	{
		get
		{
			if (instance == null)
				instance = new AppConfig();
			return instance;
		}
	}

	private string jsonPath;
	public AccountInfo currentAccount;
	public AccountInfo guestAccount;
	public AccountInfo platformAccount;

	public void setCurrentAccountInfo(AccountInfo info)
	{
		this.currentAccount = info;
	}

	public AppConfig()
	{
		this.jsonPath = Constants.BASE_PATH + "app.json";
		// checkJsonFile must come first, because loadFromJson reads the file with no existence
		// check.
		checkJsonFile();
		loadFromJson();
	}

    void checkJsonFile()
    {
		if (!System.IO.File.Exists(this.jsonPath)) 
		{
			byte[] encodedData = encode("{}");
			System.IO.File.WriteAllBytes(this.jsonPath, encodedData);			
		}
    }

	void loadFromJson()
	{
		byte[] encodedData = System.IO.File.ReadAllBytes(this.jsonPath);
		
		string jsonString = decode(encodedData);

		JSONObject jo = new JSONObject(jsonString);
		// A missing key leaves that account null, so a fresh file holding only an empty object
		// loads with neither account.
		if (jo["guestAccount"] != null)
			this.guestAccount = new AccountInfo(jo["guestAccount"]);
		if (jo["platformAccount"] != null)
			this.platformAccount = new AccountInfo(jo["platformAccount"]);
	}

	public void toJsonFile()
	{
		JSONObject jo = new JSONObject();
		// A null account is left out rather than written empty, which matches the key checks in
		// loadFromJson.
		if (this.guestAccount != null)
			jo.AddField("guestAccount", this.guestAccount.toJson());
		if (this.platformAccount != null)
			jo.AddField("platformAccount", this.platformAccount.toJson());

		string infoString = jo.ToString();

		byte[] encodedData = encode(infoString);
		System.IO.File.WriteAllBytes(this.jsonPath, encodedData);
	}

	private byte[] encode(string j)
	{
		return Util.encodeJSON(j);
	}

	private string decode(byte[] j)
	{
		return Util.decodeJSON(j);
    }
}

public class DB : Account
{
	public static DBAsset dbExcel = null;
	public static DBAsset dbLevel;
	
	private static bool isInit = false;
	
	/** init db */
	public static void init()
	{
        if (isInit) return;

		ExcelInit.init();
        LevelData.loadAll();
		DBAssetFactory.Instance.startThread();
		// Set only after all three steps return, so a throw in any of them lets a later call run
		// the whole setup again.
		isInit = true;	
    }
	
	public static byte[] getBytes(string dbName)
	{
		// A copy under DATA_PATH takes priority over the Resources asset DB/<name>.
		string path = Constants.DATA_PATH + dbName + ".bytes";
		if (!File.Exists(path) )//如果没有拷贝，那么使用resource下的
		{
			TextAsset t = (TextAsset)Resources.Load("DB/"+ dbName );  //从assets里面取出2进制资源
			return t.bytes;
		}
		else
		{
			return File.ReadAllBytes(path);
		}
	}
	
	

}
