/*
 * Tracks player energy and its timed recovery. An energyCDStartTime equal to DateTime.MinValue
 * means no recovery is running; otherwise it marks the start of the current recovery period. At
 * login, and every second while below the cap, timeToEnergy credits the whole elapsed periods and
 * keeps the leftover seconds. changeEnerge applies item and level deltas and starts or stops the
 * timer around the cap. Each applied change publishes the value and countdown, records a log entry
 * and saves the player.
 */
using UnityEngine;
using System;

public class EnergyService :IService{

	public void onRegister(){
		GameService.Instance.itemUsedEvent += onItemUsed;
		GameService.Instance.endPlayLevelEvent += onEndPlayLevel;
	}
	
	public void onInit(){
		// At or above the cap no recovery is computed, but listeners still receive the current
		// value and countdown.
		if(Data.Account.player.energy >= Data.ConfigData.MAX_ENERGY){
			showEnerge();
			showCD();
			return;
		}

		timeToEnergy(Constants.ENERGE_EVENT_LOGIN_INIT);
	}
	
	public void onTickSec(){
		if(Data.Account.player.energy >= Data.ConfigData.MAX_ENERGY){
			return;
		}

		timeToEnergy(Constants.ENERGE_EVENT_AUTO_INCREASE);
	}
	
	public void save(){
		Data.Account.savePlayer();
	}

	void timeToEnergy(int eventType){
		var now = DateTime.Now;
		// A missing start time means the first recovery period is counted from this call.
		if(Data.Account.player.energyCDStartTime.CompareTo(DateTime.MinValue) == 0){
			Data.Account.player.energyCDStartTime = now;
		}
		
		var span = new TimeSpan(now.Ticks-Data.Account.player.energyCDStartTime.Ticks);
		if(span.TotalSeconds < Data.ConfigData.ENERGY_RECOVER_SEC){
			showCD();
		}else{
			Data.EnergyLog log = createLog();

			// Integer division drops partial periods. Example: with a 300 s period, 5 points per
			// period and 700 s elapsed, 700/300 = 2 periods, which adds 10 points.
			int addVal = (int)span.TotalSeconds/Data.ConfigData.ENERGY_RECOVER_SEC*Data.ConfigData.ENERGY_RECOVER_VALUE;
			// Reaching the cap clamps energy and clears the timer. Otherwise the leftover is kept
			// by backdating the start: in the example, 100 s remain, so the start becomes now
			// minus 100 s.
			if(Data.Account.player.energy+addVal >= Data.ConfigData.MAX_ENERGY){
				Data.Account.player.energy = Data.ConfigData.MAX_ENERGY;
				Data.Account.player.energyCDStartTime = DateTime.MinValue;
			}else{
				Data.Account.player.energy += addVal;
				int mod = (int)span.TotalSeconds % Data.ConfigData.ENERGY_RECOVER_SEC;
				Data.Account.player.energyCDStartTime = now.AddSeconds(-mod);
			}
			showEnerge();
			showCD();
			addLog(log,eventType,0);
			save();
		}
	}

	//为正:添加相应体力;为负:扣除相应体力
	public bool changeEnerge(int val, int eventType, int eventParam){
		// A zero change reports success without logging or saving. A decrease that would go below
		// zero is refused and leaves everything unchanged. Increases are not clamped, so energy
		// may exceed the cap.
		if(val == 0){
			return true;
		}
		if(Data.Account.player.energy+val < 0){
			return false;
		}
		Data.EnergyLog log = createLog();

		Data.Account.player.energy += val;

		showEnerge();

		if(Data.Account.player.energy >= Data.ConfigData.MAX_ENERGY){
			Data.Account.player.energyCDStartTime = DateTime.MinValue;
		}else{
			if(Data.Account.player.energyCDStartTime.CompareTo(DateTime.MinValue) == 0){
				Data.Account.player.energyCDStartTime = DateTime.Now;
			}
		}
		showCD();

		addLog(log,eventType,eventParam);

		save();
		return true;
	}

	//call event `EnergeCD`
	private int showCD(){
		// Returns -1 when no recovery is running; otherwise it returns the seconds left in the
		// period. Example: 120 s into a 300 s period gives 180.
		int secCountDown = 0;
		if(Data.Account.player.energyCDStartTime.CompareTo(DateTime.MinValue) == 0){
			secCountDown = -1;
		}else{
			var span = new TimeSpan(DateTime.Now.Ticks-Data.Account.player.energyCDStartTime.Ticks);
			secCountDown = Data.ConfigData.ENERGY_RECOVER_SEC - (int)span.TotalSeconds;
		}
		GameService.Instance.onEnergeCD(secCountDown);
		return secCountDown;
	}

	private void showEnerge(){
		GameService.Instance.onEnergeChange(Data.Account.player.energy);
	}

	private Data.EnergyLog createLog(){
		Data.EnergyLog log = new Data.EnergyLog();
		log.lastEnergy = Data.Account.player.energy;
		return log;
	}

	private void addLog(Data.EnergyLog log,int eventType,int eventParam){
		// lastEnergy was captured by createLog before the change, so addEnergy is the net delta.
		log.addEnergy = Data.Account.player.energy - log.lastEnergy;
		log.currentEnergy = Data.Account.player.energy;
		log.eventType = eventType;
		log.eventParam = eventParam;
		Data.AccountLog.addEnergyLog(log);
	}

	void onItemUsed(Data.BagItem bagItem,int useNum){
		Data.Item itemData = Data.ItemData.get(bagItem.itemId);
		if(itemData == null){
			return;
		}
		if(itemData.logic == Constants.ITEM_LOGIC_ENERGY){//增加体力
			// Energy items store their per-use amount in logicParam, which is multiplied by the
			// number used. Text that does not parse gives 0, which changeEnerge treats as a no-op.
			int addVal = Util.toInt(itemData.logicParam,0)*useNum;
			changeEnerge(addVal,Constants.ENERGE_EVENT_USE_ITEM,itemData.id);
		}
	}

	void onEndPlayLevel(Data.MapPoint point, Data.PlayLog log){
		// Applies only on the first win of a map point. The sign of COST_ENERGY_PER_LEVEL decides
		// whether energy is added or removed.
		if(log.isWin && point.winTimes == 1){
			changeEnerge(Data.ConfigData.COST_ENERGY_PER_LEVEL,Constants.ENERGE_EVENT_WIN_NEW_MAP_POINT,point.id);
		}
	}
}
