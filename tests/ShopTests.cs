/*
 * Drives the shop, bag, energy, sign-in, settings, GM codes and save file through scripted runs.
 * Several runs stop, edit the save with EditSave, and start again on the same data directory to
 * see what is loaded. DailyRuleTests then checks energy recovery and daily sign-in in process by
 * moving the stored times instead of waiting for them.
 */
using System;
using System.Linq;
using Data;
using Xunit;

public class ShopTests
{
    [Fact]
    public void TheShopSellsForGemsAndWithTooFewOffersTheGemTab()
    {
        // Buys item cell0 in quantity 2 (up, up, down). It then tries cell2 with no gems left,
        // accepts the recharge offer, and dumps the gem tab.
        HostRun r = HostRun.Run(HostRun.ToMap + @"
call UI Root/UIControler/Main/btnShop UISysBtn.onClick
frames 30
click UI Root/UIControler/Shop/itemToggle
frames 2
tree UI Root/UIControler/Shop
call UI Root/UIControler/Shop/itemPanel/cell0 UIShopItemCell.onClick
frames 3
call UI Root/UIControler/Shop/buyPanel UIShopBuyPanel.onIncrease
call UI Root/UIControler/Shop/buyPanel UIShopBuyPanel.onIncrease
call UI Root/UIControler/Shop/buyPanel UIShopBuyPanel.onReduce
call UI Root/UIControler/Shop/buyPanel UIShopBuyPanel.onBuy
frames 60
call UI Root/UIControler/Shop/itemPanel/cell2 UIShopItemCell.onClick
frames 3
call UI Root/UIControler/Shop/buyPanel UIShopBuyPanel.onBuy
frames 3
tree UI Root/UIControler/MsgBox/text
call UI Root/UIControler/MsgBox UIMsgBoxPanel.onOK
frames 3
tree UI Root/UIControler/Shop/gemPanel
");
        // The item tab shows itemPanel only, with no packPanel and no discount label.
        Assert.DoesNotContain(r.Tree("UI Root/UIControler/Shop"), l => l.Contains("packPanel"));
        Assert.DoesNotContain(r.Tree("UI Root/UIControler/Shop"), l => l.Contains("offLabel"));
        Assert.Contains(r.Tree("UI Root/UIControler/Shop"), l => l.Contains("itemPanel"));
        Assert.Equal(2, r.Bag(2001));
        // Two of item 2001 used up the 20 gems held after ToMap, 10 each.
        Assert.Equal(0, r.Player("gem"));
        Assert.Contains(r.Tree("UI Root/UIControler/MsgBox/text"), l => l.Contains("宝石不够哦~ 是否充值？"));
        // The gem tab lists a 60-gem charge, and the refused cell2 purchase added no item 3004.
        Assert.Contains(r.Tree("UI Root/UIControler/Shop/gemPanel"), l => l.Contains("gemNumLabel [UILabel \"60\"]"));
        Assert.Equal(0, r.Bag(3004));
    }

    [Fact]
    public void TheBagListsItemsInOrderAndUsesThemAndItsTipGoesWithAStack()
    {
        // The TREASURE code and a pack purchase fill the bag, and then the cell1 stack is used
        // twice.
        HostRun r = HostRun.Run(HostRun.ToMap + Flows.Code("TREASURE") + Flows.Buy("packToggle", "packPanel/cell0 UIShopPackCell.onClick") + @"
call UI Root/UIControler/Main/btnBag UISysBtn.onClick
frames 60
tree UI Root/UIControler/Bag/cellContainer
call UI Root/UIControler/Bag/cellContainer/cell1 UIBagCell.onClick
frames 30
call UI Root/UIControler/Bag/tips UIBagTip.onUseClick
frames 60
tree UI Root/UIControler/Bag/cellContainer/cell1
call UI Root/UIControler/Bag/tips UIBagTip.onUseClick
frames 30
tree UI Root/UIControler/Bag
");
        string[] cells = r.Tree("UI Root/UIControler/Bag/cellContainer");
        // FindIndex returns -1 for a missing item, so both 1009 and 3004 must be listed, with 1009
        // first.
        int pieces = Array.FindIndex(cells, l => l.Contains("'1009'")), potion = Array.FindIndex(cells, l => l.Contains("'3004'"));
        Assert.True(pieces >= 0 && potion > pieces);
        // After one use the stack shows 1. After the second use the stack and its tip are both
        // gone.
        Assert.Contains(r.Tree("UI Root/UIControler/Bag/cellContainer/cell1"), l => l.Contains("numLabel [UILabel \"1\"]"));
        Assert.DoesNotContain(r.Tree("UI Root/UIControler/Bag"), l => l.Contains("tips"));
        // Energy ends at 40, above the 30 shown as the maximum on the energy label.
        Assert.Equal(40, r.Player("energy"));
        Assert.Equal(1, r.Bag(3009));
        Assert.Equal(0, r.Bag(3004));
    }

    [Fact]
    public void EnergyIsBoughtForGemsAndTooFewGemsAreRefused()
    {
        // Giving up a started level leaves energy at 25/30. buy5 fills it to 30/30, and buyFull is
        // then refused for lack of gems.
        HostRun r = HostRun.Run(HostRun.ToMap + Flows.Start1 + @"
key escape
frames 3
call UI Root/Camera/pausePanel PausePanel.onGiveup
frames 3
call UI Root/Camera/failPanel FailPanel.onClose
frames 90
call UI Root/UIControler/Main/btnEnergy UIBtnEnergy.onClick
frames 30
tree UI Root/UIControler/BuyEnergy/energyLabel
call UI Root/UIControler/BuyEnergy UIBuyEnergyPanel.buy5
frames 30
tree UI Root/UIControler/BuyEnergy/energyLabel
call UI Root/UIControler/BuyEnergy UIBuyEnergyPanel.buyFull
frames 3
tree UI Root/UIControler/MsgBox/text
");
        Assert.Contains(r.Tree("UI Root/UIControler/BuyEnergy/energyLabel", 0), l => l.Contains("\"25/30\""));
        Assert.Contains(r.Tree("UI Root/UIControler/BuyEnergy/energyLabel"), l => l.Contains("\"30/30\""));
        Assert.Contains(r.Tree("UI Root/UIControler/MsgBox/text"), l => l.Contains("宝石不足"));
        // 20 gems after ToMap less the 5 spent by buy5 gives 15.
        Assert.Equal(15, r.Player("gem"));
        Assert.Equal(30, r.Player("energy"));
        int type = 0;
        JSONObject logs = r.Save()["log"]["energyLogs"];
        logs[logs.Count - 1].GetField(ref type, "eventType");
        Assert.Equal(6, type);
    }

    [Fact]
    public void WaitKeepsPaceWithTheClockSoEnergyComesBackWhileFramesDoNot()
    {
        HostRun r = HostRun.Run(HostRun.ToMap);
        // 6 seconds short of the table's ENERGY_RECOVER_SEC (300).
        r.EditSave(s =>
        {
            s["player"].SetField("energy", 12);
            s["player"].SetField("energyCDStartTime", new JSONObject(JSONObject.Type.STRING) { str = Util.d2s(DateTime.Now.AddSeconds(6 - 300)) });
        });
        // 300 frames do not move the recovery clock past the remaining time, so the label still
        // reads 12/30. wait 7 lets real time pass, and the label reaches 13/30.
        HostRun again = HostRun.Run("frames 5\ncall Bootstrap Bootstrap.onStartGameBtnClick\nframes 300\ntree UI Root/UIControler/Main/btnEnergy\nwait 7\ntree UI Root/UIControler/Main/btnEnergy\n", r.Data);
        Assert.Contains(again.Tree("UI Root/UIControler/Main/btnEnergy", 0), l => l.Contains("energyText [UILabel \"12/30\"]"));
        Assert.Contains(again.Tree("UI Root/UIControler/Main/btnEnergy"), l => l.Contains("energyText [UILabel \"13/30\"]"));
    }

    [Fact]
    public void SignInWaitsADayAfterRegisteringGivesTheDaysGiftsAndOnlyOnceADay()
    {
        HostRun r = HostRun.Run(HostRun.ToMap);
        // A regTime two days back opens sign-in on the restart.
        r.EditSave(s => s["player"].SetField("regTime", new JSONObject(JSONObject.Type.STRING) { str = Util.d2s(DateTime.Now.AddDays(-2)) }));
        HostRun again = HostRun.Run("frames 5\ncall Bootstrap Bootstrap.onStartGameBtnClick\nframes 60\ntree UI Root/UIControler/Sign\ncall UI Root/UIControler/Sign UISignInPanel.onClickSignIn\nframes 60\ncall UI Root/UIControler/Sign UISignInPanel.onClickSignIn\nframes 60\n", r.Data);
        Assert.Contains(again.Tree("UI Root/UIControler/Sign"), l => l.Contains("signMsg [UILabel \"今日签到获得\"]"));
        // Clicking twice signs in only once: signInDay is 1 and there is one sign-in log.
        Assert.Equal(1, again.Player("signInDay"));
        Assert.Equal(600, again.Player("gold"));
        Assert.Equal(1, again.Save()["log"]["signInLogs"].Count);
    }

    [Fact]
    public void SettingsChangeTheNameHeadAndSoundAndABlockedNameIsRefused()
    {
        // The blocked name is refused with a hint and the label is cleared. The second name is
        // accepted, then music, sound and head are changed.
        HostRun r = HostRun.Run(HostRun.ToMap + @"
call UI Root/UIControler/Main/btnSetting UISysBtn.onClick
frames 30
call UI Root/UIControler/Setting/nicknameLabel UILabel.set_text fuck
call UI Root/UIControler/Setting UISettingPanel.onChangeNickname
frames 2
tree UI Root/UITopPanel/UIHintView
tree UI Root/UIControler/Setting/nicknameLabel
call UI Root/UIControler/Setting/nicknameLabel UILabel.set_text 小明
call UI Root/UIControler/Setting UISettingPanel.onChangeNickname
call UI Root/UIControler/Setting UISettingPanel.onChangeMusic
call UI Root/UIControler/Setting UISettingPanel.onChangeAudio
call UI Root/UIControler/Setting UISettingPanel.onChangeHead
call UI Root/UIControler/Setting/heads/head2 UISettingHead.onClick
frames 30
");
        Assert.Contains(r.Tree("UI Root/UITopPanel/UIHintView"), l => l.Contains("包含非法字符！"));
        Assert.Contains(r.Tree("UI Root/UIControler/Setting/nicknameLabel"), l => l.Contains("nicknameLabel [UILabel \"\"]"));
        Assert.Contains("Stop music", r.Output);
        JSONObject player = r.Save()["player"];
        string name = null;
        bool music = true, audio = true;
        player.GetField(ref name, "nickname");
        player.GetField(ref music, "isOpenMusic");
        player.GetField(ref audio, "isOpenAudio");
        Assert.Equal("小明", name);
        Assert.False(music);
        Assert.False(audio);
        // Clicking head2 stores head 3.
        Assert.Equal(3, r.Player("head"));
    }

    [Fact]
    public void GmCommandsWorkOnlyInDebugAndOtherCodesGoToTheServer()
    {
        // The first @wx-addgold is sent before debug is on and adds nothing; only the one after
        // setDebug adds 100 gold. opengate followed by closegate leaves point_1 listed once.
        HostRun r = HostRun.Run(HostRun.ToMap + Flows.Code("@wx-addgold 100") + "call PlatformObserver PlatformObserver.setDebug true\n" + Flows.Code("@wx-addgold 100")
            + Flows.Code("@wx-opengate") + Flows.Code("@wx-closegate") + "tree m_mapPoints\n");
        Assert.Equal(600, r.Player("gold"));
        Assert.Single(r.Tree("m_mapPoints"), l => l.Contains("point_1 ["));
        // With debug on, the save file's first byte is '{', so it is written as plain JSON.
        Assert.Equal('{', (char)System.IO.File.ReadAllBytes(r.SavePath)[0]);
    }

    [Fact]
    public void TheSaveIsEncodedWrittenOnQuitAndLoadedOnTheNextStart()
    {
        HostRun r = HostRun.Run(HostRun.ToMap + "call UI Root/UIControler/Main/btnSetting UISysBtn.onClick\nframes 30\ncall UI Root/UIControler/Setting/nicknameLabel UILabel.set_text 阿宝\ncall UI Root/UIControler/Setting UISettingPanel.onChangeNickname\n");
        // Without debug the first byte is not '{', so the save is encoded. The second run starts
        // on the same data and shows the saved nickname.
        Assert.NotEqual('{', (char)System.IO.File.ReadAllBytes(r.SavePath)[0]);
        HostRun again = HostRun.Run("frames 5\ncall Bootstrap Bootstrap.onStartGameBtnClick\nframes 60\ncall UI Root/UIControler/Main/btnSetting UISysBtn.onClick\nframes 30\ntree UI Root/UIControler/Setting/nicknameLabel\n", r.Data);
        Assert.Contains(again.Tree("UI Root/UIControler/Setting/nicknameLabel"), l => l.Contains("阿宝"));
    }
}

[Collection("in-process")]
public class DailyRuleTests
{
    public DailyRuleTests() { InProcess.Start(); }

    [Fact]
    public void EnergyComesBackWithTimeUpToTheMaximum()
    {
        Player p = Account.player;
        // Energy 5 below the maximum, with a countdown started two intervals and 10 s ago, gains
        // two recovery steps within 1.1 s of frames.
        p.energy = ConfigData.MAX_ENERGY - 5;
        p.energyCDStartTime = DateTime.Now.AddSeconds(-ConfigData.ENERGY_RECOVER_SEC * 2 - 10);
        InProcess.Run(1.1f);
        Assert.Equal(ConfigData.MAX_ENERGY - 5 + 2 * ConfigData.ENERGY_RECOVER_VALUE, p.energy);

        // A countdown 100 intervals old fills energy to MAX_ENERGY, not beyond, and resets
        // energyCDStartTime to DateTime.MinValue.
        p.energyCDStartTime = DateTime.Now.AddSeconds(-ConfigData.ENERGY_RECOVER_SEC * 100);
        InProcess.Run(1.1f);
        Assert.Equal(ConfigData.MAX_ENERGY, p.energy);
        Assert.Equal(DateTime.MinValue, p.energyCDStartTime);

        // Exactly back to the maximum: the countdown stops there too.
        p.energy = ConfigData.MAX_ENERGY - ConfigData.ENERGY_RECOVER_VALUE;
        p.energyCDStartTime = DateTime.Now.AddSeconds(-ConfigData.ENERGY_RECOVER_SEC - 10);
        InProcess.Run(1.1f);
        Assert.Equal(ConfigData.MAX_ENERGY, p.energy);
        Assert.Equal(DateTime.MinValue, p.energyCDStartTime);
    }

    [Fact]
    public void SignInIsOncePerDayNotWhenTheClockWentBackAndRunsAcrossTheMonths()
    {
        SignInService s = GameService.Instance.SignInService;
        Account.player.regTime = DateTime.Now.AddDays(-60);
        Account.lastSignInLog = null;
        Account.player.signInDay = 0;
        // Signs in for FIRST_MONTH_COUNT + OTHER_MONTH_COUNT + 1 days, moving the last sign time
        // back a day on each turn instead of waiting.
        int days = SigninData.FIRST_MONTH_COUNT + SigninData.OTHER_MONTH_COUNT + 1;
        for (int i = 0; i < days; i++)
        {
            // Both tables are indexed from 1, and the other-month table repeats after the first
            // month. At i = FIRST_MONTH_COUNT + OTHER_MONTH_COUNT the index is OTHER_MONTH_COUNT %
            // OTHER_MONTH_COUNT + 1 = 1, its first day again.
            Signin expected = i < SigninData.FIRST_MONTH_COUNT ? SigninData.firstMonth[i + 1]
                : SigninData.otherMonth[(i - SigninData.FIRST_MONTH_COUNT) % SigninData.OTHER_MONTH_COUNT + 1];
            Assert.Same(expected, s.getTodaySignin());
            Assert.True(s.signIn());
            // A second sign-in on the same day is refused.
            Assert.False(s.signIn());
            Account.lastSignInLog.signTime = DateTime.Now.AddDays(-1);
        }
        Assert.Equal(days, Account.player.signInDay);
        // A last sign time in the future, as after the clock was set back, blocks signing in.
        Account.lastSignInLog.signTime = DateTime.Now.AddDays(1);
        Assert.False(s.canSignInNow());
    }
}
