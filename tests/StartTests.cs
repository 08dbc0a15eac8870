/*
 * Each test scripts a headless game run through HostRun, then checks its console output, dumped
 * scene trees and saved player data. The first test also feeds one run's saved data into a second
 * run, so the restart path sees an existing account.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootReachesTheMapWithANewSavedAccountAndTheSameOneAfterARestartThatTheServerKnows()
    {
        HostRun first = HostRun.Run(HostRun.ToMap + "tree UI Root/UIControler\n" + Flows.Code("WELCOME"));
        Assert.Contains(first.Tree("UI Root/UIControler"), l => l.Contains("Main [UIMainPanel <Main>"));
        // Save is read after the run has quit, so these values are what was stored: a new player
        // starts on map point 1 with 30 energy.
        JSONObject save = first.Save();
        Assert.Equal(1, first.Player("mapPoint"));
        Assert.Equal(30, first.Player("energy"));
        // Searching only the output after the echoed quit command checks that the OnEnd line is
        // logged during shutdown and not earlier.
        Assert.Contains("TalkingData OnEnd", first.Output.Substring(first.Output.IndexOf("> quit")));
        string id = null;
        save["player"].GetField(ref id, "accountId");

        // Passing first.Data starts from the stored state, so the account id must match and the
        // login must report state 1.
        HostRun again = HostRun.Run("frames 5\ncall Bootstrap Bootstrap.onStartGameBtnClick\nframes 120\n" + Flows.Code("WELCOME") + "tree UI Root/UIControler/Main\n", first.Data);
        string id2 = null;
        again.Save()["player"].GetField(ref id2, "accountId");
        Assert.Equal(id, id2);
        Assert.Contains("login ret state:1", again.Output);
        Assert.Contains(again.Tree("UI Root/UIControler/Main"), l => l.Contains("goldText") && l.Contains("\"600\""));
    }

    [Fact]
    public void StartingLevelOneBuildsTheLevelScene()
    {
        HostRun r = HostRun.Run(HostRun.ToMap + @"
touch m_mapPoints/point_1
frames 30
call UI Root/UIControler/Start UIStartPanel.onStart
frames 120
tree UI Root/GamePanel
tree UI Root/GameUI
tree SceneManager
tree UI Root/Camera
");
        string[] board = r.Tree("UI Root/GamePanel");
        // The level one board holds 63 element handles, and the cell ele_2_4 must show one
        // specific ball sprite.
        Assert.Equal(63, board.Count(l => l.Contains("[ElementHandle")));
        Assert.Contains(board, l => l.Contains("ele_2_4 [ElementHandle, UISprite 'element_ball_3'"));
        Assert.Contains(r.Tree("UI Root/GameUI"), l => l.Contains("lblStep [UILabel \"15\"]"));
        Assert.Equal(2, r.Tree("SceneManager").Count(l => l.Contains("[MonsterView")));
        // A fresh account has 30 energy, as the first test shows, so starting the level costs 5.
        Assert.Equal(25, r.Player("energy"));
        Assert.DoesNotContain(r.Tree("UI Root/Camera"), l => l.Contains("pausePanel") || l.Contains("buyItemView"));
    }

    [Fact]
    public void ADragRaisesTheSwipeOrOverAPointTheDragAndIsNoTap()
    {
        HostRun r = HostRun.Run(HostRun.ToMap + @"
add Dev/Touch TestEasyTouch
drag 100 100 100 400
drag 100 400 100 100 m_mapPoints/point_1
frames 3
tree UI Root/UIControler
touch m_mapPoints/point_1
frames 3
tree UI Root/UIControler
");
        Assert.Contains("... onDragStart", r.Output);
        Assert.Equal(10, r.Output.Split('\n').Count(l => l.EndsWith("... onDrag")));
        // The first dump, taken after a drag that ends over the point, must show no Start panel,
        // while the later dump, taken after a plain touch on the same point, must show it.
        Assert.DoesNotContain(r.Tree("UI Root/UIControler", 0), l => l.Contains("<Start>"));
        Assert.Contains(r.Tree("UI Root/UIControler"), l => l.Contains("<Start>"));
    }
}
