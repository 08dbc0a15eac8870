/*
 * Runs an SMS-verified phone payment for one charge. init receives the charge id and shows the
 * item text and price, and the phone number is restored from and saved to PlayerPrefs. Requesting
 * a code sends the phone number and charge to the server, whose reply supplies the trade number.
 * The pay request needs that trade number together with the entered code. Every exit (success,
 * failure or closing) reports one result to the platform observer, and only the first report is
 * sent.
 */
using UnityEngine;
using System.Collections;

public class AppPayWOPanel : AppPanel
{
    public UILabel itemNameLabel;
    public UILabel priceLabel;

    public UILabel phoneNumLabel;
    public UILabel smsCodeLabel;
    public UIButton getSmsCodeButton;
    public UILabel getSmsCodeLabel;

    public UILabel tipLabel;

    public UIButton payBtn;
    public UILabel payBtnLabel;


    int chargeId;
    Data.Charge charge;

    /// <summary>
    /// Only onSmsCodeSubmit sets this, and onPayClick requires it to be non-empty.
    /// </summary>
    string lastSubmitSmmCode = string.Empty;
    /// <summary>
    /// Holds the trade number from the code request's reply. Paying is refused while it is empty.
    /// </summary>
    string tradeNo;

    IEnumerator showTipEnumerator;

    /// <summary>
    /// Seconds left before another code may be requested; zero means a request is allowed.
    /// </summary>
    int cdTime;
    
    /// <summary>
    /// Set after the first result report so that later reports are dropped.
    /// </summary>
    bool isCallResult;
    
    void Start()
    {
        if(PlayerPrefs.HasKey("wophonenum"))
        {
            phoneNumLabel.text = PlayerPrefs.GetString("wophonenum");
        }
    }

    void Update()
    {
    }
    
    public override void init(object param)
    {
        chargeId = (int)param;
        charge = Data.ChargeData.get(chargeId);
        if (charge != null)
        {
            itemNameLabel.text = charge.introduction;
            // For example, a Price of 6 shows as ￥6.
            priceLabel.text = "￥" + charge.Price;
        }
    }

    void showTip(string str)
    {
        tipLabel.text = str;
        // Stopping the pending clear lets each new tip stay for its full five seconds.
        if(showTipEnumerator != null)
        {
            StopCoroutine(showTipEnumerator);
        }
        showTipEnumerator = closeTip();
        StartCoroutine(showTipEnumerator);
    }

    IEnumerator closeTip()
    {
        yield return new WaitForSeconds(5);
        tipLabel.text = string.Empty;
        showTipEnumerator = null;
    }


    public void close()
    {
        closeAppPanel();
    }
    
    public override void closeAppPanel()
    {
        // Closing without a result reports cancel. After a payment reply this call does nothing
        // because isCallResult is already set.
        callPayResult(Constants.CHARGE_CANCEL);
        base.closeAppPanel();
    }
    
    public void onClearPhoneClick()
    {
        phoneNumLabel.text = string.Empty;
    }

    public void onPhoneNumSubmit()
    {
        Debug.Log(phoneNumLabel.text);

        // Only an 11-character number is saved; shorter or longer input is left unsaved without a
        // message.
        if (phoneNumLabel.text.Length != 11)
        {
            return;
        }

        PlayerPrefs.SetString("wophonenum", phoneNumLabel.text);
    }

    public void onSmsCodeSubmit()
    {
        lastSubmitSmmCode = smsCodeLabel.text;
    }


    public void onGetSMSCodeClick()
    {
        if(cdTime > 0)
        {
            return;
        }

        if(phoneNumLabel.text.Length != 11)
        {
            showTip("请输入正确的手机号码");
            return;
        }

        HttpServerAPI.WOPaymentCodeSMS codesms = new HttpServerAPI.WOPaymentCodeSMS();
        codesms.paymentUser = phoneNumLabel.text;
        codesms.chargeId = charge.id;
        codesms.go(paymentCodeSMSCallback);

        getSmsCodeButton.isEnabled = false;
        cdTime = 10;
        // Starts a one-second countdown from 10. The label shows 9 after one second, and at 0, ten
        // seconds in, the button is re-enabled and the timer stops.
        InvokeRepeating("onGetSmsCodeTimer", 1, 1);
    }

    void onGetSmsCodeTimer()
    {
        cdTime--;
        getSmsCodeLabel.text = "收取验证码(" + cdTime + ")";
        if (cdTime == 0)
        {
            CancelInvoke("onGetSmsCodeTimer");
            getSmsCodeLabel.text = "获取验证码";
            getSmsCodeButton.isEnabled = true;
        }
    }
    
    void paymentCodeSMSCallback(HttpServerAPI.ServerAPIRet r)
    {
        HttpServerAPI.WOPaymentCodeSMSRet ret = (HttpServerAPI.WOPaymentCodeSMSRet)r;
        if(ret.errcode == 0)
        {
            Debug.Log("outTradeNo:" + ret.outTradeNo);
            // The trade number links the later pay request to this code.
            this.tradeNo = ret.outTradeNo;
        }
        else
        {
            showTip("服务器错误：" + ret.errcode);
        }
    }

    public void onPayClick()
    {
        if (phoneNumLabel.text.Length != 11)
        {
            showTip("请输入正确的手机号码");
            return;
        }

        if (string.IsNullOrEmpty(lastSubmitSmmCode))
        {
            showTip("请输入短信验证码");
            return;
        }

        if (string.IsNullOrEmpty(tradeNo))
        {
            showTip("交易号为空");
            return;
        }
        payBtn.isEnabled = false;
        payBtnLabel.text = "正在支付..";
        HttpServerAPI.WOPayment payment = new HttpServerAPI.WOPayment();
        payment.outTradeNo = tradeNo;
        payment.paymentcodesms = smsCodeLabel.text;
        payment.go(paymentCallback);
    }

    void paymentCallback(HttpServerAPI.ServerAPIRet r)
    {
        HttpServerAPI.WOPaymentRet ret = (HttpServerAPI.WOPaymentRet)r;
        if(ret.errcode == 0)
        {
            Debug.Log("transactionId:" + ret.transactionId);
            callPayResult(Constants.CHARGE_OK);
        }
        else
        {
            callPayResult(Constants.CHARGE_FAIL);
        }

        // Closing after the result runs closeAppPanel's cancel report, which isCallResult blocks.
        closeAppPanel();
    }
    
    void callPayResult(int ret)
    {
        if(isCallResult)
        {
            return;
        }
        isCallResult = true;
        // The message format is chargeId|result|3; for example, charge 12 paid successfully gives
        // "12|1|3".
        PlatformManager.Instance.platformObserver.doPayResult(chargeId + "|" + ret + "|" + 3);
    }
}
