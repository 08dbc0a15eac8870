/*
 * Out-of-steps panel. Open shows the level, the earned stars, the remaining goal counts and the
 * price of charge 5 for five extra steps. gonoGame starts the payment, and onChargeResult adds
 * five steps and closes the panel when it succeeds. endGame gives up and opens the failure panel.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;

public class StepDonePanel : BFUIPanel
{
	public UIGrid gridGoals;
	public UIGrid gridStars;
	
	public UILabelLang txtLevel;
	public UISprite[] startItems;
	public GoalItem2[] goalItems;

	public UILabel m_lblThew;	//体力
	
	public UILabel m_lblStep;	//所加的步数
	private Data.Charge m_charge;

	public StepDonePanel()
	{
	}

	// Use this for initialization
	void Start () {
	
	}
	
	public override void Open ()
	{
		base.Open();
		txtLevel.Text(GameControler.Instance.MapPoint.levelId);
		m_charge = Data.ChargeData.get(5);
		m_lblStep.text = "+5步";
		m_lblThew.text = m_charge.Price+"元";
		initStars();
		initGoals();
		
	}

	/*
	 * 初始化星星
	 * */
	private void initStars()
	{
		Data.MapPoint mp = GameControler.Instance.MapPoint;
		int starNum = GameService.Instance.MapService.getPointMaxStar(mp.levelId);
		// Example: 5 slots with a maximum of 3 stars and 2 earned shows slots 0 to 2, fills slots
		// 0 and 1, and hides slots 3 and 4.
		for(int i = 0,len = startItems.Length; i < len; i++)
		{
			if(i < starNum)
			{
				startItems[i].gameObject.SetActive(true);
				if(i < mp.star)
				{
					startItems[i].transform.Find("star").gameObject.SetActive(true);
				}else
				{
					startItems[i].transform.Find("star").gameObject.SetActive(false);
				}
			}else
			{
				startItems[i].gameObject.SetActive(false);
			}
		}
		gridStars.Reposition();
	}
	/*
	 * 初始化目标
	 * */
	private void initGoals()
	{
		List<Data.Goal> goals = GameControler.Instance.GameData.Goals;
		Dictionary<int, int> doneGoals = GameControler.Instance.gameUI.DoneGoal;
		GoalItem2 item;
		Data.Goal goal;
		for(int i = 0,len = goalItems.Length; i < len; i++)
		{
			item = goalItems[i];
			if(i < goals.Count)
			{
				goal = goals[i];
				item.init(goal);
				// The remaining count is the goal's target minus what has been done so far.
				// Example: target 10 with 4 done shows 6.
				int leftNum = goal.num;
				if(doneGoals.ContainsKey(goal.id))
				{
					leftNum -= doneGoals[goal.id];
				}
				item.UpdateGoal(leftNum,false);
			}else
			{
				item.gameObject.SetActive(false);
			}
		}
	}
	
	
	
	
	public void gonoGame()
	{
		// Removing before adding keeps exactly one subscription, however many times the button is
		// pressed.
		GameService.Instance.chargeResultEvent -= onChargeResult;
		GameService.Instance.chargeResultEvent += onChargeResult;
		GameService.Instance.ChargeService.doPay(m_charge.id);
	}
	
	private void onChargeResult(int ret,int id)
	{
		// Results for other charge ids are ignored, and the handler stays subscribed for the one
		// it is waiting for.
		if(id != 5)
		{
			return ;
		}
		if(ret == Constants.CHARGE_OK)	//成功
		{
			GameControler.Instance.gameUI.AddStep(5);
			Close();
		}
		// The handler detaches after any result for this charge, successful or not, so a retry
		// goes back through gonoGame.
		GameService.Instance.chargeResultEvent -= onChargeResult;
	}
	
	
	public void endGame()
	{
		Close();
		GameControler.Instance.failPanel.OpenView("步数用完");
	}
}
