using System.IO;
using System.Text;

/// <summary>
/// Reads and writes the socket protocol's values: ints big-endian in 4 bytes, a bool in 1 byte,
/// a string as its UTF-8 length in 2 bytes (big-endian) and then its bytes.
/// </summary>
public class BytesStream
{
	protected bool readBool (Stream s)
	{
		return readByte (s) != 0;
	}

	protected int readInt (Stream s)
	{
		return (readByte (s) << 24) | (readByte (s) << 16) | (readByte (s) << 8) | readByte (s);
	}

	protected string readString (Stream s)
	{
		int len = (readByte (s) << 8) | readByte (s);
		byte[] b = new byte[len];
		for (int i = 0; i < len; i++) {
			b [i] = (byte)readByte (s);
		}
		return Encoding.UTF8.GetString (b);
	}

	protected void writeBool (Stream s, bool v)
	{
		s.WriteByte ((byte)(v ? 1 : 0));
	}

	protected void writeInt (Stream s, int v)
	{
		s.WriteByte ((byte)(v >> 24));
		s.WriteByte ((byte)(v >> 16));
		s.WriteByte ((byte)(v >> 8));
		s.WriteByte ((byte)v);
	}

	protected void writeString (Stream s, string v)
	{
		byte[] b = Encoding.UTF8.GetBytes (v ?? string.Empty);
		s.WriteByte ((byte)(b.Length >> 8));
		s.WriteByte ((byte)b.Length);
		s.Write (b, 0, b.Length);
	}

	static int readByte (Stream s)
	{
		int b = s.ReadByte ();
		if (b < 0) {
			throw new EndOfStreamException ();
		}
		return b;
	}
}
