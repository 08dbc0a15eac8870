using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// The socket connection to the game server. A packet to the server is its body's length (int),
/// NetEncoder's sign for that length (int) and the body encoded by NetEncoder; the body is the
/// message id (int) and its fields. A packet from the server is its body's length (int) and the
/// plain body, read on a background thread and queued in MsgFactory.
/// </summary>
public class Net : BytesStream
{
	string host;
	int port;
	TcpClient client;
	NetworkStream stream;
	Thread receiver;
	NetEncoder encoder = new NetEncoder ();
	volatile bool running;

	public Net (string host, int port)
	{
		this.host = host;
		this.port = port;
	}

	public void startNetwork ()
	{
		try {
			client = new TcpClient (host, port);
			stream = client.GetStream ();
			running = true;
			receiver = new Thread (receive);
			receiver.IsBackground = true;
			receiver.Start ();
		} catch (Exception e) {
			Debug.Log ("net connect error: " + e.Message);
		}
	}

	public void sendMsg (C2SMsg msg)
	{
		if (stream == null) {
			Debug.Log ("net not connected, msg dropped: " + msg.msgid);
			return;
		}
		MemoryStream body = new MemoryStream ();
		writeInt (body, msg.msgid);
		msg.write (body);
		byte[] b = body.ToArray ();
		int sign = encoder.genSign (b.Length);
		encoder.encode (b);
		MemoryStream packet = new MemoryStream ();
		writeInt (packet, b.Length);
		writeInt (packet, sign);
		packet.Write (b, 0, b.Length);
		byte[] p = packet.ToArray ();
		stream.Write (p, 0, p.Length);
	}

	void receive ()
	{
		try {
			while (running) {
				int len = readInt (stream);
				byte[] body = new byte[len];
				int read = 0;
				while (read < len) {
					int n = stream.Read (body, read, len - read);
					if (n <= 0) {
						throw new EndOfStreamException ();
					}
					read += n;
				}
				MemoryStream ms = new MemoryStream (body);
				int msgid = readInt (ms);
				byte[] rest = new byte[len - 4];
				Array.Copy (body, 4, rest, 0, rest.Length);
				MsgFactory.receive (msgid, rest);
			}
		} catch (Exception e) {
			if (running) {
				Debug.Log ("net closed: " + e.Message);
			}
		}
	}

	public void stop ()
	{
		running = false;
		if (client != null) {
			client.Close ();
		}
	}
}
