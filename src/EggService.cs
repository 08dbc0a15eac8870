/*
 * Sells random eggs for gold or gems. Each purchase first checks the balance. If the current
 * guidance step's function name starts with getPet_, it grants the pet instance numbered after the
 * underscore, charges the price, and advances and saves the guidance. Otherwise openEgg draws a
 * group by weight for the egg type, then an item by weight within that group, grants the reward
 * and logs it. The price is deducted only after openEgg returns true.
 */
using UnityEngine;
using Data;
using System.Collections.Generic;

public class EggService :IService{
	
	public void onRegister(){

	}
	
	public void onInit(){

	}
	
	public void onTickSec(){

	}
	
	public void save(){

	}

	public bool goldEgg(){
		if(Account.player.gold < ConfigData.BUY_PET_PRICE){
			return false;
		}
		if(MainGuidance.Instance.CurrGuidance != null){//引导砸蛋
			string funName = MainGuidance.Instance.CurrGuidance.guidanceStep.funName;
			// IndexOf equal to 0 means the name starts with getPet_; for example, getPet_12 parses
			// to pet instance 12. If that instance is not found, the normal random egg path runs
			// instead.
			if(funName.IndexOf("getPet_") == 0){
				int petInstanceId = int.Parse(funName.Split('_')[1]);
				PetInstance pi = PetInstanceData.get(petInstanceId);
				if(pi != null){
					GameService.Instance.PetService.addPetInstance(pi);
					GameService.Instance.ResouceService.changeGold(-ConfigData.BUY_PET_PRICE);
					TalkingDataTest.Instance.OnUse("引导-金币砸蛋", ConfigData.BUY_PET_PRICE);
					MainGuidance.Instance.Next(funName);
					MainGuidance.Instance.saveGuidance();
					return true;
				}
			}
		}
		
		if(openEgg(Constants.EGG_TYPE_GOLD)){//金币砸蛋
			GameService.Instance.ResouceService.changeGold(-ConfigData.BUY_PET_PRICE);
			TalkingDataTest.Instance.OnUse("金币砸蛋", ConfigData.BUY_PET_PRICE);
			return true;
		}
		return false;
	}
	
	public bool gemEgg(){
		if(Account.player.gem < ConfigData.BUY_PET_PRICE_2){
			return false;
		}
		if(MainGuidance.Instance.CurrGuidance != null){//引导砸蛋
			string funName = MainGuidance.Instance.CurrGuidance.guidanceStep.funName;
			if(funName.IndexOf("getPet_") == 0){
				int petInstanceId = int.Parse(funName.Split('_')[1]);
				PetInstance pi = PetInstanceData.get(petInstanceId);
				if(pi != null){
					GameService.Instance.PetService.addPetInstance(pi);
					GameService.Instance.ResouceService.changeGem(-ConfigData.BUY_PET_PRICE_2);
					TalkingDataTest.Instance.OnPurchase("引导-元宝砸蛋",1, ConfigData.BUY_PET_PRICE_2);
					MainGuidance.Instance.Next(funName);
					MainGuidance.Instance.saveGuidance();
					return true;
				}
			}
		}
		
		if(openEgg(Constants.EGG_TYPE_GEM)){//钻石砸蛋
			GameService.Instance.ResouceService.changeGem(-ConfigData.BUY_PET_PRICE_2);
			TalkingDataTest.Instance.OnPurchase("元宝砸蛋", 1, ConfigData.BUY_PET_PRICE_2);
			return true;
		}
		return false;
	}
	
	private bool openEgg(int type){
		int weight = 0;
		// weight is filled through the ref parameter and is the upper bound of the roll below.
		List<EggGroup> groups = EggGroupData.getByType(type,ref weight);
		if(groups.Count == 0){
			return false;
		}
		
		//决定在哪个组里产生
		int v = Util.randInt(1,weight);
		int w = 0;
		EggGroup randGroup = null;
		// Cumulative-weight pick. With rates 10, 30, 60 and v = 35, the running sum reaches 10 and
		// then 40, so the second group is chosen. If v exceeds every running sum, nothing is
		// chosen and the draw fails with an error log.
		for(int i=0; i<groups.Count; ++i){
			EggGroup p = groups[i];
			w += p.rate;
			if(v <= w){
				randGroup = p;
				break;
			}
		}
		if(randGroup == null){
			Debug.LogError("randGroup is null");
			return false;
		}
		//决定产生的物品
		weight = 0;
		// The item draw reuses weight, v and w in the same way, now over the chosen group's items.
		List<EggItem> groupItems = EggItemData.getByGroupId(randGroup.id,ref weight);
		EggItem curEggItem = null;
		v = Util.randInt(1,weight);
		w = 0;
		for(int i=0; i<groupItems.Count; ++i){
			EggItem e = groupItems[i];
			w += e.rate;
			if(v <= w){
				curEggItem = e;
				break;
			}
		}
		if(curEggItem == null){
			Debug.LogError("curEggItem is null");
			return false;
		}
		//产生奖励物品
		if(curEggItem.rewardType == Constants.EGG_REWARD_TYPE_ITEM){
			// An item reward is an id and a count split by SP_1. If addItem refuses it, the draw
			// fails and no price is charged.
			string[] key_val = curEggItem.reword.Split(Constants.SP_1);
			int rewardItemId = int.Parse(key_val[0]);
			int num = int.Parse(key_val[1]);
			if(!GameService.Instance.ItemService.addItem(rewardItemId,num)){
				return false;
			}
		}else if(curEggItem.rewardType == Constants.EGG_REWARD_TYPE_PET){
			// A pet reward stores only the pet instance id.
			int petInstanceId = int.Parse(curEggItem.reword);
			PetInstance pi = PetInstanceData.get(petInstanceId);
			if(pi != null){
				GameService.Instance.PetService.addPetInstance(pi);
			}else{
				return false;
			}
		}else{
			return false;
		}
		
		// Only successful draws are logged and saved. Returning true is what lets the callers
		// deduct the price.
		EggLog log = new EggLog();
		log.type = type;
		log.eggItemId = curEggItem.id;
		AccountLog.addEggLog(log);
		Account.saveLog();
		return true;
	}
}
