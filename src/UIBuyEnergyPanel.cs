/*
 * Sells energy for gems, either as a full refill or as one level's worth, at prices from config.
 * On open the panel subscribes to the energy and countdown events, shows the current values and
 * fades in. The close button plays the fade in reverse, and its finish delegate closes the panel.
 * onClose then unsubscribes and removes that delegate. Each purchase checks the gem balance, adds
 * the energy, takes the gems, reports the purchase through OnPurchase and plays flying energy
 * icons.
 */
using UnityEngine;
using System.Collections;
using Data;

public class UIBuyEnergyPanel : UIBase
{

	public UILabel energyLabel;
	public UILabel cdLabel;
	public UILabel addFullValueLabel;
	public UILabel add5ValueLabel;

    public UIFlyEnergy flyEnergy;

		private TweenAlpha ta;
    private EventDelegate ed;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

	protected override void onInit() {
        // The delegate is created once so the same instance can later be added to the tween and
        // removed from it.
        ed = new EventDelegate(closeSelf);
        ta = gameObject.GetComponent<TweenAlpha>();

        addFullValueLabel.text = ConfigData.COST_FULL_ENERGY.ToString();
        add5ValueLabel.text = ConfigData.COST_FIVE_ENERGY.ToString();
	}

	protected override void onOpen(object param) {
        GameService.Instance.energeChangeEvent += this.onEnergeChange;
        GameService.Instance.energeCDEvent += this.onEnergeCDChange;

        onEnergeChange(Account.player.energy);
        // Passing -1 hides the countdown label until the first countdown event arrives.
        onEnergeCDChange(-1);
        ta.PlayForward();
	}

	protected override void onClose() {
        GameService.Instance.energeChangeEvent -= this.onEnergeChange;
        GameService.Instance.energeCDEvent -= this.onEnergeCDChange;
        // Removing the delegate stops a later forward fade from closing the panel when it
        // finishes.
        ta.RemoveOnFinished(ed);
	}

    public void closeBtnClick()
    {
        // Closing waits until the reverse fade ends, when the delegate calls closeSelf.
        ta.AddOnFinished(ed);
        ta.PlayReverse();
    }

	public override void onSystemBtnBackClick() {
		closeBtnClick();
	}

    public void onEnergeChange(int energe)
    {
        energyLabel.text = energe + "/" + ConfigData.MAX_ENERGY;
    }

    public void onEnergeCDChange(int cdSec)
    {
        // Zero or negative seconds hide the label. The activeSelf checks change the object only
        // when its state differs.
        if (cdSec <= 0)
        {
                if (cdLabel.gameObject.activeSelf)
                {
                    cdLabel.gameObject.SetActive(false);
                }
        } else {
            if (!cdLabel.gameObject.activeSelf)
            {
                cdLabel.gameObject.SetActive(true);
            }
			cdLabel.text = Util.secToTime(cdSec).ToString();
        }
    }

    public void buyFull()
    {
        if (Account.player.gem < ConfigData.COST_FULL_ENERGY)
        {
			UIControler.instance.showMsgBox(LangData.get(7));
            return;
        }
        // Energy is added before gems are taken; the gem check above is the only guard.
        GameService.Instance.EnergyService.changeEnerge(ConfigData.MAX_ENERGY, Constants.ENERGE_EVENT_BUY, 0);
        GameService.Instance.ResouceService.changeGem(-ConfigData.COST_FULL_ENERGY);
        
        TalkingDataTest.Instance.OnPurchase("购买" + ConfigData.MAX_ENERGY + "点体力", 1, ConfigData.COST_FULL_ENERGY);
        
        // The icon count uses integer division; for example, MAX_ENERGY 100 and
        // COST_ENERGY_PER_LEVEL 5 give 20 icons.
        StartCoroutine(fly(ConfigData.MAX_ENERGY / ConfigData.COST_ENERGY_PER_LEVEL));
    }

    public void buy5()
    {
        if (Account.player.gem < ConfigData.COST_FIVE_ENERGY)
        {
			UIControler.instance.showMsgBox(LangData.get(7));
			return;
        }
        GameService.Instance.EnergyService.changeEnerge(ConfigData.COST_ENERGY_PER_LEVEL, Constants.ENERGE_EVENT_BUY, 0);
        GameService.Instance.ResouceService.changeGem(-ConfigData.COST_FIVE_ENERGY);
        
        TalkingDataTest.Instance.OnPurchase("购买" + ConfigData.COST_ENERGY_PER_LEVEL + "点体力", 1, ConfigData.COST_FIVE_ENERGY);
        
        StartCoroutine(fly(1));
    }

    /// <summary>
    /// Each step waits 0.1 s, launches one icon and starts the next step while times stays above 0.
    /// The decrement comes after the launch, so a count of 1 or less still launches one icon.
    /// </summary>
    public IEnumerator fly(int times)
    {
        yield return new WaitForSeconds(.1f);
        flyEnergy.go();
        times--;
        if (times > 0)
        {
            StartCoroutine(fly(times));
        }
    }
}
