using System.IO;

/// <summary>
/// A message to the server: its id, then its fields.
/// </summary>
public class C2SMsg : BytesStream
{
	public int msgid;

	public C2SMsg (int _msgid)
	{
		msgid = _msgid;
	}

	public virtual void write (Stream s)
	{
	}
}

public class C2SMsgLogin : C2SMsg
{
	public string accountId;
	public string accountKey;

	public C2SMsgLogin () : base(3)
	{
	}

	public override void write (Stream s)
	{
		writeString (s, accountId);
		writeString (s, accountKey);
	}
}
