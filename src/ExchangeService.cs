/*
 * Redeems an exchange code with the server and applies the result. The callback credits every
 * positive gold, rare, gem and star amount and each returned item through the matching services.
 * It sums the granted amounts per name for one analytics event, then raises the exchange-code
 * event with the raw result and its error code.
 */
using UnityEngine;
using HttpServerAPI;
using System.Collections.Generic;

public class ExchangeService :IService{
	public void onRegister(){

	}
	
	public void onInit(){

	}
	
	public void onTickSec(){

	}
	
	public void save(){

	}

	//call event `ExchangeCodeReturn`
	public void onExchange(string code){
		ExchangeCode exchangeCode = new ExchangeCode();
		exchangeCode.code = code;
		exchangeCode.go(exchangeCallback);
	}
	
	void exchangeCallback(ServerAPIRet r){
		ExchangeCodeRet ret = (ExchangeCodeRet)r;
		Dictionary<string,object> tdData = new Dictionary<string, object>();
		if(ret.gold > 0){
			GameService.Instance.ResouceService.changeGold(ret.gold);
			tdData.Add("金币",ret.gold);
		}
		if(ret.rare > 0){
			GameService.Instance.ResouceService.changeRare(ret.rare);
			tdData.Add("肥料",ret.rare);
		}
		if(ret.gem > 0){
			GameService.Instance.ResouceService.changeGem(ret.gem);
			tdData.Add("宝石",ret.gem);
			TalkingDataTest.Instance.OnReward(ret.gem, "兑换码:获得宝石");
		}
		if(ret.star > 0){
			GameService.Instance.StarService.changeStar(ret.star);
			tdData.Add("星星",ret.star);
		}
		if(ret.items != null && ret.items.Count > 0){
			for(int i=0; i<ret.items.Count;++i){
				// Each entry is an id at index 0 and a count at index 1.
				GameService.Instance.ItemService.addItem(ret.items[i][0], ret.items[i][1]);
				string name = Data.ItemData.get(ret.items[i][0]).name;
				// Entries that share a name are summed; for example, counts 3 and 2 give 5.
				tdData[name] = (tdData.ContainsKey(name) ? (int)tdData[name] : 0) + ret.items[i][1];
			}
		}
		TalkingDataTest.Instance.OnEvent("兑换码获得", tdData);
		GameService.Instance.onExchangeCodeReturn(ret.errcode,ret.gold,ret.rare,ret.gem,ret.star,ret.items);
	}
}
