/*
 * Placeholder element that, when asked for its game object, picks a random id from the level's
 * Falls list and replaces itself with a new element of that id at the same local position. An id
 * of 0 keeps the placeholder.
 */
using UnityEngine;
using Data;

public class ElementRandom : Element
{

    /// <summary>
    /// 元素类型ID
    /// </summary>
    public const int TYPE = 14;

    /// <summary>
    /// 关卡数据
    /// </summary>
    private int[] randomEleId;

    public override void SetData(object obj)
    {
        base.SetData(obj);

        randomEleId = GameControler.Instance.GameData.Falls;
    }

    public override GameObject GetGameObject()
    {
        // Random.Range with int bounds excludes the upper one, so each index of randomEleId can be
        // drawn.
        int eleTemp = randomEleId[Random.Range(0, randomEleId.Length)];
        if (eleTemp == 0)
        {
            return gameObject;
        }

        float x = transform.localPosition.x;
        float y = transform.localPosition.y;
        GameObject eleObj = ElementFactory.Instance.CreateGo(transform.parent, Constants.ELETYPE_ELE, eleTemp, x, y);
        Destroy();
        return eleObj;
    }

    void OnDestroy()
    {
        randomEleId = null;
    }

    /// <summary>
    /// Replaces the base teardown: it drops data and state, disables the collider and destroys the
    /// object directly.
    /// </summary>
    protected override void Destroy()
    {
        data = null;
        resPath = null;
        isSelect = false;
        BoxColliderEnabled(false);
        Object.Destroy(gameObject);
        
    }
}
