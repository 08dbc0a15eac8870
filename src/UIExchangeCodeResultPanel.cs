/*
 * Shows the rewards from a redeemed code: currency counts in the first grid and item icons with
 * amounts in the second. Each shown item then flies to the bag one at a time, followed by a
 * countdown that closes the panel. initView does its work only once Start has collected the
 * sprites and onOpen has supplied the data, in either order. index is reused, first as the
 * position in the fly sequence and then as the seconds left in the countdown.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class UIExchangeCodeResultPanel : UIBase
{
	/// <summary>
	/// closeTime is the length of the countdown in seconds, and offTime is the gap in seconds
	/// between flying items.
	/// </summary>
	private const int closeTime = 5;
	private const float offTime = 0.05f;
	
    public UIGrid m_grid1;
    public UIGrid m_grid2;
    public UILabel txtMessage;

    UISprite[] m_sprite1;
    UISprite[] m_sprite2;

    int gold;
    int rare;
    int gem;
    int star;
    List<int []> items;
	
	bool isStart = false;
	bool isOpen = false;
	bool isFly = false;
	int index = 0;
	float nextTime;

    // Use this for initialization
    void Start()
    {
        m_sprite1 = m_grid1.GetComponentsInChildren<UISprite>();
        m_sprite2 = m_grid2.GetComponentsInChildren<UISprite>();
        isStart = true;
        initView();
    }
	
	public void OnPanelClick() {
		// A click closes the panel early only while the countdown is running; during the fly phase
		// it does nothing.
		if (IsInvoking("closeView")) {
			CancelInvoke("closeView");
			index = 0;
			closeSelf();
		}
	}
	
    void Update()
    {
        if (!isFly)
            return;

        if (Time.time > nextTime)
        {
            // Flying stops at the first missing or inactive sprite. For example, with 2 items and
            // 5 slots, slots 0 and 1 fly, and slot 2 is inactive and starts the countdown.
            UISprite sp = index < m_sprite2.Length ? m_sprite2[index++] : null;
            if (sp != null && sp.gameObject.activeSelf)
            {
                UITopPanel.instance.createFlyItemToBag(int.Parse(sp.spriteName), 1, sp.gameObject);
            }
            else
            {
				isFly = false;
				nextTime = 0;
				index = closeTime;
				// closeView runs at once and then every second.
				InvokeRepeating("closeView", 0, 1);
			}
            nextTime = Time.time + offTime;
        }
    }

	/// <summary>
	/// With closeTime 5 the label reads 5, 4, 3, 2, 1, 0, and the panel closes on the sixth call,
	/// about five seconds after the first.
	/// </summary>
	void closeView() {
		txtMessage.text = index + "秒后关闭";
		if (index == 0) {
			CancelInvoke("closeView");
			closeSelf();
		} else {
			index--;
		}
	}

    protected override void onOpen(object param)
    {
        ExchangeResultData data = param as ExchangeResultData;

        this.gold = data.gold;
        this.rare = data.rare;
        this.gem = data.gem;
        this.star = data.star;
        items = data.items;

        gameObject.SetActive(true);
        isOpen = true;
		
        initView();
    }

    private void initView()
    {
        if (!isStart || !isOpen)
            return;
			
		txtMessage.text = closeTime + "秒后关闭";
        // The first grid's slots are gold, rare, gem and star, in that order; a value of zero or
        // less hides its slot.
        setSpriteNum(gold, 0);
        setSpriteNum(rare, 1);
        setSpriteNum(gem, 2);
        setSpriteNum(star, 3);

        int length = m_sprite2.Length;
        int itemLength = items == null ? 0 : items.Count;
        for (int i = 0; i < length; ++i)
        {
            if (i < itemLength)
            {
                m_sprite2[i].gameObject.SetActive(true);

                // Each entry is [item id, count]. The id is used as the sprite name, and Update
                // parses it back with int.Parse.
                m_sprite2[i].spriteName = "" + items[i][0];
                m_sprite2[i].GetComponentInChildren<UILabel>().text = "" + items[i][1];
            }
            else
            {
                m_sprite2[i].gameObject.SetActive(false);
            }
        }
        m_grid1.Reposition();
        m_grid2.Reposition();
        // Flying starts half a second after the view is built.
        Invoke("flyItem", 0.5f);
    }

    private void setSpriteNum(int num, int index)
    {
        if (num > 0)
        {
            m_sprite1[index].gameObject.SetActive(true);
            m_sprite1[index].GetComponentInChildren<UILabel>().text = "" + num;
        }
        else
        {
            m_sprite1[index].gameObject.SetActive(false);
        }
    }

    private void flyItem()
    {
		nextTime = 0;
		index = 0;
		isFly = true;
    }
}
