/*
 * Opens a network connection on start, registers onMsg for login replies and sends a login
 * message. Update runs received messages each frame, and quitting stops the connection.
 */
using UnityEngine;

public class TestNet : MonoBehaviour {
	private Net net;

	public void onMsg (S2CMsg msg) {
		S2CMsgLoginRet loginRet = (S2CMsgLoginRet)msg;
		Debug.Log (loginRet.ok);
	}

	void Start () {
		net = new Net ("127.0.0.1", 8002);
		net.startNetwork ();
		S2CMsgLoginRet.msg_handler = new S2CMsgHandler (onMsg);
		
		
		C2SMsgLogin msg = new C2SMsgLogin ();
		msg.accountId = "123";
		msg.accountKey = string.Empty;
		net.sendMsg (msg);
	}

	void Update () {
		MsgFactory.runS2CMsg ();
	}

	void OnApplicationQuit () {
		net.stop ();
		Debug.Log ("exit...");
	}
}
