/*
 * Shows a tooltip for the item in a bag cell and places it on a side of the cell chosen from the
 * cell's column or its height on screen. show stores the cell, activates the tip and places it at
 * once. A coroutine then waits for the end of the frame, fills the title, description and use
 * button, and places the tip again after the labels are filled. Each placement starts from the
 * cell's world position and adds a local offset based on the cell sprite size. onUseClick uses one
 * item from the cell's stack and hides the tip when the stack count reaches zero.
 */
using UnityEngine;
using System.Collections;
using Data;

public class UIBagTip : MonoBehaviour {

    /// <summary>
    /// These are the direction codes returned by getDirection. changePosition sets the sprite pivot
    /// on the edge nearest the cell, so the tip extends away from it.
    /// </summary>
    private const int TARGET_RIGHT = 0;
    private const int TARGET_LEFT = 1;
    private const int TARGET_TOP = 2;
    private const int TARGET_BOTTOM = 3;

    public UISprite sprite;
    public UILabel titleLabel;
    public UILabel contentLabel;
    public GameObject useSprite;

    private UIBagCell cell;
    private Camera cellCamera;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void hide() {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// An empty cell hides the tip and leaves the previous cell reference in place.
    /// </summary>
    public void show(UIBagCell cur) {
        if (cur.item == null) {
            hide();
            return;
        }
            
        cell = cur;
        this.gameObject.SetActive(true);

        changePosition();
        StartCoroutine(onShow());
    }

    private IEnumerator onShow() {
        yield return new WaitForEndOfFrame();
        titleLabel.text = cell.item.name;
        contentLabel.text = cell.item.desc;
        if (cell.item.canUseInBag) {
            useSprite.SetActive(true);
        } else {
            useSprite.SetActive(false);
        }
        changePosition();
    }

    /// <summary>
    /// Worked example for TARGET_RIGHT with a 100x80 cell sprite: the tip starts at the cell's
    /// position and moves by (100, -40) locally. With its pivot on the left, it is vertically
    /// centred on the cell's right edge.
    /// </summary>
    private void changePosition() {
        int d = getDirection();
        switch (d) {
            case TARGET_RIGHT:
                sprite.pivot = UIWidget.Pivot.Left;
                transform.position = cell.transform.position;
                transform.localPosition += new Vector3(cell.selfSprite.width, -cell.selfSprite.height / 2, 0);
                break;
            case TARGET_LEFT:
                sprite.pivot = UIWidget.Pivot.Right;
                transform.position = cell.transform.position;
                transform.localPosition += new Vector3(0, -cell.selfSprite.height / 2, 0);
                break;
            case TARGET_BOTTOM:
                sprite.pivot = UIWidget.Pivot.Top;
                transform.position = cell.transform.position;
                transform.localPosition += new Vector3(cell.selfSprite.width / 2, -cell.selfSprite.height, 0);
                break;
            case TARGET_TOP:
                sprite.pivot = UIWidget.Pivot.Bottom;
                transform.position = cell.transform.position;
                transform.localPosition += new Vector3(cell.selfSprite.width / 2, 0, 0);
                break;
        }
    }

    /// <summary>
    /// Column 0 always opens to the right and column 3 to the left. Other columns open below when
    /// the cell's viewport y is above 0.5, which is the upper half of the screen, and above
    /// otherwise. The camera is looked up by the cell's layer on each call.
    /// </summary>
    private int getDirection() {
        if (cell.col == 0)
            return TARGET_RIGHT;

        if (cell.col == 3)
            return TARGET_LEFT;

        cellCamera = NGUITools.FindCameraForLayer(cell.gameObject.layer);
        if (cellCamera.WorldToViewportPoint(cell.transform.position).y > 0.5) {
            return TARGET_BOTTOM;
        }

        return TARGET_TOP;
    }

    public void onUseClick() {
        // The stack reference is kept before the call so its count can be read after exactly one
        // item is used.
        BagItem used = cell.bagItem;
        GameService.Instance.ItemService.useItem(used.id, 1);
        // Checked after use because using the last one empties the stack, and the bag then shows
        // the next stack in this cell.
        if (used.itemNum <= 0) {
            hide();
        }
    }

}
