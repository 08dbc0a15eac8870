/*
 * Starts a purchase. Unknown charge ids are ignored; known ones are reported to analytics and
 * passed to the platform pay call. The lifecycle hooks are empty.
 */
using UnityEngine;
using Data;

public class ChargeService :IService{

	public void onRegister(){

	}

	public void onInit(){

	}

	public void onTickSec(){

	}

	public void save(){
	}

	
	public void doPay(int chargeId){
		Charge chargeData = ChargeData.get(chargeId);
		if(chargeData == null)
			return;
		TalkingDataTest.Instance.OnChargeRequest(chargeData);
		PlatformManager.Instance.doPay(chargeData.id);
	}


}
