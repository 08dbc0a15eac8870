/*
 * Sends the game's HTTP requests to the servers that Servers.Start runs in this process and checks
 * the answers: server lookup, login, save upload, exchange codes and WO payment. Answer turns each
 * asynchronous request into a return value by running frames until its callback fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Data;
using HttpServerAPI;
using Xunit;

/// <summary>The game's requests against the server stand-ins, both in this process.</summary>
[Collection("in-process")]
public class ServerTests
{
    /// <summary>
    /// The servers are started once per test process, on the first constructor call.
    /// </summary>
    static bool started;

    public ServerTests()
    {
        InProcess.Start();
        if (!started) { Servers.Start(); started = true; }
    }

    /// <summary>
    /// Sends the request and runs up to 10 frames of 1/30 s while waiting for the callback. If none
    /// comes, got stays null and the cast returns null, which the caller's assert then hits.
    /// </summary>
    static T Answer<T>(ServerAPI request) where T : ServerAPIRet
    {
        ServerAPIRet got = null;
        request.go(r => got = r);
        for (int i = 0; i < 10 && got == null; i++) InProcess.Run(1f / 30f);
        return (T)got;
    }

    [Fact]
    public void TheCenterGivesTheApiServerThatLaterRequestsUse()
    {
        // Clearing the URL first shows that the center call sets it, to the local API port under
        // /bfapi/.
        Constants.GAME_SERVER_URL = null;
        HttpCenterAPI.getGameServerInfo();
        InProcess.Run(0.1f);
        Assert.Equal("http://127.0.0.1:" + Servers.Api.Port + "/bfapi/", Constants.GAME_SERVER_URL);
    }

    [Fact]
    public void LoginRegistersANewGuestKnowsItAfterAndRefusesAWrongKey()
    {
        string id = Guid.NewGuid().ToString("N");
        // state is 2 for a new guest, 1 for a known guest with the right key, and 0 for a wrong
        // key.
        Assert.Equal(2, Answer<LoginRet>(new Login { accountId = id, accountKey = "k" }).state);
        Assert.Equal(1, Answer<LoginRet>(new Login { accountId = id, accountKey = "k" }).state);
        Assert.Equal(0, Answer<LoginRet>(new Login { accountId = id, accountKey = "other" }).state);
    }

    [Fact]
    public void AnUploadedSaveIsKeptAndTheLogCleared()
    {
        // Logs in as the saved account so the upload is stored under its id.
        Answer<LoginRet>(new Login { accountId = Account.player.accountId, accountKey = Account.player.accountKey });
        AccountLog.addPayLog(new PayLog { chargeId = 1, result = 2, sdkId = 1 });
        AccountLog.addPayLog(new PayLog { chargeId = 2, result = 2, sdkId = 1 });
        Account.saveLog();
        Account.uploadData();
        // Paid while the upload is on its way: not in it, so kept and still to be uploaded.
        AccountLog.addPayLog(new PayLog { chargeId = 3, result = 2, sdkId = 1 });
        Account.saveLog();
        InProcess.Run(0.2f);
        JSONObject kept = new JSONObject(Servers.UploadedSave(Account.player.accountId));
        string first = null, second = null;
        kept["log"]["payLogs"][0].GetField(ref first, "id");
        kept["log"]["payLogs"][1].GetField(ref second, "id");
        // The server keeps the two logs that were sent, with distinct ids. Locally the third pay
        // log remains and CHANGE_FLAG stays 1.
        Assert.Equal(2, kept["log"]["payLogs"].Count);
        Assert.NotEqual(first, second);
        Assert.Equal(1, AccountLog.log["payLogs"].Count);
        Assert.Equal(1, Account.CHANGE_FLAG);
    }

    [Fact]
    public void ACodeIsCreditedOnceAndAnUnknownOrEmptyOneGivesNothing()
    {
        Answer<LoginRet>(new Login { accountId = Account.player.accountId, accountKey = Account.player.accountKey });
        List<int> errors = new List<int>();
        ExchangeCodeReturnEvent seen = (e, gold, rare, gem, star, items) => errors.Add(e);
        GameService.Instance.exchangeCodeReturnEvent += seen;
        int gold = Account.player.gold, star = Account.player.star;
        // Item 2001 may be absent, in which case it counts as 0.
        int hammers = GameService.Instance.ItemService.findByItemId(2001) == null ? 0 : GameService.Instance.ItemService.findByItemId(2001).itemNum;

        foreach (string code in new[] { "WELCOME", "welcome", "STARGIFT", "NOSUCHCODE", "" })
        {
            GameService.Instance.ExchangeService.onExchange(code);
            InProcess.Run(0.1f);
        }
        GameService.Instance.exchangeCodeReturnEvent -= seen;

        // Error codes follow the order of the codes: WELCOME 0, welcome 2, STARGIFT 0, unknown 1,
        // empty 1. The two accepted codes together give 100 gold, 3 stars and 2 of item 2001.
        Assert.Equal(new[] { 0, 2, 0, 1, 1 }, errors.ToArray());
        Assert.Equal(gold + 100, Account.player.gold);
        Assert.Equal(star + 3, Account.player.star);
        Assert.Equal(hammers + 2, GameService.Instance.ItemService.findByItemId(2001).itemNum);
    }

    [Fact]
    public void WoPaymentIsUnpaidUnlessTheTestSetsItToPay()
    {
        // The short number is refused. The full number returns an outTradeNo, which is paid twice:
        // first unpaid with errcode 2, then with PayWO set.
        Assert.NotEqual(0, Answer<WOPaymentCodeSMSRet>(new WOPaymentCodeSMS { paymentUser = "1380013", chargeId = 1 }).errcode);
        WOPaymentCodeSMSRet sms = Answer<WOPaymentCodeSMSRet>(new WOPaymentCodeSMS { paymentUser = "13800138000", chargeId = 1 });
        Assert.Equal(0, sms.errcode);
        Assert.Equal(2, Answer<WOPaymentRet>(new WOPayment { outTradeNo = sms.outTradeNo, paymentcodesms = "1234" }).errcode);
        Servers.PayWO = true;
        WOPaymentRet paid = Answer<WOPaymentRet>(new WOPayment { outTradeNo = sms.outTradeNo, paymentcodesms = "1234" });
        // PayWO is reset before the asserts so later tests see unpaid payments.
        Servers.PayWO = false;
        Assert.Equal(0, paid.errcode);
        Assert.NotNull(paid.transactionId);
    }
}
