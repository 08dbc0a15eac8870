/*
 * Animates one element dropping into a board cell and counts finished drops across all instances
 * in static fields. When the finished count reaches MoveNum, both counters reset and onGameReset
 * fires once. Destroy clears the listeners and the counters.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

class MoveElement
{
    const float dropSpeed = 0.5f;
    public static int MoveNum = 0;
    private static int MoveCompleteNum = 0;

    //落下到终点的element
    Element element;
    //落下的终点索引
    int[] endIndex;
    MoveElement() { }
    public MoveElement(Element element, int[] endIndex)
    {
        this.element = element;
        this.endIndex = endIndex;
    }

    public static event ProcessManager.VoidDelegate onGameReset;
    public Element Element
    {
        get
        {
            return element;
        }
    }
    public bool Contains(Element element)
    {
        return this.element == element;
    }

    public void StartMove()
    {
        GamePanel gp = GameControler.Instance.gamePanel;
        // Waits 0.2 seconds, then eases into the cell's local position over dropSpeed seconds.
        TweenParms parms = new TweenParms().Prop("localPosition", gp.GetV3ByBagPos(endIndex[0], endIndex[1])).Ease(EaseType.EaseOutQuart)
            .OnComplete(MoveComplete, element, endIndex).Delay(0.2f);
        HOTween.To(element.transform, dropSpeed, parms);
    }

    private static void MoveComplete(TweenEvent e)
    {
        Element element = ((object[])e.parms)[0] as Element;
        int[] endIndex = ((object[])e.parms)[1] as int[];
        GamePanel gp = GameControler.Instance.gamePanel;
        // The board records the element in its end cell only once the drop has finished.
        gp.SetGameObject(endIndex, element);

        element.PlayAnimator();

        MoveCompleteNum++;
        // MoveNum must equal the number of drops started; with MoveNum 3, the third completion
        // fires the event.
        if (MoveCompleteNum == MoveNum)
        {
            MoveNum = MoveCompleteNum = 0;
            if (onGameReset != null)
            {
                onGameReset();
            }
        }
    }
    public static void Destroy()
    {
        onGameReset = null;
        MoveNum = MoveCompleteNum = 0;
    }
}
