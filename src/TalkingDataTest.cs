/*
 * Wraps the TalkingData game analytics calls behind one persistent object. The instance is created
 * on first access if none exists and survives scene loads. The static Init and OnEnd start and end
 * sessions; App calls them on focus and pause, and OnEnd also runs when this object is destroyed.
 * Account, charge and mission reports keep the current account, order id and mission id as state.
 * As a result, a success or completion is reported only after a matching request or begin, and
 * only once. Apart from session start and end, each SDK call is wrapped so that an exception is
 * logged instead of reaching the game.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TalkingDataTest : MonoBehaviour
{
    /// <summary>
    /// Awake or the lazy getter sets this. The getter's AddComponent runs Awake, which assigns it
    /// first.
    /// </summary>
    private static TalkingDataTest instance;

    private const string GameServer = "debug";

    private TDGAAccount m_account;

    private string m_orderId;

    private string m_missionId;

    public static TalkingDataTest Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject("TalkingData");
                instance = obj.AddComponent<TalkingDataTest>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        // Keeps analytics alive across level loads such as the switch to Map.
        DontDestroyOnLoad(this);
    }
    
    void Start()
    {
       
    }

    void OnDestroy()
    {
        OnEnd();
    }

    public static void Init()
    {
        TalkingDataGA.OnStart(Constants.APPID, Constants.CHANNEL);
    }

    public static void OnEnd()
    {
        TalkingDataGA.OnEnd();
    }

    public void AccountPlayer(Data.Player player)
    {
        // The account is set only once; later calls, even for another player, are ignored.
        if (m_account != null)
        {
            return;
        }
        try
        {
            m_account = TDGAAccount.SetAccount(player.accountId);
            m_account.SetAccountType(AccountType.ANONYMOUS);
            m_account.SetAccountName(player.nickname);
            m_account.SetGender(Gender.UNKNOW);
            m_account.SetAge(18);
            m_account.SetLevel(player.mapPoint);
            // If any setter throws, m_account is already assigned, so setting the account is not
            // tried again.
            m_account.SetGameServer(GameServer);
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }

    public void SetLevel(int mapPoint)
    {
        if (m_account == null)
        {
            return;
        }
        try
        {
            m_account.SetLevel(mapPoint);
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }

    public void SetNickName(string nickname)
    {
        if (m_account == null)
        {
            return;
        }
        try
        {
            m_account.SetAccountName(nickname);
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }

    public void OnChargeRequest(Data.Charge charge)
    {
        double num = 0;
        // Only type 0 charges report their itemCount as currency; other types report 0.
        if (charge.type == 0)
        {
            num = charge.itemCount;
        }
        try
        {
            // The order id joins accountId and the seconds since start; for example, account "a1"
            // at 12.5 s gives "a112.5".
            m_orderId = Data.Account.player.accountId + Time.time;
            TDGAVirtualCurrency.OnChargeRequest(m_orderId, charge.introduction, charge.Price, "CNY", num, Constants.SDK_GROUP);
        }
        catch (Exception e)
        {
            // Clearing the id makes a later OnChargeSuccess do nothing for this failed request.
            m_orderId = null;
            Debug.Log("error: " + e.Message);
        }
    }

    public void OnChargeSuccess()
    {
        if (m_orderId == null || m_orderId.Trim() == String.Empty)
        {
            return;
        }
        try
        {
            TDGAVirtualCurrency.OnChargeSuccess(m_orderId);
            // Cleared after reporting so that one request gives at most one success.
            m_orderId = null;
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }

    public void OnReward(double virtualCurrencyAmount, string reason)
    {
        try
        {
            TDGAVirtualCurrency.OnReward(virtualCurrencyAmount, reason);
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }

    public void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        try
        {
            TDGAItem.OnPurchase(item, itemNumber, priceInVirtualCurrency);
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }

    public void OnUse(string item, int itemNumber)
    {
        try
        {
            TDGAItem.OnUse(item, itemNumber);
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }

    public void OnBegin(Data.MapPoint point)
    {
        // For example, level 5 with star 2 gives 第5关2星关卡.
        m_missionId = "第" + point.levelId + "关" + point.star + "星关卡";
        try
        {
            TDGAMission.OnBegin(m_missionId);
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }

    public void OnCompleted()
    {
        if (m_missionId == null || m_missionId.Trim() == String.Empty)
        {
            return;
        }
        try
        {           
            TDGAMission.OnCompleted(m_missionId);
            // Clearing the id ends the mission, so a later OnFailed or a second OnCompleted is
            // ignored.
            m_missionId = null;
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }

    public void OnFailed(string cause)
    {
        if (m_missionId == null || m_missionId.Trim() == String.Empty)
        {
            return;
        }
        try
        {
            TDGAMission.OnFailed(m_missionId, cause);
            m_missionId = null;
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }

    public void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        // Events with no parameters are dropped, not sent.
        if (parameters == null || parameters.Count == 0)
        {
            return;
        }
        try
        {
            TalkingDataGA.OnEvent(actionId, parameters);
        }
        catch (Exception e)
        {
            Debug.Log("error: " + e.Message);
        }
    }
}
