/*
 * Builds board objects from prefabs loaded in Init. CreateGo gets the data record for an id and
 * type, which gives the prefab name. It then instantiates the prefab with that name, parents it
 * (by default to the game panel), sets its scale and local position, and hands it its data. Init
 * must run before any creation, and Destroy drops both the prefabs and the singleton.
 */
using UnityEngine;
using System;

public class ElementFactory
{
    UnityEngine.Object[] prefabs;

    private ElementFactory() { }

    static ElementFactory instance = null;

    public static ElementFactory Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ElementFactory();
            }
            return instance;
        }
    }

    public void Init()
	{
        prefabs = ResourceManager.ElementPrefabs;		
	}		

    public GameObject getGameObj(string prefabName)
    {
        // Linear search that returns a new instance of the first prefab with a matching name, or
        // null. prefabs is null until Init runs.
        for (int i = 0; i < prefabs.Length; i++)
        {
            if (prefabs[i].name == prefabName)
            {
                GameObject go = GameObject.Instantiate(prefabs[i]) as GameObject;
                return go;
            }
        }
        return null;
    }

	/// <summary>
	/// Create the GameObject.
	/// </summary>
	/// <param name="type">元素类型</param>
	/// <param name="eleId">元素id</param>
	public GameObject CreateGo(int type, int eleId)
	{
		return CreateGo(null, type, eleId, 0, 0);
	}

	public GameObject CreateGo(int type, int eleId, float x, float y)
	{
		return CreateGo(null, type, eleId, x, y);
	}

	public GameObject CreateGo(Transform parent, int type, int eleId)
	{
		return CreateGo(parent, type, eleId, 0, 0);
	}

	/// <summary>
	/// create the GameObject
	/// </summary>
	/// <param name="type">元素类型</param>
	/// <param name="eleID">元素ID</param>
	/// <param name="pos">pos的位置就是缩放后实际位置 位移exm. 先缩放后位移 </param>
	public GameObject CreateGo(Transform parent, int type, int eleId, float x, float y)
	{
		DataType pd = getDataById(eleId, type);
		if (pd == null) { return null; }
				
		GameObject go = getGameObj(pd.prefabName);
		if (go == null) { return null; }
		
		if (parent == null)
		{
			// Objects with no parent given go under the game panel's transform.
			parent = GameControler.Instance.gamePanel.MTransform;
		}
		go.name = pd.prefabName;
		go.transform.parent = parent;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		go.transform.localPosition = new Vector3(x, y);

		// Every prefab must carry a GameObj component; the object is returned through
		// GetGameObject.
		GameObj gameObj = go.GetComponent<GameObj>();
		gameObj.DepthReset();
		gameObj.SetData(pd.data);
		return gameObj.GetGameObject();
	}

	/// <summary>
	/// get the data by id.
	/// </summary>
    public DataType getDataById(int id, int type)
    {
        // Elements map to "ElePrefab_{type}_{displayType}", so type 2 with display type 1 gives
        // "ElePrefab_2_1". Walls map to "EleWall_{direction}", and items to "EleItem". Exceptions
        // from lookups are logged and give null, as does any other type, since data stays null.
        DataType pd = new DataType();
        try
        {
            if (type == Constants.ELETYPE_ELE)
            {
                Data.Element elementItem = Data.ElementData.get(id);
                if (elementItem == null) {
                    Debug.Log("no eleId: " + id);
                    return null;
                }
                pd.prefabName = "ElePrefab_" + elementItem.type + "_" + elementItem.displayType;
                pd.data = elementItem;
            }
            else if (type == Constants.ELETYPE_VWALL || type == Constants.ELETYPE_HWALL)
            {
                Data.Wall wallData = Data.WallData.get(id);
                pd.prefabName = "EleWall_" + wallData.direction;
                pd.data = wallData;
            }
            else if (type == Constants.ELETYPE_ITEM)
            {
                Data.Item itemData = Data.ItemData.get(id);
				pd.prefabName = "EleItem";
                pd.data = itemData;
            }          
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "\nNO ELE.. id: " + id + " type: " + type);
        }
        if (pd.data == null)
        {
            return null;
        }
        return pd;
    }

	/// <summary>
	/// Gets the element round.
	/// </summary>
	/// <returns>The element round.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public GameObject GetElementRound(int x, int y)
	{
		UnityEngine.Vector3 pos = GameControler.Instance.gamePanel.GetV3ByBagPos(x, y);
		if (pos.x == -1f && pos.y == -1f && pos.z == -1f)
		{
			return null;
		}

		GameObject go = getGameObj("ElementRound");
		go.name = "round_" + x + "_" + y;
		go.transform.parent = GameControler.Instance.gamePanel.MTransform;
		// The ring is parented first, so the child count includes the ring itself: with 10
		// children, its depth is 11.
		go.GetComponent<UISprite>().depth = GameControler.Instance.gamePanel.MTransform.childCount + 1;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		go.transform.localPosition = new Vector3(pos.x, pos.y);

		return go;
	}

    public void Destroy()
    {
        // A later Instance builds a fresh factory that needs Init again.
        instance = null;

        prefabs = null;
    }

}
