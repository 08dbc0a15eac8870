/*
 * Shows one hatched item with its icon and count, then plays the move tween one second later.
 * moveToBagIcon tweens the item from where it stands to the target, and clear destroys this
 * object. The egg panel creates a clone for each hatch.
 */
using UnityEngine;
using System.Collections;
using Data;

public class UIEggItemPanel : MonoBehaviour
{

    public UISprite itemSprite;
    public UILabel itemNumLabel;

    public TweenPosition tpMove;
    public TweenPosition tpMove2;
    public TweenScale tpScale2;
    public GameObject target;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void showItem(int itemId, int itemNum)
    {
        gameObject.SetActive(true);
        Item item = ItemData.get(itemId);
        itemSprite.spriteName = item.iconId.ToString();
        itemNumLabel.text = "x " + itemNum;
        StartCoroutine(gotoBigger());
    }

    IEnumerator gotoBigger()
    {
        yield return new WaitForSeconds(1);
        tpMove.enabled = true;
        // The tween is reset before playing so each run starts from its first frame.
        tpMove.ResetToBeginning();
        tpMove.PlayForward();
    }

    public void moveToBagIcon()
    {
        tpMove2.from = transform.localPosition;
        // The target's world position is converted into the parent's local space so it matches
        // from, which is a local position.
        tpMove2.to = transform.parent.InverseTransformPoint(target.transform.position);
        tpMove2.PlayForward();
        tpScale2.PlayForward();
    }

    public void clear()
    {
        GameObject.DestroyObject(gameObject);
    }

}
