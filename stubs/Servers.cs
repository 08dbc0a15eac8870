// Stand-ins for the game's servers, on this machine (127.0.0.1): the update server (update.php:
// the files it serves with their MD5), the center server (getServer: the API server's address),
// the API server (bfapi/: guest accounts, uploaded saves, exchange codes that are used up, and
// Unicom WO billing, which answers unpaid unless a test's own call has set it to pay) and the
// socket server on port 8002 that TestNet logs in to. Servers.Start points the game's
// *.game.example hosts at them through the setting GAME_HOSTS that the WWW stand-in reads, after
// the user's own entries. Accounts, uploaded saves and used codes are kept in StateFile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public static class Servers
{
    public static HttpServer Update, Center, Api;
    public static SocketServer Socket;
    /// <summary>The folder whose files the update server serves (its update.json adds centerUrl and clientUpdate).</summary>
    public static string UpdateFolder;
    /// <summary>For a test only: WO payments succeed from now on.</summary>
    public static bool PayWO;
    /// <summary>The file that keeps what the servers remember between runs, or null.</summary>
    public static string StateFile;

    static readonly Dictionary<string, string> keys = new Dictionary<string, string>();
    static readonly Dictionary<string, string> saves = new Dictionary<string, string>();
    static readonly HashSet<string> usedCodes = new HashSet<string>();
    static readonly Dictionary<string, int> trades = new Dictionary<string, int>();
    static int nextTrade;

    class State { public Dictionary<string, string> keys, saves; public HashSet<string> usedCodes; }

    static void Load()
    {
        if (StateFile == null || !File.Exists(StateFile)) return;
        State st = Newtonsoft.Json.JsonConvert.DeserializeObject<State>(File.ReadAllText(StateFile));
        foreach (KeyValuePair<string, string> kv in st.keys) keys[kv.Key] = kv.Value;
        foreach (KeyValuePair<string, string> kv in st.saves) saves[kv.Key] = kv.Value;
        usedCodes.UnionWith(st.usedCodes);
    }

    /// <summary>Writes what the servers remember (called under the lock of keys).</summary>
    static void Keep()
    {
        if (StateFile != null) File.WriteAllText(StateFile, Newtonsoft.Json.JsonConvert.SerializeObject(new State { keys = keys, saves = saves, usedCodes = usedCodes }));
    }

    /// <summary>The exchange codes: gold, rare, gem, star and items (item id, count).</summary>
    public static readonly Dictionary<string, int[][]> Codes = new Dictionary<string, int[][]>
    {
        { "WELCOME", new[] { new[] { 100, 10, 5, 0 } } },
        { "STARGIFT", new[] { new[] { 0, 0, 0, 3 }, new[] { 2001, 2 }, new[] { 2003, 1 } } },
        { "TREASURE", new[] { new[] { 2000, 200, 200, 0 }, new[] { 1009, 2 }, new[] { 3004, 2 } } },
    };

    public static void Start()
    {
        Load();
        Update = new HttpServer(UpdateAnswer);
        Center = new HttpServer(r => Json(new Dictionary<string, object> { { "url", "http://127.0.0.1:" + Api.Port + "/bfapi/" } }));
        Api = new HttpServer(ApiAnswer);
        Socket = SocketServer.TryStart(8002);
        string user = Environment.GetEnvironmentVariable("GAME_HOSTS");
        Environment.SetEnvironmentVariable("GAME_HOSTS", (string.IsNullOrEmpty(user) ? "" : user + ",") + "update.game.example=127.0.0.1:" + Update.Port
            + ",center.game.example=127.0.0.1:" + Center.Port + ",api.game.example=127.0.0.1:" + Api.Port);
    }

    public static void Stop()
    {
        foreach (HttpServer s in new[] { Update, Center, Api }) if (s != null) s.Stop();
        if (Socket != null) Socket.Stop();
    }

    static string Md5(byte[] b) { return BitConverter.ToString(MD5.Create().ComputeHash(b)).Replace("-", ""); }

    static byte[] Json(Dictionary<string, object> o) { return Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(o)); }

    static byte[] UpdateAnswer(HttpListenerRequest r)
    {
        string folder = UpdateFolder;
        string path = Uri.UnescapeDataString(r.Url.AbsolutePath.TrimStart('/'));
        if (path.StartsWith("files/"))
        {
            string file = folder == null ? null : Path.GetFullPath(Path.Combine(folder, path.Substring(6)));
            if (file == null || !file.StartsWith(Path.GetFullPath(folder)) || !File.Exists(file)) return null;
            return File.ReadAllBytes(file);
        }
        Dictionary<string, object> answer = new Dictionary<string, object>();
        List<object> files = new List<object>();
        if (folder != null && Directory.Exists(folder))
        {
            foreach (string f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f))
            {
                string rel = Path.GetRelativePath(folder, f).Replace('\\', '/');
                if (rel == "update.json") continue;
                files.Add(new Dictionary<string, object> { { "file", rel }, { "url", "http://update.game.example/files/" + rel }, { "md5", Md5(File.ReadAllBytes(f)) } });
            }
            string extra = Path.Combine(folder, "update.json");
            if (File.Exists(extra))
                foreach (KeyValuePair<string, object> kv in Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(extra))) answer[kv.Key] = kv.Value;
        }
        answer["files"] = files;
        return Json(answer);
    }

    /// <summary>The API: each request is a JSON object with the account's id and key.</summary>
    static byte[] ApiAnswer(HttpListenerRequest r)
    {
        string name = r.Url.AbsolutePath.Substring(r.Url.AbsolutePath.LastIndexOf('/') + 1);
        Dictionary<string, object> q;
        using (StreamReader sr = new StreamReader(r.InputStream, Encoding.UTF8))
            q = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(sr.ReadToEnd()) ?? new Dictionary<string, object>();
        Func<string, string> s = k => q.ContainsKey(k) && q[k] != null ? q[k].ToString() : "";
        Dictionary<string, object> a = new Dictionary<string, object>();
        lock (keys)
        {
            string id = s("accountId"), key = s("accountKey");
            int login = Login(id, key);
            switch (name)
            {
                case "login":
                    a["state"] = login;
                    a["errcode"] = login == 0 ? 1 : 0;
                    break;
                case "uploadJsonData":
                    a["isOk"] = login != 0;
                    if (login != 0) { saves[id] = s("json"); Keep(); }
                    a["errcode"] = login == 0 ? 1 : 0;
                    break;
                case "exchangeCode":
                    string code = s("code").Trim().ToUpperInvariant();
                    int[][] reward;
                    if (login == 0) a["errcode"] = 3;
                    else if (!Codes.TryGetValue(code, out reward)) a["errcode"] = 1;
                    else if (!usedCodes.Add(id + "/" + code)) a["errcode"] = 2;
                    else
                    {
                        Keep();
                        a["errcode"] = 0;
                        a["gold"] = reward[0][0]; a["rare"] = reward[0][1]; a["gem"] = reward[0][2]; a["star"] = reward[0][3];
                        a["items"] = reward.Skip(1).ToArray();
                    }
                    break;
                case "woPaymentCodeSMS":
                    string phone = s("paymentUser");
                    if (phone.Length != 11 || !phone.All(char.IsDigit)) { a["errcode"] = 1; break; }
                    string trade = "WO" + (++nextTrade).ToString("D8");
                    trades[trade] = int.Parse("0" + s("chargeId"));
                    a["errcode"] = 0;
                    a["outTradeNo"] = trade;
                    break;
                case "woPayment":
                    string t = s("outTradeNo");
                    if (!trades.ContainsKey(t) || s("paymentcodesms").Length == 0) a["errcode"] = 1;
                    else if (!PayWO) a["errcode"] = 2;
                    else { trades.Remove(t); a["errcode"] = 0; a["transactionId"] = "T" + t; }
                    break;
                default:
                    return null;
            }
        }
        return Json(a);
    }

    /// <summary>0: refused (a known id with another key); 1: logged in; 2: a new id registered.</summary>
    public static int Login(string id, string key)
    {
        lock (keys)
        {
            string known;
            if (string.IsNullOrEmpty(id)) return 0;
            if (!keys.TryGetValue(id, out known)) { keys[id] = key; Keep(); return 2; }
            return known == key ? 1 : 0;
        }
    }

    /// <summary>The save last uploaded for an account, or null.</summary>
    public static string UploadedSave(string id) { lock (keys) { string s; return saves.TryGetValue(id, out s) ? s : null; } }
}

/// <summary>An HTTP server on a free loopback port; a null answer is 404.</summary>
public class HttpServer
{
    readonly HttpListener listener = new HttpListener();
    public readonly int Port;

    public HttpServer(Func<HttpListenerRequest, byte[]> answer)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); }
                catch (Exception) { return; }
                byte[] body;
                try { body = answer(c.Request); }
                catch (Exception) { body = null; c.Response.StatusCode = 500; }
                if (body == null && c.Response.StatusCode != 500) c.Response.StatusCode = 404;
                if (body != null) c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Close(); }
}

/// <summary>
/// The socket login server: a packet from the client is its body's length, a sign and the body
/// XOR-encoded with the client's key table (whose placeholder keys are zero, so the byte is 187);
/// the body is the message id and its fields (big-endian ints, strings as a 2-byte length and UTF-8).
/// Login (id 3: account id, key) is answered with message 3 (ok), as the API server decides it.
/// </summary>
public class SocketServer
{
    readonly TcpListener listener;

    SocketServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public static SocketServer TryStart(int port)
    {
        try { return new SocketServer(port); }
        catch (SocketException e) { Console.WriteLine("socket server: port " + port + ": " + e.Message); return null; }
    }

    public void Stop() { listener.Stop(); }

    void Accept()
    {
        while (true)
        {
            TcpClient c;
            try { c = listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            new Thread(() => Serve(c)) { IsBackground = true }.Start();
        }
    }

    static int ReadInt(Stream s)
    {
        byte[] b = ReadBytes(s, 4);
        return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
    }

    static byte[] ReadBytes(Stream s, int n)
    {
        byte[] b = new byte[n];
        for (int read = 0; read < n;)
        {
            int k = s.Read(b, read, n - read);
            if (k <= 0) throw new EndOfStreamException();
            read += k;
        }
        return b;
    }

    static string ReadString(Stream s)
    {
        byte[] l = ReadBytes(s, 2);
        return Encoding.UTF8.GetString(ReadBytes(s, (l[0] << 8) | l[1]));
    }

    static void Serve(TcpClient c)
    {
        using (c)
        {
            NetworkStream s = c.GetStream();
            try
            {
                while (true)
                {
                    int len = ReadInt(s);
                    ReadInt(s);
                    byte[] body = ReadBytes(s, len);
                    for (int i = 0; i < body.Length; i++) body[i] ^= 187;
                    MemoryStream ms = new MemoryStream(body);
                    int id = ReadInt(ms);
                    if (id != 3) continue;
                    bool ok = Servers.Login(ReadString(ms), ReadString(ms)) != 0;
                    byte[] answer = { 0, 0, 0, 5, 0, 0, 0, 3, (byte)(ok ? 1 : 0) };
                    s.Write(answer, 0, answer.Length);
                }
            }
            catch (Exception) { }
        }
    }
}
