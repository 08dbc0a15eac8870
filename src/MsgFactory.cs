using System.Collections.Generic;
using System.IO;

/// <summary>
/// Turns the server's packets into S2CMsg objects (by message id) on the network thread, and hands
/// them to their handlers on the main thread, once per frame.
/// </summary>
public static class MsgFactory
{
	static readonly Queue<S2CMsg> received = new Queue<S2CMsg> ();

	public static S2CMsg createS2CMsg (int msgid)
	{
		switch (msgid) {
		case 1:
			return new S2CMsgRegGuestAcountRet ();
		case 2:
			return new S2CMsgVerifyAndGetAccountRet ();
		case 3:
			return new S2CMsgLoginRet ();
		}
		return null;
	}

	/// <summary>
	/// Reads one message body; an unknown id is dropped.
	/// </summary>
	public static void receive (int msgid, byte[] body)
	{
		S2CMsg msg = createS2CMsg (msgid);
		if (msg == null) {
			UnityEngine.Debug.Log ("unknown msg id: " + msgid);
			return;
		}
		msg.read (new MemoryStream (body));
		lock (received) {
			received.Enqueue (msg);
		}
	}

	public static void runS2CMsg ()
	{
		while (true) {
			S2CMsg msg;
			lock (received) {
				if (received.Count == 0) {
					return;
				}
				msg = received.Dequeue ();
			}
			msg.handleEvent ();
		}
	}
}
