/*
 * Level-complete panel. Open records completion, plays the win sound, stops the music, tells
 * ProcessManager the level was won and fills in the level number, stars and rewards. It then sets
 * alpha to -4 so that Update fades the panel in. onClose ends the play session only once the fade
 * is nearly done.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

/// <summary>
/// 过关面板
/// </summary>
public class SuccPanel : BFUIPanel
{
	public UIPanel mPanel;

	public UILabel txtLevel;
	
	public UIGrid gridSpoils;		// 战利品表格
	public UIGrid gridStars;

	public UISprite[] startItems;

	public SpoilsView[] spoilItems;

	private float mAlpha = 1.0f;

	void Start()
	{

	}

	void Update()
	{	
		// Alpha rises by 2 per second from -4. The panel stays invisible for 2 s, then fades fully
		// in over 0.5 s, and the mask appears once alpha is positive.
		if (mAlpha < 1.0f) {

			mAlpha += 2*Time.deltaTime;

			if(mAlpha > 0.0f)
			{
				mPanel.alpha = mAlpha;

				MaskBg.gameObject.SetActive (true);
			}
		}
	}

	public override void Open ()
	{
		// 统计打关结束
		TalkingDataTest.Instance.OnCompleted();

		isOpen = true;

		Sound sound = SoundManager.instance.getSound("game_succ");
		
		if(sound != null)
		{
			sound.Play(SceneManager.Instance.MainCamera.transform).Play();
		}
		
		MusicManager.Instance.stopMusic();

		ProcessManager.Instance.GameWin();

		initView();

		MaskBg.gameObject.SetActive (false);

		mPanel.alpha = mAlpha = -4;
	}
	
	private void initView()
	{
		base.Open ();

		txtLevel.text = "" + GameControler.Instance.MapPoint.levelId;

		initStar();

		initSpoils ();
	}

	private void initStar()
	{
		MapPoint mapPoint = GameControler.Instance.MapPoint;
		int num = GameService.Instance.MapService.getPointMaxStar (mapPoint.levelId);

		for (int i = 0, size = startItems.Length; i < size; i++) 
		{
			// Slots beyond the level's maximum star count are hidden; the others show their "star"
			// child for each earned star. With a maximum of 3 and 2 earned, slots 0 and 1 are lit
			// and slot 2 is not.
			if (i < num) 
			{
				if(i < mapPoint.star)
				{
					startItems[i].transform.Find("star").gameObject.SetActive(true);
				}
				else 
				{
					startItems[i].transform.Find("star").gameObject.SetActive(false);
				}

			} 
			else 
			{
				startItems[i].gameObject.SetActive (false);
			}
		}

		gridStars.Reposition ();
	}

	private void initSpoils()
	{
		Dictionary<int,int> dict = GameControler.Instance.gameUI.HasItem;

		// On the first win, an extra entry with the per-level energy cost as its amount is added
		// directly to gameUI.HasItem.
		if(GameControler.Instance.MapPoint.winTimes == 0)
		{
			dict.Add(10000, ConfigData.COST_ENERGY_PER_LEVEL);
		}
		
		List<int> keys = dict.Keys.ToList ();
		int hasNum = keys.Count;

		for (int i = 0, size = spoilItems.Length; i < size; i++) 
		{
			if(i < hasNum)
			{
				spoilItems[i].init(ItemData.get(keys[i]), dict[keys[i]]);
			}
			else 
			{
				spoilItems[i].gameObject.SetActive (false);
			}
		}

		// Four rewards are laid out two per row; any other count uses three per row.
		if (hasNum == 4) 
		{
			gridSpoils.maxPerLine = 2;
		} 
		else 
		{
			gridSpoils.maxPerLine = 3;
		}

		gridSpoils.Reposition ();
	}

	public void onClose()
	{
		// Closing is ignored until alpha reaches 0.8, which is 2.4 s after Open.
		if (mAlpha < 0.8f) 
		{
			return;
		}
		
		GameService.Instance.MapService.endPlay(GameControler.Instance.getPlayLog(true));
		
		isOpen = false;
	}
}
