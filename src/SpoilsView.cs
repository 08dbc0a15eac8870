/*
 * Shows one reward: an icon sprite named by the item's icon id, and a count label.
 */
using Data;
using UnityEngine;

public class SpoilsView : MonoBehaviour
{
	
	public UISprite m_spoils;
	public UILabel m_num;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void init(Data.Item item,int num)
	{
		m_spoils.spriteName = ""+item.iconId;
		m_num.text = ""+num;
	}
	
	public void Destroy()
	{
		Destroy(gameObject);
	}
}
