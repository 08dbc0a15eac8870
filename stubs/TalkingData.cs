// Stand-in for the TalkingData game analytics SDK: every call is recorded in TalkingDataGA.calls
// (and written to the log); nothing leaves the machine.
using System.Collections.Generic;
using UnityEngine;

public enum AccountType { ANONYMOUS, REGISTERED, SINA_WEIBO, QQ, QQ_WEIBO, ND91, TYPE1 }
public enum Gender { UNKNOW, MALE, FEMALE }

public static class TalkingDataGA
{
    public static readonly List<string> calls = new List<string>();
    internal static void Record(string call)
    {
        lock (calls) calls.Add(call);
        Debug.Log("TalkingData " + call);
    }
    public static void OnStart(string appID, string channelId) { Record("OnStart " + appID + " " + channelId); }
    public static void OnEnd() { Record("OnEnd"); }
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        List<string> p = new List<string>();
        if (parameters != null) foreach (KeyValuePair<string, object> kv in parameters) p.Add(kv.Key + "=" + kv.Value);
        Record("OnEvent " + actionId + " " + string.Join(",", p.ToArray()));
    }
}

public class TDGAAccount
{
    readonly string id;
    TDGAAccount(string id) { this.id = id; }
    public static TDGAAccount SetAccount(string accountId) { TalkingDataGA.Record("SetAccount " + accountId); return new TDGAAccount(accountId); }
    public void SetAccountName(string name) { TalkingDataGA.Record("SetAccountName " + id + " " + name); }
    public void SetAccountType(AccountType type) { TalkingDataGA.Record("SetAccountType " + id + " " + type); }
    public void SetAge(int age) { TalkingDataGA.Record("SetAge " + id + " " + age); }
    public void SetGameServer(string server) { TalkingDataGA.Record("SetGameServer " + id + " " + server); }
    public void SetGender(Gender gender) { TalkingDataGA.Record("SetGender " + id + " " + gender); }
    public void SetLevel(int level) { TalkingDataGA.Record("SetLevel " + id + " " + level); }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { TalkingDataGA.Record("OnPurchase " + item + " " + itemNumber + " " + priceInVirtualCurrency); }
    public static void OnUse(string item, int itemNumber) { TalkingDataGA.Record("OnUse " + item + " " + itemNumber); }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { TalkingDataGA.Record("OnBegin " + missionId); }
    public static void OnCompleted(string missionId) { TalkingDataGA.Record("OnCompleted " + missionId); }
    public static void OnFailed(string missionId, string cause) { TalkingDataGA.Record("OnFailed " + missionId + " " + cause); }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        TalkingDataGA.Record("OnChargeRequest " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType + " " + virtualCurrencyAmount + " " + paymentType);
    }
    public static void OnChargeSuccess(string orderId) { TalkingDataGA.Record("OnChargeSuccess " + orderId); }
    public static void OnReward(double virtualCurrencyAmount, string reason) { TalkingDataGA.Record("OnReward " + virtualCurrencyAmount + " " + reason); }
}
