/*
 * Runs the shop window as a single live instance with pack, item and gem tabs. Opening takes an
 * optional tab number (1 pack, 2 item, 3 gem; null means 1), refreshes the gem count and slides
 * the panel in with its TweenPosition. Closing slides it back and calls closeSelf once the tween
 * ends. Tabs are switched by turning a toggle on, and onTabChange shows the matching sub-panel.
 * The gem label follows GameService's gem change event.
 */
using UnityEngine;

public class UIShopPanel : UIBase {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null while no panel exists.
    /// </summary>
    private static UIShopPanel instance;

    public UIToggle packToggle;
    public UIToggle itemToggle;
    public UIToggle gemToggle;
    public UIShopPackPanel packPanel;
    public UIShopItemPanel itemPanel;
    public UIShopGemPanel gemPanel;
    public UIShopBuyPanel buyPanel;
    public UILabel gemLabel;
    public UISprite m_btnTopUp;

    private TweenPosition tp;

    private EventDelegate ed;

    public static UIShopPanel Instance {
        get { return instance; }
    }

    void Awake() {
        instance = this;
    }

    void OnDestroy() {
        instance = null;
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    protected override void onInit() {
        ed = new EventDelegate(closeSelf);
        tp = base.gameObject.GetComponent<TweenPosition>();
        // The anonymous handler is removed with all of GameService's handlers when the scene
        // changes (App.OnDestroy), and the panel lives as long as its scene.
        GameService.Instance.gemChangeEvent += delegate(int preGem, int curGem, int changeVal) {
            resetGem();
        };
    }

    protected override void onOpen(object param) {
        var type = 1;
        if (param != null) {
            // Any number other than 1, 2 or 3 leaves the toggles as they were.
            type = (int) param;
        }
        resetGem();
        switch (type) {
            case 1:
                showPackPanel();
                break;
            case 2:
                showItemPanel();
                break;
            case 3:
                showGemPanel();
                break;
        }
        tp.PlayForward();
    }

    protected override void onClose() {
        // Drops the close callback so the next forward tween does not close the panel when it
        // finishes.
        tp.RemoveOnFinished(ed);
    }

    public void closeBtnClick() {
        tp.AddOnFinished(ed);
        tp.PlayReverse();
    }

    public override void onSystemBtnBackClick() {
        // Back first dismisses an open buy dialog, and only closes the shop when none is showing.
        if (buyPanel.isViewActive()) {
            buyPanel.onClose();
        } else {
            closeBtnClick();
        }
    }

    public void showBuyPanel(Data.Shop shop) {
        buyPanel.show(shop);
    }

    public void showGemPanel() {
        gemToggle.value = true;
    }

    public void showItemPanel() {
        itemToggle.value = true;
    }

    public void showPackPanel() {
        packToggle.value = true;
    }

    public void onTabChange() {
        if (packToggle.value) {
            packPanel.show();
            m_btnTopUp.gameObject.SetActive(true);
        } else if (itemToggle.value) {
            itemPanel.show();
            m_btnTopUp.gameObject.SetActive(true);
        } else if (gemToggle.value) {
            gemPanel.show();
            m_btnTopUp.gameObject.SetActive(false);
        }
    }

    private void resetGem() {
        gemLabel.text = Data.Account.player.gem.ToString();
    }
}
