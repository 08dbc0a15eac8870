/*
 * Popup listing the rewards of one big sign-in box. show places the popup at the box's gift sprite
 * and activates it. At the end of the frame it fills its item slots from the service's reward list
 * for that box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;

public class UISignInTips : MonoBehaviour {

    public UISprite sprite;
    private UISignInBox cur;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void show(UISignInBox cur)
    {
        // A box with no signin has no rewards to list, so the popup closes instead.
        if (cur.signin == null)
        {
            hide();
            return;
        }
        // The box is stored so the coroutine knows which rewards to list.
        this.cur = cur;

        // The object is activated before StartCoroutine, because Unity cannot start a coroutine on
        // an inactive object.
        gameObject.SetActive(true);
        transform.position = cur.giftSprite.transform.position;
        StartCoroutine(onShow());
    }

    IEnumerator onShow()
    {
        yield return new WaitForEndOfFrame();
        UISignInItem[] items = GetComponentsInChildren<UISignInItem>(true);
        List<BagItem> bagItems = GameService.Instance.SignInService.getItemsBySignin(cur.signin);
        for (int i = 0; i < items.Length; i++)
        {
            UISignInItem item = items[i];
            BagItem bi = null;
            if (i < bagItems.Count)
            {
                bi = bagItems[i];
            }
            item.reset(bi);
        }
    }
}
