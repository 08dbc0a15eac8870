using UnityEngine;
using Data;

/// <summary>
/// Egg model: opens, flies off, and closes back again, telling the panel when the close tween ends.
/// </summary>
public class UIEgg : MonoBehaviour
{
    public UIEggPanel eggPanel;

    public GameObject egg;
    public TweenPosition tpOpen;
    public TweenPosition tpFly;
    public UIEggHalo halo;

    private EventDelegate ed;
    private EventDelegate ed2;

    // Use this for initialization
    void Start()
    {
        // Delegates are kept so the same instances can be removed from the tween's finished list
        // later.
        ed = new EventDelegate(this, "onOpenOver");
        ed2 = new EventDelegate(this, "onCloseOver");
    }

    void Update()
    {
        egg.transform.Rotate(Vector3.up * Time.deltaTime * 5);
    }

    public void show()
    {
        gameObject.SetActive(true);
        tpFly.enabled = false;
        // Puts the lid back at its start so a reshown egg does not stay open.
        tpOpen.gameObject.transform.localPosition = tpOpen.from;
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void openEgg()
    {
        tpOpen.PlayForward();
        // Added after playing; the delegate is removed in onOpenOver so it fires once per opening.
        tpOpen.AddOnFinished(ed);
        halo.startMove();
    }

    public void onOpenOver()
    {
        tpOpen.RemoveOnFinished(ed);
        tpFly.PlayForward();
    }

    public void onShowed()
    {
    }

    public void closeEgg()
    {
        tpFly.enabled = false;
        // Uses the same tween reversed, so its finished event marks the closed state.
        tpOpen.AddOnFinished(ed2);
        tpOpen.PlayReverse();
    }

    void onCloseOver()
    {
        tpOpen.RemoveOnFinished(ed2);
        eggPanel.onEggClosed();
    }

}
