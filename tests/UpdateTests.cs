/*
 * Tests run the update check against a temporary folder passed with --update. A changed Config
 * table must be downloaded and applied, an unchanged one skipped by md5, a config.json must bring
 * up the reboot panel, and an update.json with a client update the forced update panel. Under
 * --offline the check is not made.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class UpdateTests
{
    /// <summary>The Config table with one value changed, as an update would ship it.</summary>
    static byte[] Config(int id, string val)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        // Skip(1) drops the header line of the tsv source.
        string[] rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "../../../../Resources/DB/src/Config.tsv")).Skip(1).ToArray();
        w.Write(rows.Length);
        foreach (string[] r in rows.Select(l => l.Split('\t')))
        {
            w.Write(int.Parse(r[0])); w.Write(r[1]); w.Write(r[2]); w.Write(int.Parse(r[0]) == id ? val : r[3]);
        }
        return ms.ToArray();
    }

    [Fact]
    public void ChangedFilesAreDownloadedAndReadCurrentOnesSkippedAndNewConfigOrClientAsked()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-update-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "data"));
        File.WriteAllBytes(Path.Combine(folder, "data", "Config.bytes"), Config(8, "777"));

        HostRun first = HostRun.Run("frames 5\ncall Bootstrap Bootstrap.onStartGameBtnClick\nframes 30\n", null, "--update", folder);
        Assert.Contains("download: http://update.game.example/files/data/Config.bytes", first.Output);
        // Gold reading 777 shows the downloaded table was loaded; the offline run below reads 500
        // instead.
        Assert.Equal(777, first.Player("gold"));

        File.WriteAllText(Path.Combine(folder, "config.json"), "{}");
        HostRun second = HostRun.Run("frames 5\ntree UI Root\n", first.Data, "--update", folder);
        Assert.Contains("data/Config.bytes md5 equal , skip!", second.Output);
        Assert.Contains(second.Tree("UI Root"), l => l.Trim() == "RebootPanel");
        Assert.DoesNotContain(second.Tree("UI Root"), l => l.Contains("startGameBtn"));

        File.Delete(Path.Combine(folder, "config.json"));
        File.WriteAllText(Path.Combine(folder, "update.json"), "{\"clientUpdate\":{\"sdk\":0,\"param\":\"http://www.example.com/game.apk\",\"force\":true}}");
        HostRun forced = HostRun.Run("frames 5\ntree UI Root\ncall Bootstrap Bootstrap.onClickUpdateOK\ncall Bootstrap Bootstrap.onClickUpdateCancel\ntree UI Root\n", first.Data, "--update", folder);
        Assert.Contains(forced.Tree("UI Root"), l => l.Trim() == "UpdatePanel");
        Assert.Contains("OpenURL: http://www.example.com/game.apk", forced.Output);
        // A single echoed tree command means the run ended after the two update button calls,
        // before the second tree command.
        Assert.Single(forced.Output.Split('\n'), l => l.StartsWith("> tree"));
    }

    [Fact]
    public void WithNoNetworkTheGameStartsAsBefore()
    {
        HostRun r = HostRun.Run("frames 5\ncall Bootstrap Bootstrap.onStartGameBtnClick\nframes 30\n", null, "--offline");
        Assert.DoesNotContain("update.php", r.Output);
        Assert.Equal(500, r.Player("gold"));
    }
}
