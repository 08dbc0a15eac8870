/*
 * Spawns a Spine effect from the GameEffectMapRes prefab under a given parent and plays the
 * animation named by the effect ID. Unlike the other effect classes it has no scale table, so the
 * prefab's own scale is kept unless LocalScale is called before Start. init stores the callback or
 * loop flag before Start, which sets sorting order 5 if none was set and starts playback. A
 * one-shot effect destroys itself after its callback, and a missing animation destroys it in
 * Start.
 */
using UnityEngine;

public class GameEffectMap : MonoBehaviour {
	public BFSpineAnimation bfSpine;
	
	private Vector3 myScale = new Vector3(-1, -1, -1);
	
	private string effectId = string.Empty;
	
	private bool isLoop = false;
	
	ProcessManager.VoidDelegate complete;
	
	private bool isDestroy = false;
	
	private bool isLoaded = false;
	
	private bool isOrder = false;
	
	public static GameEffectMap ShowEffect(Transform parent,Vector3 position,string effectId,ProcessManager.VoidDelegate effectComplete)
	{
		
		GameEffectMap effect = GetEffect(parent,position,effectId);
		effect.init(effectId, effectComplete);
		return effect;
	}
	
	public static GameEffectMap ShowEffect(Transform parent,Vector3 position,string effectId,bool isLoop)
	{
		GameEffectMap effect = GetEffect(parent,position,effectId);
		effect.init(effectId, isLoop);
		return effect;
	}
	
	private static GameEffectMap GetEffect(Transform parent,Vector3 position,string effectId)
	{
		
		
		GameObject go = Instantiate(ResourceManager.GameEffectMapRes) as GameObject;
		
		
		go.name = "gameEffect_" + effectId;
		go.transform.parent = parent;
		go.transform.position = position;
		
		GameEffectMap effect = go.GetComponent<GameEffectMap>();
		
		return effect;
	}
	
	
	
	void Start()
	{
		
		
		name = "gameEffect_" + effectId;
		
		if(!isOrder)
			this.SortingOrder (5);
		
		bfSpine = GetComponent<BFSpineAnimation>();
		// The scale is applied only when LocalScale has replaced the all -1 default.
		if (myScale.x != -1 || myScale.y != -1 || myScale.z != -1)
		{
			bfSpine.animationScale = myScale;
			this.transform.localScale = myScale;
		}
		bool b = false;
		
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
		if(isDestroy)
			return;
		
		// The flag set in OnDestroy makes calls after destruction do nothing.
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
		
		// Looping effects never receive completion, so they last until Destroy is called.
		if (isLoop)
			return;
		if(complete != null)
			complete();
		Destroy();
	}
	
}
