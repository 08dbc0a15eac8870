/*
 * Exercises GameService in the shared in-process game. A scene change must drop its event
 * handlers, and registerServices must restore the same services with the same handler count. The
 * new account starts full, tick raises the energy event about once a second, and the data thread
 * writes a save and runs a failing job just once. Starting a level keeps its map point and loads
 * the level scene.
 */
using Data;
using Xunit;

[Collection("in-process")]
public class GameServiceTests
{
    public GameServiceTests() { InProcess.Start(); }

    [Fact]
    public void ServicesAreMadeOnceAndReRegisteredAfterASceneChange()
    {
        GameService gs = GameService.Instance;
        AccountService account = gs.AccountService;
        int handlers = InProcess.Handlers(gs, "endPlayLevelEvent");

        // The handler count is taken first, so re-registering must bring back exactly that number,
        // not merely some handlers.
        gs.onSceneChange();
        Assert.Equal(0, InProcess.Handlers(gs, "endPlayLevelEvent"));
        gs.registerServices();

        Assert.Same(account, gs.AccountService);
        Assert.Equal(handlers, InProcess.Handlers(gs, "endPlayLevelEvent"));
    }

    [Fact]
    public void TheAccountIsReadyBeforeTheOtherServicesStart()
    {
        JSONObject player = InProcess.NewAccount["player"];
        int energy = 0, gold = 0;
        player.GetField(ref energy, "energy");
        player.GetField(ref gold, "gold");
        Assert.Equal(ConfigData.MAX_ENERGY, energy);
        Assert.Equal(ConfigData.DEF_GOLD, gold);
        Assert.Equal(ConfigData.INIT_PETS.Split('_').Length, InProcess.NewAccount["myPets"].Count);
    }

    [Fact]
    public void ServicesTickOnceASecond()
    {
        // Energy is one short of the maximum for the run and set back to full afterwards, so the
        // shared account is left as the other tests expect.
        Account.player.energy = ConfigData.MAX_ENERGY - 1;
        int ticks = 0;
        EnergeCDEvent count = s => ticks++;
        GameService.Instance.energeCDEvent += count;
        InProcess.Run(3.05f);
        GameService.Instance.energeCDEvent -= count;
        Account.player.energy = ConfigData.MAX_ENERGY;
        // 3.05 s at 1/30 s a frame is 92 frames; the range allows one tick more depending on where
        // the seconds fall.
        Assert.InRange(ticks, 3, 4);
    }

    [Fact]
    public void TheDataThreadWritesASaveToItsOwnAccountAndRunsAFailingJobOnce()
    {
        string json = Account.toJSON().ToString(), file = Constants.GAME_PATH + Account.player.accountId;
        System.IO.File.Delete(file);
        Account.saveAccount();
        // The account is saved, replaced by a new one, and restored from its JSON after the thread
        // is released, so later tests see the account as before.
        Account.newAccount();
        int runs = 0;
        DBAssetFactory.execEvents += () => { runs++; throw new System.Exception("job"); };
        DBAssetFactory.Instance.startThread();
        System.Threading.Thread.Sleep(300);
        DBAssetFactory.Instance.releaseAll();
        Account.initFromJSONString(json);
        Assert.True(System.IO.File.Exists(file));
        Assert.Equal(1, runs);
    }

    [Fact]
    public void StartingALevelKeepsItsPointForTheLevelScene()
    {
        MapPoint point = new MapPoint { id = 2, levelId = 2, star = 1 };
        GameService.Instance.onStartPlayLevel(point);
        Assert.Same(point, GameService.Instance.getCurrentPlayMapPoint());
        UnityEngine.Engine.Frame(1f / 30f);
        Assert.Equal(GameService.LEVEL_SCENE, UnityEngine.Application.loadedLevelName);
    }
}
