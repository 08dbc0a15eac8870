/*
 * Base for item effects. UseItem(ItemView) binds the item view and reads its logic code. The
 * subclass's UseItem(object) then applies the item to a target, which needs that binding. The base
 * UnlockItem does nothing and returns false.
 */
using UnityEngine;

public abstract class ItemEffect {
	
	protected int itemLogic;
	protected ItemView itemView;

	/// <summary>
	/// Uses the item.
	/// </summary>
	/// <param name="obj">Object to be used by the item.</param>
	public abstract bool UseItem (object obj);

	public int ItemLogic{
		get { return itemLogic; }
	}

	public virtual bool UseItem (ItemView itemView) {
		if (itemView == null) {
			return false;
		}
		
		this.itemView = itemView;
		this.itemLogic = this.itemView.Item.logic;

		return true;
	}
	
	public virtual bool UnlockItem () {
		return false;
	}
	
	protected Vector3 GetStartV3 () {
		Vector3 v3 = itemView.transform.position;
		return v3;
	}

	/// <summary>
	/// Instantiates the item prefab under the controller's mask panel at unit scale and sets its
	/// icon and world position. The caller destroys it.
	/// </summary>
	protected static UISprite GetItemView (string itemIcon, Vector3 position) {
		//create sprite
		GameObject itemGo = GameObject.Instantiate (ResourceManager.ItemRes) as GameObject;
		itemGo.transform.parent = GameControler.Instance.maskBgPanel;
		itemGo.transform.localScale = new Vector3 (1, 1, 1);
		UISprite itemS = itemGo.GetComponent<UISprite> ();
		itemS.spriteName = itemIcon;
		itemS.transform.position = position;

		return itemS;
	}
}
