using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game started as a user starts it: the host program in its own process, with a fresh save
/// folder (or a given one) and a fixed random seed, fed the commands given; it keeps what the host
/// printed and reads the save it wrote.
/// </summary>
public class HostRun
{
    public string Data;
    public string Output;

    /// <summary>Boots, presses start and goes through the intro slides: the player on the map.</summary>
    public const string ToMap = @"
frames 5
call Bootstrap Bootstrap.onStartGameBtnClick
frames 30
click UI Root/MainGuidance/BeginGuidanceView
click UI Root/MainGuidance/BeginGuidanceView
click UI Root/MainGuidance/BeginGuidanceView
frames 30
";

    public static HostRun Run(string commands, string data = null, params string[] options)
    {
        HostRun r = new HostRun { Data = data ?? Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N")) };
        string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
        ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string a in new[] { host, "--data", r.Data, "--seed", "1" }.Concat(options)) psi.ArgumentList.Add(a);
        using (Process p = Process.Start(psi))
        {
            p.StandardInput.Write(commands + "\nquit\n");
            p.StandardInput.Close();
            r.Output = p.StandardOutput.ReadToEnd();
            if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException(r.Output); }
        }
        return r;
    }

    /// <summary>The current account's save file, decoded as the game decodes it (plain when the SDK set debug).</summary>
    public string SavePath
    {
        get
        {
            JSONObject app = new JSONObject(Decode(File.ReadAllBytes(Path.Combine(Data, "app.json"))));
            string id = null;
            app["guestAccount"].GetField(ref id, "accountId");
            return Path.Combine(Data, "game", id);
        }
    }

    static string Decode(byte[] b) { return b.Length > 0 && b[0] == '{' ? System.Text.Encoding.UTF8.GetString(b) : Util.decodeJSON(b); }

    public JSONObject Save() { return new JSONObject(Decode(File.ReadAllBytes(SavePath))); }

    /// <summary>Changes the save as if time had passed (the game reads its dates from it).</summary>
    public void EditSave(Action<JSONObject> edit)
    {
        JSONObject save = Save();
        edit(save);
        File.WriteAllBytes(SavePath, Util.encodeJSON(save.ToString()));
    }

    /// <summary>How many of an item the bag holds.</summary>
    public int Bag(int itemId)
    {
        foreach (JSONObject b in Save()["bagItems"].list)
        {
            int id = 0, n = 0;
            b.GetField(ref id, "itemId");
            b.GetField(ref n, "itemNum");
            if (id == itemId) return n;
        }
        return 0;
    }

    public int Player(string field)
    {
        int v = 0;
        Save()["player"].GetField(ref v, field);
        return v;
    }

    /// <summary>The lines that the last 'tree' of a path printed (or the n-th one).</summary>
    public string[] Tree(string path, int n = -1)
    {
        string[] lines = Output.Split('\n');
        int[] at = Enumerable.Range(0, lines.Length).Where(i => lines[i].TrimEnd() == "> tree " + path).ToArray();
        int start = at.Length == 0 ? -1 : n < 0 ? at[at.Length - 1] : at[n];
        return start < 0 ? new string[0] : lines.Skip(start + 1).TakeWhile(l => !l.StartsWith("> ")).ToArray();
    }
}

/// <summary>A host kept running: commands are sent one batch at a time and their output read back.</summary>
public class HostSession : IDisposable
{
    readonly Process p;
    readonly System.Text.StringBuilder output = new System.Text.StringBuilder();
    int marks;
    public readonly string Data;

    public HostSession(string data = null)
    {
        Data = data ?? Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N"));
        ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--data", Data, "--seed", "1" }) psi.ArgumentList.Add(a);
        p = Process.Start(psi);
        p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
        p.BeginOutputReadLine();
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(string commands)
    {
        string mark = "__mark" + (++marks);
        int start;
        lock (output) start = output.Length;
        p.StandardInput.WriteLine(commands.Trim() + "\ntree " + mark);
        p.StandardInput.Flush();
        for (int i = 0; i < 12000; i++)
        {
            lock (output)
            {
                string s = output.ToString(start, output.Length - start);
                int end = s.IndexOf("> tree " + mark);
                if (end >= 0) return s.Substring(0, end);
            }
            System.Threading.Thread.Sleep(10);
        }
        throw new TimeoutException(commands);
    }

    /// <summary>The commands that draw a line of three or more on the board in the output of 'tree UI Root/GamePanel', or null.</summary>
    public static string Line(string tree, int length = 3, int avoid = 0)
    {
        Dictionary<(int, int), int> colour = new Dictionary<(int, int), int>();
        foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(tree, @"ele_(\d+)_(\d+) \[\w+, UISprite 'element_(ball_(\d+)|rainbow)[^']*'"))
            colour[(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))] = m.Groups[3].Value == "rainbow" ? -1 : int.Parse(m.Groups[4].Value);
        HashSet<string> walls = new HashSet<string>(System.Text.RegularExpressions.Regex.Matches(tree, @"([hv]Wall_\d+_\d+) \[").Select(m => m.Groups[1].Value));
        foreach (var start in colour.Keys.Where(k => colour[k] > 0 && colour[k] != avoid))
        {
            List<(int, int)> path = new List<(int, int)> { start };
            if (Grow(path, colour, colour[start], length, walls))
                return "press UI Root/GamePanel/ele_" + path[0].Item1 + "_" + path[0].Item2 + "\n"
                    + string.Concat(path.Skip(1).Select(c => "over UI Root/GamePanel/ele_" + c.Item1 + "_" + c.Item2 + "\n"))
                    + "release UI Root/GamePanel/ele_" + path[0].Item1 + "_" + path[0].Item2 + "\n";
        }
        return null;
    }

    /// <summary>Whether a wall stands by a step (kept clear of any wall at either cell's edges).</summary>
    static bool Walled((int, int) a, (int, int) b, HashSet<string> walls)
    {
        foreach (var cell in new[] { a, b })
        {
            if (a.Item2 != b.Item2 && walls.Contains("vWall_" + cell.Item1 + "_" + Math.Max(a.Item2, b.Item2))) return true;
            if (a.Item1 != b.Item1 && (walls.Contains("hWall_" + Math.Min(a.Item1, b.Item1) + "_" + cell.Item2) || walls.Contains("hWall_" + Math.Max(a.Item1, b.Item1) + "_" + cell.Item2))) return true;
        }
        return false;
    }

    static bool Grow(List<(int, int)> path, Dictionary<(int, int), int> colour, int c, int length, HashSet<string> walls)
    {
        if (path.Count == length) return true;
        var last = path[path.Count - 1];
        for (int dr = -1; dr <= 1; dr++)
            for (int dc = -1; dc <= 1; dc++)
            {
                var next = (last.Item1 + dr, last.Item2 + dc);
                int k;
                if (path.Contains(next) || !colour.TryGetValue(next, out k) || (k != c && k != -1) || Walled(last, next, walls)) continue;
                path.Add(next);
                if (Grow(path, colour, c, length, walls)) return true;
                path.RemoveAt(path.Count - 1);
            }
        return false;
    }

    public void Dispose()
    {
        try { p.StandardInput.WriteLine("quit"); p.StandardInput.Close(); p.WaitForExit(20000); } catch (Exception) { }
        if (!p.HasExited) p.Kill();
    }
}
