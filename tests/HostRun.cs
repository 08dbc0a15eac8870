using System;
using System.Diagnostics;
using System.IO;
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
wait 1
click UI Root/MainGuidance/BeginGuidanceView
click UI Root/MainGuidance/BeginGuidanceView
click UI Root/MainGuidance/BeginGuidanceView
wait 1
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

    /// <summary>The current account's save, decoded as the game decodes it.</summary>
    public JSONObject Save()
    {
        JSONObject app = new JSONObject(Util.decodeJSON(File.ReadAllBytes(Path.Combine(Data, "app.json"))));
        string id = null;
        app["guestAccount"].GetField(ref id, "accountId");
        return new JSONObject(Util.decodeJSON(File.ReadAllBytes(Path.Combine(Data, "game", id))));
    }

    public int Player(string field)
    {
        int v = 0;
        Save()["player"].GetField(ref v, field);
        return v;
    }

    /// <summary>The lines that the last 'tree' of a path printed.</summary>
    public string[] Tree(string path)
    {
        string[] lines = Output.Split('\n');
        int start = Array.LastIndexOf(lines, lines.LastOrDefault(l => l.TrimEnd() == "> tree " + path));
        return start < 0 ? new string[0] : lines.Skip(start + 1).TakeWhile(l => !l.StartsWith("> ")).ToArray();
    }
}
