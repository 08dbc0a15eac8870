/*
 * Receives single-string callbacks and turns them into game actions: pay results, sound switches,
 * exit prompts, a payment panel, and values written into Constants such as version, channel, debug
 * flag and server URL. Each handler parses its own string.
 */
using UnityEngine;
using System.Collections;

public class PlatformObserver : MonoBehaviour {

	public void doPayResult (string param)
	{
		Debug.Log ("PlatformObserver.doPayResult");
		//chargeId | result| sdkId
		string[] strs = param.Split ('|');
		int chargeId = int.Parse (strs [0]);
		int chargeResult = int.Parse (strs [1]);
		int sdkId = int.Parse (strs [2]);
		
		if (chargeResult == Constants.CHARGE_OK) {
			TalkingDataTest.Instance.OnChargeSuccess ();
		} 

		// Every result is recorded as a pay log before listeners are told, whether it succeeded or
		// not.
		Data.PayLog payLog = new Data.PayLog ();
		payLog.chargeId = chargeId;
		payLog.result = chargeResult;
		payLog.sdkId = sdkId;
		Data.AccountLog.addPayLog (payLog);
		
		GameService.Instance.onChargeResult (chargeResult, chargeId);
		if (chargeResult == Constants.CHARGE_FAIL || chargeResult == Constants.CHARGE_CANCEL) {
			// Failure and cancel results also show a tip, deferred by a coroutine until the end of
			// the frame.
			StartCoroutine(showPayFail());
		}
	}

	IEnumerator showPayFail(){
		yield return new WaitForEndOfFrame();
		App.showTipPanel ("本次支付失败");
	}

	public void doAudioSwith (string param)
	{
		// Expects true or false text. Music and sound effects both follow the same switch.
		bool isOpen = bool.Parse (param);
		if (isOpen) {
			GameService.Instance.SettingService.changeMusic (true);
			GameService.Instance.SettingService.changeAudio (true);
		} else {
			GameService.Instance.SettingService.changeMusic (false);
			GameService.Instance.SettingService.changeAudio (false);
		}
		
	}

	public void doExit (string param)
	{
		Application.Quit ();
	}

	public void doShowAppExit (string param)
	{
		App.showExitPanel ();
	}

	public void showPayWOPanel(string param){
		int chargeId = int.Parse(param);
		App.showPayWOPanel(chargeId);
	}

	public void setVersion(string str){
		Constants.VERSION=str;
	}

	public void setSDKGroup(string str){
		Constants.SDK_GROUP=str;
	}

	public void setChannel(string str){
		Constants.CHANNEL=str;
	}

	public void setOS(string str){
		Constants.OS=str;
	}

	public void setDebug(string str){
		// bool.Parse accepts only true or false, ignoring case; any other text throws.
		Constants.DEBUG=bool.Parse(str);
	}

	public void setCenterServerUrl(string str){
		Constants.CENTER_SERVER_URL=str;
	}

	public void setShowExchangeCode(string str){
		Constants.isShowExchangeCode=bool.Parse(str);
	}

	public void showMoreAndAbout (string str)
	{
		// The about and more buttons are shown only when the UI Root object carries a LoginPanel.
		GameObject go = GameObject.Find ("UI Root");
		LoginPanel panel = go.GetComponent<LoginPanel>();
		if(panel != null){
			panel.aboutBtn.SetActive(true);
			panel.moreBtn.SetActive(true);
		}
		
	}
}
