/*
 * Static cache of assets loaded from Resources: each property or getter loads its asset on first
 * use and returns the stored reference afterwards. Single assets sit in static fields that load
 * again whenever the field is null, and keyed assets live in dictionaries. Destroy drops every
 * reference and then asks Unity to unload unreferenced assets, so the next access reloads. On a
 * failed load, scene, frame and guidance lookups return null without caching. Pet and monster
 * lookups fall back to a default model and cache it under the requested id.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceManager
{
	//hint prefab
	private static UnityEngine.Object hintRes;
    //loading prefab
    private static Object loadingRes;
	//item prefab
	private static UnityEngine.Object itemRes;
	//pet spine
	private static readonly Dictionary<int, UnityEngine.Object> petReses = new Dictionary<int, UnityEngine.Object>();
	//scene prefab
	private static readonly Dictionary<string, UnityEngine.Object> sceneReses = new Dictionary<string, UnityEngine.Object>();
	//monster hp prefab
	private static UnityEngine.Object monsterHp;
	//knocking prefab
	private static UnityEngine.Object knockingRes;
	//tips prefab
	private static UnityEngine.Object tipsRes;
	//item get prefab
	private static UnityEngine.Object itemGetRes;
	//shield prefab
	private static UnityEngine.Object shield;
    //line prefab
    private static UnityEngine.Object lineRes;
    //game effect prefab
	private static UnityEngine.Object gameEffectRes;
    /// <summary>
    /// Every asset under the EleType folder, loaded in one LoadAll call by ElementPrefabs.
    /// </summary>
    private static UnityEngine.Object[] elementPrefabs;

	/// <summary>
	/// Frame animations keyed by frame id, loaded from the Animation folder.
	/// </summary>
	private static readonly Dictionary<string,UnityEngine.Object> frameReses = new Dictionary<string, UnityEngine.Object>();
	//Monster spine prefab
	private static readonly Dictionary<int, UnityEngine.Object> monsterReses = new Dictionary<int, UnityEngine.Object>();

	//guidance prefab
	private static readonly Dictionary<int, UnityEngine.Object> guidances = new Dictionary<int, UnityEngine.Object>();
    //game effect
	private static UnityEngine.Object gameEffectRes2;
    private static UnityEngine.Object gameEffectMapRes;//地图道具去掉的特效

	/// <summary>
	/// All members are static, so an instance holds no state.
	/// </summary>
	public ResourceManager()
	{
	}

	public static void Destroy()
	{
		hintRes = null;
		loadingRes = null;
		itemRes = null;
		monsterHp = null;
		knockingRes = null;
		tipsRes = null;
		itemGetRes = null;
        shield = null;
        lineRes = null;
		gameEffectRes = null;
		gameEffectRes2 = null;
        gameEffectMapRes = null;
		sceneReses.Clear ();
        petReses.Clear();
        frameReses.Clear();
        monsterReses.Clear();
		guidances.Clear ();
        elementPrefabs = null;
		
		// Runs after every reference is dropped so the unload can free those assets; assets still
		// referenced elsewhere stay loaded.
		UnityEngine.Resources.UnloadUnusedAssets ();
	}

	public static UnityEngine.Object HintRes
	{
		get
		{
			// A failed load leaves the field null, so each later access tries again. Because
			// UnityEngine.Object equals null once destroyed, a destroyed asset is also reloaded.
			if (hintRes == null)
            {
                hintRes = UnityEngine.Resources.Load("UIControl/Control-Item");
			}
			return hintRes;
		}
	}

    public static UnityEngine.Object LoadingRes
    {
        get
        {
            if (loadingRes == null)
            {
                loadingRes = UnityEngine.Resources.Load("UIControl/Control-Item");
            }
            return loadingRes;
        }
    }

    public static UnityEngine.Object SceneRes(string res)
	{
		// A path that fails to load is not stored, so each later call retries it and returns null.
		if (!sceneReses.ContainsKey (res))
		{
            UnityEngine.Object obj = UnityEngine.Resources.Load (res);
            if (obj == null)
            {
                return null;
            }
		    sceneReses.Add (res, obj);
		}
		return sceneReses [res];
	}

	public static UnityEngine.Object ItemRes
	{
		get
		{
			if (itemRes == null)
			{
				itemRes = UnityEngine.Resources.Load("UIControl/Control-Item");
			}
			return itemRes;
		}
	}

	public static UnityEngine.Object MonsterHp
	{
		get
		{
            if (monsterHp == null)
            {
                monsterHp = UnityEngine.Resources.Load("UIControl/Control-MonsterHP");
            }
            return monsterHp;
		}
	}

	public static UnityEngine.Object ItemGetRes
	{
		get
		{
			if (itemGetRes == null)
			{
                itemGetRes = UnityEngine.Resources.Load("UIControl/Control-GetItem");
			}
			return itemGetRes;
		}
	}

	public static UnityEngine.Object Shield
	{
		get
		{
			if (shield == null)
            {
                shield = UnityEngine.Resources.Load("UIControl/Control-Shield");
			}
			return shield;
		}
	}

    public static UnityEngine.Object LineRes
    {
        get
        {
            if (lineRes == null)
            {
                lineRes = UnityEngine.Resources.Load("Effect/ElementLine");
            }
            return lineRes;
        }
    }

    public static UnityEngine.Object TipsRes
	{
		get
		{
			if (tipsRes == null)
            {
                tipsRes = UnityEngine.Resources.Load("UIControl/Control-Tips");
            }
            return tipsRes;
		} 
	}

	public static UnityEngine.Object KnockingRes
	{
		get
		{
			if (knockingRes == null)
			{
                knockingRes = UnityEngine.Resources.Load("UIControl/Control-Knocking");
			}
			return knockingRes;
		}
	}

	public static UnityEngine.Object GameEffectRes
	{
		get
		{
			if (gameEffectRes == null)
			{
                gameEffectRes = UnityEngine.Resources.Load("spine/texiao");
                
			}
			return gameEffectRes;
		}
	}

	public static UnityEngine.Object GameEffectRes2
	{
		get
		{
			if (gameEffectRes2 == null)
			{
                gameEffectRes2 = UnityEngine.Resources.Load("spine/effect_1");
			}
			return gameEffectRes2;
		}
	}

    public static UnityEngine.Object GameEffectMapRes
    {
        get
        {
            if (gameEffectMapRes == null)
            {
                gameEffectMapRes = UnityEngine.Resources.Load("spine/prop_effect");
            }
            return gameEffectMapRes;
        }
    }

    public static UnityEngine.Object GetFrameRes(string frameId)
	{
		if (!frameReses.ContainsKey (frameId))
		{
			// The id is appended to the folder path: frameId "boom" loads "Animation/boom".
			UnityEngine.Object obj =  UnityEngine.Resources.Load ("Animation/" + frameId);
            if (obj == null)
                return null; 
			frameReses.Add (frameId, obj);
		}
		return frameReses [frameId];
	}
    /// <summary>
    /// 获取武将资源
    /// </summary>
    public static Object GetPetRes(int modelId)
    {
        // Fallback model for a modelId with no asset. GetPetRes(12) with no Spine/pet/12 loads
        // Spine/pet/7 and stores it under key 12, so the real asset is not tried again until
        // Destroy. If the fallback is missing too, null is cached.
        int defModelId = 7;
        if (!petReses.ContainsKey(modelId))
        {
            Object obj = UnityEngine.Resources.Load("Spine/pet/" + modelId);
            if (obj == null)
            {
                obj = UnityEngine.Resources.Load("Spine/pet/" + defModelId);
            }
            petReses.Add(modelId, obj);
        }
        return petReses[modelId];
    }
    /// <summary>
    /// 获取怪物资源
    /// </summary>
    public static Object GetMonsterRes(int modelId)
    {
        // Same scheme as GetPetRes with 101 as the fallback: GetMonsterRes(250) with no asset
        // stores Spine/monster/101 under key 250.
        int defModelId = 101;
        if (!monsterReses.ContainsKey(modelId))
        {
            Object obj = UnityEngine.Resources.Load("Spine/monster/" + modelId);
            if (obj == null)
            {
                obj = UnityEngine.Resources.Load("Spine/monster/" + defModelId);
            }
            monsterReses.Add(modelId, obj);
        }
        return monsterReses[modelId];
    }


	public static UnityEngine.Object GetGuidanceRes (int guidance)
	{
		if (!guidances.ContainsKey (guidance))
		{
			// The number is appended with no separator, so guidance 3 loads
			// UIControl/Control-Guidance3; missing ones are not cached and return null.
			UnityEngine.Object obj = UnityEngine.Resources.Load ("UIControl/Control-Guidance" + guidance);
			if (obj == null)
            {
                return null;
            }
			guidances.Add (guidance, obj);
		}
		return guidances [guidance];
	}

	public static UnityEngine.Object[] ElementPrefabs
	{
		get
		{
            if (elementPrefabs == null)
			{
                // Loaded once and kept until Destroy resets the field.
                elementPrefabs = UnityEngine.Resources.LoadAll("EleType/");
			}
            return elementPrefabs;
		}
	}
}
