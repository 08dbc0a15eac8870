using System;
using System.IO;
using Xunit;
using Xunit.Abstractions;

public class Explore
{
    readonly ITestOutputHelper o;
    public Explore(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Lose()
    {
        using (HostSession s = new HostSession())
        {
            string l1 = File.ReadAllText("/tmp/l1.txt");
            s.Do(l1);
            o.WriteLine(s.Do("touch MapControler/m_mapPoints/point_1\nwait 1\ncall UI Root/UIControler/Start UIStartPanel.onStart\nwait 4"));
            for (int i = 0; i < 25; i++)
            {
                string tree = s.Do("tree UI Root/GamePanel");
                string line = HostSession.Line(tree, 3, 3) ?? HostSession.Line(tree);
                if (line == null) { o.WriteLine("no line\n" + tree); break; }
                string r = s.Do(line + "wait 5\ntree UI Root/GameUI/lblStep\ntree UI Root/Camera");
                o.WriteLine(r);
                if (r.Contains("stepDonePanel [")) break;
            }
            o.WriteLine(s.Do("call UI Root/Camera/stepDonePanel StepDonePanel.gonoGame\nframes 3\ntree UI Root"));
            o.WriteLine(s.Do("call UI Root/Camera/stepDonePanel StepDonePanel.endGame\nframes 3\ntree UI Root/Camera"));
        }
    }
}
