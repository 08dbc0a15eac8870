/*
 * Declares the delegate types for game-wide notifications, and ServiceDefine, which holds one
 * event of each kind plus an on method that raises it. Services subscribe to events of these names
 * through GameService.Instance, as AccountService and EnergyService do in onRegister. They fire
 * notifications through the matching on methods. Each on method checks for null first, so raising
 * an event with no subscribers does nothing. clearEvent removes all subscribers at once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Takes no arguments; raised through onGameStart.
/// </summary>
public delegate void GameStartEvent ();
//新玩家建档事件
public delegate void CreateNewPlayerEvent (Data.Player player);
//成功登录事件
public delegate void LoginSuccessEvent (Data.Player player);
//体力变更事件
public delegate void EnergeChangeEvent (int currentEnerge);
//体力恢复CD事件
public delegate void EnergeCDEvent (int secCountDown);
//物品增加事件
public delegate void ItemAddedEvent (Data.BagItem bagItem,int addNum);
//物品使用事件
public delegate void ItemUsedEvent (Data.BagItem bagItem,int useNum);
//物品删除事件
public delegate void ItemDeletedEvent (Data.BagItem bagItem);
//钻石变化事件
public delegate void GemChangeEvent (int preGem,int curGem,int changeVal);
//金币变化事件
public delegate void GoldChangeEvent (int preGold,int curGold,int changeVal);
//肥料变化事件
public delegate void RareChangeEvent (int preRare,int curRare,int changeVal);

//开始关卡
public delegate void StartPlayLevelEvent (Data.MapPoint point);
//结束关卡
public delegate void EndPlayLevelEvent (Data.MapPoint point,Data.PlayLog log);
//获得宠物事件
public delegate void PetAddNewEvent(Data.MyPet pet);
//宠物升级事件
public delegate void PetLevelUpEvent(Data.MyPet pet,Data.PetLevel prev,Data.PetLevel current);
//宠物升星事件
public delegate void PetStarUpEvent(Data.MyPet pet,Data.PetStar prev,Data.PetStar current);
//宠物转化碎片事件
public delegate void PetToPiecesEvent(Data.PetInstance pi);

//星星数变化事件
public delegate void StarChangeEvent(int preStar,int curStar,int changeVal);

//昵称变化事件
public delegate void NicknameChangeEvent(string nickname);
//头变化事件
public delegate void HeadChangeEvent(int head);
//音乐开关变化事件
public delegate void MusicChangeEvent(bool isOpen);
//音效开关变化事件
public delegate void AudioChangeEvent(bool isOpen);

/// <summary>
/// btn is passed through unchanged to subscribers.
/// </summary>
public delegate void SystemBtnClickEvent(int btn);//系统按钮按下事件

/// <summary>
/// errorCode comes straight from the server result. The amounts and the item list are the raw
/// returned values, so they can include zero amounts and a null item list that were not credited.
/// </summary>
public delegate void ExchangeCodeReturnEvent(int errorCode,int gold,int rare,int gem,int star,List<int[]> items);

/// <summary>
/// PlatformObserver raises this with the parsed result and charge id, after writing the pay log.
/// </summary>
public delegate void ChargeResultEvent(int chargeResult,int chargeId);//购买结果。0发起购买。1成功，2失败（支付服务器连接失败），3取消


/// <summary>
/// Listeners attach with += and detach with -=. Only this class can assign an event directly or
/// invoke it, which is why raising goes through the on methods.
/// </summary>
public class ServiceDefine
{
	public event GameStartEvent 		gameStartEvent;
	public event CreateNewPlayerEvent 	createNewPlayerEvent;
	public event LoginSuccessEvent 		loginSuccessEvent;
	public event EnergeChangeEvent 		energeChangeEvent;
	public event EnergeCDEvent			energeCDEvent;
	public event ItemAddedEvent			itemAddedEvent;
	public event ItemUsedEvent			itemUsedEvent;
	public event ItemDeletedEvent		itemDeletedEvent;
	public event GemChangeEvent			gemChangeEvent;
	public event GoldChangeEvent		goldChangeEvent;
	public event RareChangeEvent		rareChangeEvent;
	public event StartPlayLevelEvent	startPlayLevelEvent;
	public event EndPlayLevelEvent		endPlayLevelEvent;
	public event PetAddNewEvent			petAddNewEvent;
	public event PetLevelUpEvent		petLevelUpEvent;
	public event PetStarUpEvent			petStarUpEvent;
	public event PetToPiecesEvent		petToPiecesEvent;
	public event StarChangeEvent		starChangeEvent;
	/// <summary>
	/// Uses the same signature as starChangeEvent but is a separate event, raised only through
	/// onStarTotalChange.
	/// </summary>
	public event StarChangeEvent		starTotalChangeEvent;
	public event NicknameChangeEvent 	nicknameChangeEvent;
	public event HeadChangeEvent		headChangeEvent;
	public event MusicChangeEvent 		musicChangeEvent;
	public event AudioChangeEvent		audioChangeEvent;
	public event ExchangeCodeReturnEvent exchangeCodeReturnEvent;
	
	public event ChargeResultEvent chargeResultEvent;

	/// <summary>
	/// The member name keeps its mixed capitalisation; subscribers must spell it exactly this way.
	/// </summary>
	public event SystemBtnClickEvent	systemBtnCLickEvent;

	//清理掉所有注册的事件
	public void clearEvent()
	{
		// Inside the declaring class an event can be set to null directly, which drops every
		// handler. Any event added to this class must also be listed here, or its subscribers will
		// survive a clear.
		gameStartEvent = null;
		createNewPlayerEvent = null;
		loginSuccessEvent = null;
		energeChangeEvent = null;
		energeCDEvent = null;
		itemAddedEvent = null;
		itemUsedEvent = null;
		itemDeletedEvent = null;
		gemChangeEvent = null;
		goldChangeEvent = null;
		rareChangeEvent = null;
		startPlayLevelEvent = null;
		endPlayLevelEvent = null;
		petAddNewEvent = null;
		petLevelUpEvent = null;
		petStarUpEvent = null;
		petToPiecesEvent = null;
		starChangeEvent = null;
		starTotalChangeEvent = null;
		nicknameChangeEvent = null;
		headChangeEvent = null;
		musicChangeEvent = null;
		audioChangeEvent = null;
		exchangeCodeReturnEvent = null;
		chargeResultEvent = null;
		systemBtnCLickEvent = null;
	}

	public void onGameStart(){
		// Invoking a null event would throw, so each on method checks first and does nothing
		// without subscribers.
		if(gameStartEvent != null){
			gameStartEvent();
		}
	}

	public void onCreateNewPlayer (Data.Player player)
	{
		if(createNewPlayerEvent != null){
			createNewPlayerEvent(player);
		}
	}
		
	public void onLoginSuccess (Data.Player player)
	{			
		if(loginSuccessEvent != null){
			loginSuccessEvent(player);
		}
	}

	public void onEnergeChange (int currentEnerge)
	{
		if(energeChangeEvent != null){
			energeChangeEvent(currentEnerge);
		}
	}

	/// <summary>
	/// secCountDown is -1 when no recovery is running; otherwise it is the seconds left, as
	/// EnergyService computes it.
	/// </summary>
	public void onEnergeCD(int secCountDown){
		if(energeCDEvent != null){
			energeCDEvent(secCountDown);
		}
	}

	public void onItemAdded (Data.BagItem bagItem,int addNum)
	{
		if(itemAddedEvent != null){
			itemAddedEvent(bagItem,addNum);
		}
	}

	public void onItemUsed (Data.BagItem bagItem,int useNum)
	{
		if(itemUsedEvent != null){
			itemUsedEvent(bagItem,useNum);
		}
	}

	public void onItemDeleted (Data.BagItem bagItem)
	{
		if(itemDeletedEvent != null){
			itemDeletedEvent(bagItem);
		}
	}

	/// <summary>
	/// Callers pass the before value, the after value and the delta. Nothing here checks that
	/// curGem equals preGem plus changeVal.
	/// </summary>
	public void onGemChange(int preGem,int curGem,int changeVal){
		if(gemChangeEvent != null){
			gemChangeEvent(preGem,curGem,changeVal);
		}
	}
	public void onGoldChange(int preGold,int curGold,int changeVal){
		if(goldChangeEvent != null){
			goldChangeEvent(preGold,curGold,changeVal);
		}
	}
	public void onRareChange(int preRare,int curRare,int changeVal){
		
		if(rareChangeEvent != null){
			rareChangeEvent(preRare,curRare,changeVal);
		}
	}

	public void onStartPlayLevel (Data.MapPoint point)
	{
		if(startPlayLevelEvent != null){
			startPlayLevelEvent(point);
		}
	}

	/// <summary>
	/// Handlers run in subscription order. AccountService advances mapPoint and saves;
	/// EnergyService applies the first-win energy change.
	/// </summary>
	public void onEndPlayLevel (Data.MapPoint point, Data.PlayLog log)
	{
		if(endPlayLevelEvent != null){
			endPlayLevelEvent(point,log);
		}
	}


	public void onPetAddNew(Data.MyPet pet){
		if(petAddNewEvent != null){
			petAddNewEvent(pet);
		}
	}
	public void onPetLevelUp(Data.MyPet pet,Data.PetLevel prev,Data.PetLevel current){
		if(petLevelUpEvent != null){
			petLevelUpEvent(pet,prev,current);
		}
	}
	public void onPetStarUp(Data.MyPet pet,Data.PetStar prev,Data.PetStar current){
		if(petStarUpEvent != null){
			petStarUpEvent(pet,prev,current);
		}
	}
	public void onPetToPieces(Data.PetInstance pi){
		if(petToPiecesEvent != null){
			petToPiecesEvent(pi);
		}
	}

	public void onStarChange(int preStar,int curStar,int changeVal){
		if(starChangeEvent != null){
			starChangeEvent(preStar,curStar,changeVal);
		}
	}
	/// <summary>
	/// Same shape as onStarChange, but feeds the separate total-star event.
	/// </summary>
	public void onStarTotalChange(int preStarTotal,int curStarTotal,int changeVal){
		if(starTotalChangeEvent != null){
			starTotalChangeEvent(preStarTotal,curStarTotal,changeVal);
		}
	}


	public void onNicknameChange(string nickname){
		if(nicknameChangeEvent != null) 
			nicknameChangeEvent(nickname);
	}

	public void onHeadChange(int head){
		if(headChangeEvent != null){
			headChangeEvent(head);
		}
	}

	public void onMusicChange(bool isOpen){
		if(musicChangeEvent != null){
			musicChangeEvent(isOpen);
		}
	}

	public void onAudioChange(bool isOpen){
		if(audioChangeEvent != null){
			audioChangeEvent(isOpen);
		}
	}

	/// <summary>
	/// Without braces, only the invocation line depends on the null check; the same form is used in
	/// the next two methods.
	/// </summary>
	public void onExchangeCodeReturn(int errorCode,int gold,int rare,int gem,int star,List<int[]> items){
		if(exchangeCodeReturnEvent != null)
			exchangeCodeReturnEvent(errorCode,gold,rare,gem,star,items);
	}

	public void onChargeResult(int chargeResult,int chargeId){
		if(chargeResultEvent != null)
			chargeResultEvent(chargeResult,chargeId);
	}

	public void onSystemBtnClick(int btn){
		if(systemBtnCLickEvent != null)
			systemBtnCLickEvent(btn);
	}
}
