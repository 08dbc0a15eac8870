/*
 * Displays one bag slot: setItem shows the item's icon and count, a null item or Awake clears it,
 * and a click opens the shared tip for this cell.
 */
using UnityEngine;
using Data;
public class UIBagCell : MonoBehaviour
{
    public UISprite selfSprite;
    public UISprite iconSprite;
    public UILabel numLabel;
    public UIBagTip tip;

    public BagItem bagItem;
    public Item item;

    /// <summary>
    /// Set by UIBagPanel from the cell's sorted position, as the index modulo its column count.
    /// </summary>
    public int col;

    void Awake()
    {
        clear();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void setItem(BagItem _bagItem)
    {
        if (_bagItem == null)
        {
            clear();
            return;
        }
        bagItem = _bagItem;
        item = ItemData.get(bagItem.itemId);

        iconSprite.spriteName = item.iconId.ToString();
        numLabel.text = bagItem.itemNum.ToString();
    }


    public void clear()
    {
        bagItem = null;
        item = null;

        iconSprite.spriteName = string.Empty;
        numLabel.text = string.Empty;
    }

    public void onClick()
    {
        tip.show(this);
    }
}
