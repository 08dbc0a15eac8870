/*
 * Spawns a Spine effect from the GameEffectRes prefab and plays the animation whose name is the
 * effect ID. A ShowEffect overload instantiates and places the effect, GetEffect picks a scale
 * from the ID, and init stores either a completion callback or a loop flag. These calls all finish
 * before Unity runs Start, which sets sorting order 5 unless SortingOrder was already called,
 * applies the scale and starts the animation through BFSpineAnimation. A one-shot effect reports
 * back through effectComplete, runs the callback and destroys itself. A looping effect runs until
 * Destroy is called, and an ID with no matching animation destroys the effect in Start.
 */
using UnityEngine;

public class GameEffect : MonoBehaviour
{
    public BFSpineAnimation bfSpine;
    
    /// <summary>
    /// All -1 means no scale has been chosen, and Start then leaves the prefab scale alone.
    /// </summary>
    private Vector3 myScale = new Vector3(-1, -1, -1);

    private string effectId = string.Empty;

    private bool isLoop = false;

    ProcessManager.VoidDelegate complete;

    private bool isDestroy = false;

    private bool isLoaded = false;

    private bool isOrder = false;

    public static string[] loopEffects = { "22", "22_1"
	                                     };

    public static GameEffect ShowEffect(Transform parent,Vector3 position,string effectId,ProcessManager.VoidDelegate effectComplete)
    {
        GameEffect effect = GetEffect(parent,position,effectId);
        effect.init(effectId, effectComplete);
        return effect;
    }

	public static GameEffect ShowEffect(Transform parent,Vector3 position,string effectId, bool isLoop)
	{
		GameEffect effect = GetEffect(parent,position,effectId);
		effect.init(effectId, isLoop);
		return effect;
	}

    public static GameEffect ShowEffect(Vector3 position, string effectId, bool isLoop)
    {
        GameEffect effect = GetEffect(GameControler.Instance.maskBgPanel, position, effectId);
		effect.init(effectId, isLoop);
        return effect;
    }

    /// <summary>
    /// 显示一个游戏中的特效，或者当他显示完后执行一个委托，返回GameEffect对象，调用方可以直接通过GameEffect来控制特效
    /// 
    /// 例如 GameEffect.ShowEffect(parent,position,effectID);
    /// 返回的GameEffect字段可以调用Destroy()方法可以删除本次播放的特效
    /// </summary>
    /// <param name="position"></param>
    /// <param name="effectId"></param>
    /// <returns></returns>
    public static GameEffect ShowEffect(Vector3 position, string effectId)
    {
        // The cast picks the completion overload, so the effect plays once with no callback.
        return ShowEffect(position, effectId, (ProcessManager.VoidDelegate)null);
    }

    public static GameEffect ShowEffect(Vector3 position, string effectId, ProcessManager.VoidDelegate effectComplete)
    {
        GameEffect effect = GetEffect(GameControler.Instance.maskBgPanel,position, effectId);
        effect.init(effectId, effectComplete);
        return effect;
    }

    private static GameEffect GetEffect(Transform parent,Vector3 position, string effectId)
    {
        GameObject go = Instantiate(ResourceManager.GameEffectRes) as GameObject;
        

        go.name = "gameEffect_" + effectId;
        go.transform.parent = parent;
        go.transform.position = position;

        GameEffect effect = go.GetComponent<GameEffect>();
        
		// Each ID chooses a uniform x and y scale: "5" gets 8, "24" gets 0.01 and any unlisted ID
		// gets 2. The z component becomes 0, which still counts as a chosen scale in Start.
		switch(effectId){
			case "1":
				effect.LocalScale(new Vector3(12f, 12f));
				
				break;
			case "4":
			case "5":
                effect.LocalScale(new Vector3(8f, 8f));
                
				break;
            case "6":
            case "8":
                effect.LocalScale(new Vector3(4f, 4f));
                
				break;
            case "9":
            case "10":
			case "16":
			case "17":
			case "18":
			case "19":
			case "20":
			case "21":
			case "22":
			case "22_1":
			case "23":
                effect.LocalScale(new Vector3(9.5f, 9.5f));
                
				break;
			case "24":
				effect.LocalScale(new Vector3(0.01f, 0.01f));
				break;
			case "25":
				effect.LocalScale(new Vector3(40f, 40f));
				break;
			default :
                effect.LocalScale(new Vector3(2f, 2f))
;
				break;
		}


        return effect;
    }


    void Start()
    {


		name = "gameEffect_" + effectId;

		if(!isOrder)
			this.SortingOrder (5);

        bfSpine = GetComponent<BFSpineAnimation>();
        if (myScale.x != -1 || myScale.y != -1 || myScale.z != -1)
        {
            // The scale also goes to BFSpineAnimation, which uses it when locating bones.
            bfSpine.animationScale = myScale;
            this.transform.localScale = myScale;
        }
        bool b = false;

        if (isLoop)
            b = bfSpine.ChangeAnimation(effectId);
        else
            b = bfSpine.ChangeAnimation(effectId, effectComplete);

        // Marks the effect as playing; from now on LocalScale changes the transform directly
        // instead of only storing the value.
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
        // Once OnDestroy has run, further calls do nothing.
        if(isDestroy)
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
        if(isLoaded)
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

        // A looping effect is never ended here; it stays until Destroy is called.
        if (isLoop)
            return;
        if(complete != null)
            complete();
        Destroy();
    }



  
}
