/*
 * Drives the 3D egg, which spins slowly every frame. openEgg plays the open tween, starts the
 * halo, and plays the fly tween when the open tween finishes. closeEgg disables the fly tween and
 * reverses the open tween, and when that finishes it tells the egg panel the egg has closed.
 */
using UnityEngine;
using Data;

public class UIEgg : MonoBehaviour
{
    public UIEggPanel eggPanel;

    public GameObject egg;
    public TweenPosition tpOpen;
    public TweenPosition tpFly;
    public UIEggHalo halo;

    private EventDelegate edOpen;
    private EventDelegate edClose;

    // Use this for initialization
    void Start()
    {
        // The delegates are kept as fields so each can be removed from the open tween after it
        // fires, which leaves the tween reusable for the next open or close.
        edOpen = new EventDelegate(this, "onOpenOver");
        edClose = new EventDelegate(this, "onCloseOver");
    }

    void Update()
    {
        // The egg turns 5 degrees per second around the up axis.
        egg.transform.Rotate(Vector3.up * Time.deltaTime * 5);
    }

    public void show()
    {
        gameObject.SetActive(true);
        tpFly.enabled = false;
        // The open tween's object is put back at its start position so each new opening starts
        // from closed.
        tpOpen.gameObject.transform.localPosition = tpOpen.from;
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void openEgg()
    {
        tpOpen.PlayForward();
        tpOpen.AddOnFinished(edOpen);
        halo.startMove();
    }

    public void onOpenOver()
    {
        tpOpen.RemoveOnFinished(edOpen);
        tpFly.PlayForward();
    }

    public void onShowed()
    {
    }

    public void closeEgg()
    {
        tpFly.enabled = false;
        tpOpen.AddOnFinished(edClose);
        tpOpen.PlayReverse();
    }

    void onCloseOver()
    {
        tpOpen.RemoveOnFinished(edClose);
        eggPanel.onEggClosed();
    }

}
