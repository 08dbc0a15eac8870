using UnityEngine;
using Data;

/// <summary>
/// Energy button showing current/max energy and the time to the next recovery.
/// </summary>
public class UIBtnEnergy : MonoBehaviour
{

    public UILabel energyText;
    public UILabel cdText;

    void Awake()
    {
        // Subscribed in Awake and not removed here: a scene change (App.OnDestroy) clears all of
        // GameService's handlers, and the button lives as long as its scene.
        GameService.Instance.energeChangeEvent += this.onEnergeChange;
        GameService.Instance.energeCDEvent += this.onEnergeCDChange;
    }

    void Start()
    {
        energyText.text = Account.player.energy + "/" + ConfigData.MAX_ENERGY;
    }

    void Update()
    {
    }

    public void onEnergeChange(int energe)
    {
        energyText.text = energe + "/" + ConfigData.MAX_ENERGY;
    }

    public void onEnergeCDChange(int cdSec)
    {
        // Negative seconds mean no recovery timer, so the text is cleared.
        if (cdSec < 0)
        {
            cdText.text = string.Empty;
        }
        else
        {
            cdText.text = Util.secToTime(cdSec) + "后 + " + ConfigData.ENERGY_RECOVER_VALUE;
        }
    }

    public void onClick()
    {
		UIControler.instance.openSystem("BuyEnergy", true);
    }
}
