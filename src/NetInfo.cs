/*
 * Base for binary info records built on BytesStream. The one-argument write and read forward to
 * the virtual two-argument overloads with the flag set to true. DeviceInfo overrides both to
 * handle imei, imsi and the screen size in a fixed order, and ignores the flag.
 */
using UnityEngine;
using System.IO;

public class NetInfo : BytesStream {

	public NetInfo ()
	{

	}

	public void write (Stream s)
	{
		write (s, true);
	}

	public virtual void write (Stream s, bool write_super)
	{

	}

	public void read (Stream s)
	{
		read (s, true);
	}
	public virtual void read (Stream s, bool read_super)
	{

	}

	public void print ()
	{
		UnityEngine.Debug.Log (ToString ());
	}

}

public class DeviceInfo : NetInfo {
	public  bool is_super=true;
	public  string imei;
	public  string imsi;
	public  int screenWidth;
	public  int ScreenHeight;

	public DeviceInfo(){
	}

	/// <summary>
	/// The field order must match write exactly: the two strings, then the two ints.
	/// </summary>
	public override void read (Stream s, bool read_super)
	{
		imei=readString (s);
		imsi=readString (s);
		screenWidth=readInt (s);
		ScreenHeight=readInt (s);
	}
	public override void write (Stream os, bool write_super)
	{
		writeString (os, imei);
		writeString (os, imsi);
		writeInt (os, screenWidth);
		writeInt (os, ScreenHeight);
	}
	public override string ToString ()
	{
		string str="DeviceInfo{";

		str+="imei:"+imei+",";
		str+="imsi:"+imsi+",";
		str+="screenWidth:"+screenWidth+",";
		str+="ScreenHeight:"+ScreenHeight+",";


		str+="}";
		return str;
	}
}
