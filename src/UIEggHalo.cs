/*
 * Plays the halo's position tween and, once per run, tells the egg panel to show the reward when
 * the halo's local z drops below eventPos. startMove re-arms the trigger and restarts the tween
 * from the beginning, and onStopMove only hides the halo.
 */
using UnityEngine;

public class UIEggHalo : MonoBehaviour
{
    public float eventPos;
    public UIEggPanel eggPanel;
    public TweenPosition tp;

    private bool isTrigger;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (isTrigger)
        {
            if (transform.localPosition.z < eventPos)
            {
                eggPanel.onNeedShow();
                // Clearing the flag means the panel is notified a single time per startMove.
                isTrigger = false;
            }
        }
    }

    public void startMove()
    {
        gameObject.SetActive(true);
        isTrigger = true;
        tp.ResetToBeginning();
        tp.PlayForward();
    }

    public void onStopMove()
    {
        gameObject.SetActive(false);
    }

}
