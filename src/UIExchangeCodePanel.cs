/*
 * Redeems the code typed into the label. The text is tried first as a GM command. Otherwise, if
 * there is a network connection, it is sent to the exchange service behind a loading view. The
 * reply closes the loading view and, on error code 0, opens the result panel with the granted
 * rewards. The label's starting text is saved at init and restored on each open.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class UIExchangeCodePanel : UIBase {
    public UILabel codeLabel;
    string defaultTxt;
	// Use this for initialization
	void Start () {
		// The handler is subscribed in Start and is not removed in onClose, so replies are handled
		// even while the panel is closed.
		GameService.Instance.exchangeCodeReturnEvent += exchangeCodeReturn;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	 protected override void onInit() {
         defaultTxt = codeLabel.text;
	 }

	 protected override void onOpen(object param) {
        codeLabel.text = defaultTxt;
	 }

	 protected override void onClose() {

     }
	
    public void onExchange() {
		if (GMCommand.Instance.command(codeLabel.text)) {
			
		} else {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				UIHintView.Instance.Show("没有网络连接，无法兑换！");
				return;
			}
			GameService.Instance.ExchangeService.onExchange(codeLabel.text);
			UILoadingView.Instance.Show();
		}
    }

    private void exchangeCodeReturn(int errorCode, int gold, int rare, int gem, int star, List<int[]> items) {
        UILoadingView.Instance.Close();
        // Any nonzero error code only closes the loading view.
        if(errorCode == 0)
        {
            ExchangeResultData data = new ExchangeResultData(gold, rare, gem, star, items);
            UIControler.instance.openSystem("ExchangeResult", true, data);
        }
    }
}
