/*
 * Spawns a Spine effect from the GameEffectRes2 prefab under the mask background panel and plays
 * the animation named by the effect ID, using its own scale table. ShowEffect and GetEffect create
 * and scale the effect, and init records the callback or loop flag before Unity calls Start. Start
 * sets sorting order 5 unless SortingOrder came first, applies the scale and starts playback
 * through BFSpineAnimation. A one-shot effect runs its callback and destroys itself when the
 * animation completes. A looping one stays until Destroy, and an ID with no animation is destroyed
 * in Start.
 */
using UnityEngine;

public class GameEffect2 : MonoBehaviour
{
    private BFSpineAnimation bfSpine;

    /// <summary>
    /// All -1 stands for no scale chosen; GetEffect always chooses one, so Start applies it.
    /// </summary>
    private Vector3 myScale = new Vector3(-1, -1, -1);

    private string effectId = string.Empty;

    private bool isLoop = false;

    ProcessManager.VoidDelegate complete;

    private bool isDestroy = false;

    private bool isLoaded = false;

    private bool isOrder = false;



    /// <summary>
    /// 显示一个游戏中的特效，播放后直接消除
    /// 支持传入一个位置
    /// </summary>
    /// <param name="position">需要显示特效的位置</param>
    /// <param name="effectId">播放的特效ID</param>
    /// <returns></returns>
    public static GameEffect2 ShowEffect(Vector3 position, string effectId, bool isLoop)
    {
        GameEffect2 effect = GetEffect(position, effectId);
        effect.init(effectId, isLoop);
        return effect;
    }

    public static GameEffect2 ShowEffect(Vector3 position, string effectId)
    {
        return ShowEffect(position, effectId, (ProcessManager.VoidDelegate)null);
    }

    public static GameEffect2 ShowEffect(Vector3 position, string effectId, ProcessManager.VoidDelegate effectComplete)
    {
        GameEffect2 effect = GetEffect(position, effectId);
        effect.init(effectId, effectComplete);
        return effect;
    }




    private static GameEffect2 GetEffect(Vector3 position, string effectId)
    {
        GameObject go = Instantiate(ResourceManager.GameEffectRes2) as GameObject;
        go.transform.parent = GameControler.Instance.maskBgPanel;
        go.transform.position = position;

        GameEffect2 effect = go.GetComponent<GameEffect2>();

        // For example, "2_1" is scaled 75 in x and y and an unlisted ID 95, with z set to 0.
        switch (effectId)
        {
            case "1":
                effect.LocalScale(new Vector3(50f, 50f));
                break;
            case "2":
            case "2_1":
                effect.LocalScale(new Vector3(75f, 75f));
                break;
            case "5":
            case "5_1":
                effect.LocalScale(new Vector3(40f, 40f));
                break;
            default:
                effect.LocalScale(new Vector3(95f, 95f));
                break;
        }


        return effect;
    }


    /// <summary>
    /// Null until Start has run, and null again after OnDestroy.
    /// </summary>
    public BFSpineAnimation BfSpine { get { return bfSpine; } }

    void Start()
    {
        name = "gameEffect_" + effectId;

        if(!isOrder)
			this.SortingOrder (5);

        bfSpine = GetComponent<BFSpineAnimation>();
        if (myScale.x != -1 || myScale.y != -1 || myScale.z != -1)
        {
            bfSpine.animationScale = myScale;
            this.transform.localScale = myScale;
        }
        bool b = false;

        // A looping effect gets no completion callback. Otherwise effectComplete is handed over as
        // the SpineAnimationComplete callback and called once when the animation finishes.
        if (isLoop)
            b = bfSpine.ChangeAnimation(effectId);
        else
            b = bfSpine.ChangeAnimation(effectId, effectComplete);

        isLoaded = b;

        if (!b)
            this.Destroy();
    }
    void OnDestroy()
    {
        isDestroy = true;
        effectId = null;
        bfSpine = null;
        complete = null;
        isLoop = false;
        isLoaded = false;
    }



    public void Destroy()
    {
        if (isDestroy)
            return;

        Destroy(gameObject);
    }

    public void SortingOrder(int order)
    {
        this.renderer.sortingOrder = order;
        isOrder = true;
    }


    public void LocalScale(Vector3 scale)
    {
        myScale = scale;
        // Before Start the value is only stored; Start applies it when it sets up the animation.
        if (isLoaded)
            this.transform.localScale = myScale;
    }

    private void init(string effectId, ProcessManager.VoidDelegate effectComplete)
    {
        this.effectId = effectId;
        complete = effectComplete;
    }
    private void init(string effectId, bool isLoop)
    {
        this.effectId = effectId;
        this.isLoop = isLoop;
    }

    private void effectComplete(string effectId)
    {

        if (isLoop)
            return;
        if (complete != null)
            complete();
        Destroy();
    }


}
