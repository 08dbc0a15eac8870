using UnityEngine;
using System.Collections.Generic;
using Data;

public class UIMainPanel : UIBase {

    public static UIMainPanel instance;
    public UIBtnEnergy btnEnergy;

    public UISysBtn btnStar;
    public UILabelNum starText;

    public UISysBtn btnEgg;

    public UILabelNum goldText;
    public UILabelNum rareText;
    public UILabelNum gemText;

    public UISysBtn btnSign;
    public UISysBtn btnExchangeCode;
    public UISysBtn btnSetting;
    public UISysBtn btnBag;
    public UISysBtn btnPet;
    public UISysBtn btnShop;

    public Camera uiCamera;

    void Start() {
        // The static instance is cleared in OnDestroy, so it is null while no panel exists.
        instance = this;
        this.btnExchangeCode.gameObject.SetActive(Constants.isShowExchangeCode);
    }

    // Update is called once per frame
    void Update () {
	
	}

    void OnDestroy() {
        instance = null;
    }

    protected override void onInit() {
        // Handlers are anonymous, so they cannot be unsubscribed; onInit runs once per panel, and
        // a scene change (App.OnDestroy) clears all of GameService's handlers.
        GameService.Instance.goldChangeEvent += delegate (int preGold, int curGold, int changeVal) {
            goldText.num = curGold;
        };
        GameService.Instance.rareChangeEvent += delegate (int preRare, int curRare, int changeVal) {
            rareText.num = curRare;
        };
        GameService.Instance.gemChangeEvent += delegate (int preGem, int curGem, int changeVal) {
            gemText.num = curGem;
        };
        GameService.Instance.starChangeEvent += delegate (int preStar, int curStar, int changeVal) {
            // The star label reads both values from the player record rather than the event
            // arguments, so a starTotal change shows up on the next star event.
            starText.numString = Data.Account.player.star + "/" + Data.Account.player.starTotal;
        };
    }

    protected override void onOpen(object param) {
        goldText.num = Data.Account.player.gold;
        rareText.num = Data.Account.player.rare;
        gemText.num = Data.Account.player.gem;

        // Must run before the star label is built, or the label shows the stale total.
        updateStarTotal();

        starText.numString = Data.Account.player.star+"/"+Data.Account.player.starTotal;

    }

    private void updateStarTotal() {
        // Recount runs only while the saved total is below the current star count; n counts one
        // per won map point, that is per star level won, whose first win gave its one star.
        if (Data.Account.player.starTotal < Data.Account.player.star) {
            int n = 0;
            //calc
            Dictionary<int, MapPoint> mapPoints = Data.Account.mapPoints;
            Dictionary<int, MapPoint>.KeyCollection keys = mapPoints.Keys;
            MapPoint curMapPoint;
            foreach (int key in keys) {
                curMapPoint = mapPoints[key];
                if (curMapPoint == null) {
                    continue;
                }
                if (!curMapPoint.isWined) {
                    continue;
                }
                n++;

            }

            //save
            Data.Account.player.starTotal = n;
            Data.Account.savePlayer();
        }

    }

    protected override void onClose() {

    }

    public void chargeGem() {
        UIControler.instance.gotoBuyGem();
    }

    public override void onSystemBtnBackClick() {
        PlatformManager.Instance.doExit();
    }
}
