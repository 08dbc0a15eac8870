/*
 * Base for server-to-client messages read from a binary stream. Each subclass passes its message
 * id to the base constructor, reads its fields in read, and exposes a static handler slot.
 * handleEvent calls that handler with the message, then reset clears the fields. The three
 * messages declared here use ids 1, 2 and 3.
 */
using System.IO;
using UnityEngine;


public class S2CMsg :BytesStream{

	public int msgid;

	public S2CMsg(int _msgid){
		msgid=_msgid;
	}


	public virtual S2CMsgHandler getMsgHandler(){
		return null;
	}

	public virtual void read(Stream ms){
	}

	public virtual void reset(){
	}

	public void handleEvent(){
		S2CMsgHandler handler=getMsgHandler();
		// When no handler is assigned, nothing is called and the fields are not reset.
		if(handler!=null){
			handler(this);
			reset();
		}
	}


	public void print(){
		Debug.Log(this.ToString());
	}

}




public class S2CMsgRegGuestAcountRet :S2CMsg {


	/// <summary>
	/// Static, so one handler serves all instances of this message type; it stays null until
	/// assigned.
	/// </summary>
	public static S2CMsgHandler msg_handler=null;

	public bool ok;
	public string accountId;
	public int ts=0;

	public S2CMsgRegGuestAcountRet (): base(1)
	{

	}

	public override S2CMsgHandler getMsgHandler(){
		return msg_handler;
	}

	/// <summary>
	/// Reads ok, accountId and ts in this order, which the sender must match.
	/// </summary>
	public override  void read(Stream s){
		ok=readBool (s);
		accountId=readString (s);
		ts=readInt (s);
	}

	public override void reset(){
		ok=false;
		accountId=null;
		ts=0;
	}

	public override string ToString(){
		var str="S2CMsgRegGuestAcountRet{";
		str+="ok:"+ok+",";
		str+="accountId:"+accountId+",";
		str+="ts:"+ts+",";
		str+="}";
		return str;
	}

}







public class S2CMsgVerifyAndGetAccountRet :S2CMsg {


	public static S2CMsgHandler msg_handler=null;

	public bool ok;
	public string accountId;
	public int ts=0;

	public S2CMsgVerifyAndGetAccountRet (): base(2)
	{

	}

	public override S2CMsgHandler getMsgHandler(){
		return msg_handler;
	}

	/// <summary>
	/// Same layout and order as the id 1 message: a flag, a string and an int.
	/// </summary>
	public override  void read(Stream s){
		ok=readBool (s);
		accountId=readString (s);
		ts=readInt (s);
	}

	public override void reset(){
		ok=false;
		accountId=null;
		ts=0;
	}

	public override string ToString(){
		var str="S2CMsgVerifyAndGetAccountRet{";
		str+="ok:"+ok+",";
		str+="accountId:"+accountId+",";
		str+="ts:"+ts+",";
		str+="}";
		return str;
	}

}






public class S2CMsgLoginRet :S2CMsg {


	public static S2CMsgHandler msg_handler=null;

	public bool ok;

	public S2CMsgLoginRet (): base(3)
	{

	}

	public override S2CMsgHandler getMsgHandler(){
		return msg_handler;
	}

	/// <summary>
	/// Carries only a success flag.
	/// </summary>
	public override  void read(Stream s){
		ok=readBool (s);
	}

	public override void reset(){
		ok=false;
	}

	public override string ToString(){
		var str="S2CMsgLoginRet{";
		str+="ok:"+ok+",";
		str+="}";
		return str;
	}

}
