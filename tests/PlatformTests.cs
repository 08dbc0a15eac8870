/*
 * Checks the platform layer from scripted runs: a failed gem payment, the WO phone payment panel,
 * the exit dialog, SDK switches for menus and sound, and analytics. It reads the console output
 * for GameAPI and TalkingData calls. BillingTests then makes a gem purchase in process and changes
 * GameAPI's pay result to compare an unpaid and a paid purchase.
 */
using System.Linq;
using Data;
using UnityEngine;
using Xunit;

public class PlatformTests
{
    /// <summary>
    /// Unity names an instantiated prefab with a (Clone) suffix, and this tip panel hangs directly
    /// under UI Root.
    /// </summary>
    const string Tip = "UI Root/AppTipPanel(Clone)";

    [Fact]
    public void AnUnpaidGemPurchaseShowsTheFailureTipGrantsNothingAndLogsThePay()
    {
        HostRun r = HostRun.Run(HostRun.ToMap + @"
call UI Root/UIControler UIControler.gotoBuyGem
frames 3
call UI Root/UIControler/Shop/gemPanel/cell1 UIShopGemCell.onClickBtn
frames 3
tree " + Tip + "\nkey escape\nframes 15\n");
        // Gem cell1 pays charge 2. With no paid result the purchase fails, gems stay at 20, and
        // the first pay log records CHARGE_FAIL.
        Assert.Contains("GameAPI doPay(2)", r.Output);
        Assert.Contains(r.Tree(Tip), l => l.Contains("本次支付失败"));
        Assert.Equal(20, r.Player("gem"));
        int result = 0;
        r.Save()["log"]["payLogs"][0].GetField(ref result, "result");
        Assert.Equal(Constants.CHARGE_FAIL, result);
    }

    [Fact]
    public void TheWoPanelChecksThePhoneAsksForACodeAndReportsTheUnpaidResult()
    {
        const string wo = "UI Root/AppPayWOPanel(Clone)";
        // The 7-digit number is refused before a code is requested. The full number is then
        // submitted, a code requested, entered and paid.
        HostRun r = HostRun.Run(HostRun.ToMap + @"
call PlatformObserver PlatformObserver.showPayWOPanel 1
frames 3
call " + wo + @"/phoneNumLabel UILabel.set_text 1380013
call " + wo + @" AppPayWOPanel.onGetSMSCodeClick
tree " + wo + @"/tipLabel
call " + wo + @"/phoneNumLabel UILabel.set_text 13800138000
call " + wo + @" AppPayWOPanel.onPhoneNumSubmit
call " + wo + @" AppPayWOPanel.onGetSMSCodeClick
frames 2
call " + wo + @"/smsCodeLabel UILabel.set_text 123456
call " + wo + @" AppPayWOPanel.onSmsCodeSubmit
call " + wo + @" AppPayWOPanel.onPayClick
frames 3
tree " + Tip + "\n");
        Assert.Contains(r.Tree(wo + "/tipLabel"), l => l.Contains("请输入正确的手机号码"));
        Assert.Contains("outTradeNo:WO", r.Output);
        Assert.Contains(r.Tree(Tip), l => l.Contains("本次支付失败"));
        // The accepted number is kept in PlayerPrefs.txt in the run's data directory.
        Assert.Contains("wophonenum=13800138000", System.IO.File.ReadAllText(System.IO.Path.Combine(r.Data, "PlayerPrefs.txt")));
    }

    [Fact]
    public void BackOnTheMapAsksTheSdkToExitAndItsPanelCancelsOrQuits()
    {
        HostRun r = HostRun.Run(HostRun.ToMap + @"
key escape
frames 2
tree UI Root/AppExitPanel(Clone)
call UI Root/AppExitPanel(Clone) AppExitPanel.onClickCancel
frames 2
tree UI Root/AppExitPanel(Clone)
key escape
frames 2
call UI Root/AppExitPanel(Clone) AppExitPanel.onClickOK
tree UI Root
");
        // Each escape on the map calls doExit once. After cancel, the tree command finds no panel;
        // after OK, the whole UI Root is gone.
        Assert.Equal(2, r.Output.Split('\n').Count(l => l == "GameAPI doExit"));
        Assert.Contains("! no object UI Root/AppExitPanel(Clone)", r.Output);
        Assert.Empty(r.Tree("UI Root"));
    }

    [Fact]
    public void TheSdkSwitchesChangeTheGame()
    {
        HostRun r = HostRun.Run(@"
frames 5
tree UI Root
call PlatformObserver PlatformObserver.showMoreAndAbout x
call PlatformObserver PlatformObserver.setShowExchangeCode false
click UI Root/aboutBtn
tree UI Root
click UI Root/moreBtn
" + HostRun.ToMap + @"
call PlatformObserver PlatformObserver.doAudioSwith false
call UI Root/UIControler UIControler.gotoBuyGem
frames 2
tree UI Root/UIControler/Main
");
        // Dump 0 is taken before showMoreAndAbout, so neither button exists yet. Dump 1, taken
        // after clicking aboutBtn, shows aboutPanel.
        Assert.DoesNotContain(r.Tree("UI Root", 0), l => l.Contains("about") || l.Contains("more"));
        Assert.Contains(r.Tree("UI Root", 1), l => l.Trim() == "aboutPanel [UIButton]");
        Assert.Contains("GameAPI doMoreGame", r.Output);
        Assert.DoesNotContain(r.Tree("UI Root/UIControler/Main"), l => l.Contains("btnExchangeCode"));
        JSONObject player = r.Save()["player"];
        bool music = true, audio = true;
        player.GetField(ref music, "isOpenMusic");
        player.GetField(ref audio, "isOpenAudio");
        // doAudioSwith false turns off both music and sound effects in the saved player.
        Assert.False(music);
        Assert.False(audio);
    }

    [Fact]
    public void AnalyticsRecordsTheAccountAndTheLevel()
    {
        HostRun r = HostRun.Run(HostRun.ToMap + @"
touch m_mapPoints/point_1
frames 30
call UI Root/UIControler/Start UIStartPanel.onStart
frames 60
");
        Assert.Contains("TalkingData SetAccountType", r.Output);
        Assert.Contains("TalkingData OnBegin 第1关1星关卡", r.Output);
    }
}

[Collection("in-process")]
public class BillingTests
{
    public BillingTests() { InProcess.Start(); }

    [Fact]
    public void APurchaseGrantsNothingUnpaidAndTheGemsOnceATestPays()
    {
        // The platform observer is set up only when it is missing, once per process.
        if (PlatformManager.Instance.platformObserver == null) PlatformManager.Instance.initPlatform();
        UIShopGemCell cell = null;
        // A UITopPanel is built next to the cell, and 0.1 s is run so both start.
        Engine.Build(() =>
        {
            new GameObject("UITopPanel").AddComponent<UITopPanel>();
            cell = new GameObject("cell").AddComponent<UIShopGemCell>();
        });
        InProcess.Run(0.1f);
        cell.reset(ChargeData.get(1));
        int gem = Account.player.gem;

        cell.onClickBtn();
        InProcess.Run(0.2f);
        // The pay result starts unpaid, so the first click grants nothing.
        Assert.Equal(gem, Account.player.gem);

        GameAPI.SetPayResult(Constants.CHARGE_OK);
        cell.onClickBtn();
        InProcess.Run(0.2f);
        // The result goes back to CHARGE_FAIL before the assert, so a failing assert cannot leave
        // later in-process tests paying.
        GameAPI.SetPayResult(Constants.CHARGE_FAIL);
        // Charge 1 gives 60 gems.
        Assert.Equal(gem + 60, Account.player.gem);
    }
}
