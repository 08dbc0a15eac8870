/*
 * Pause panel opened during play. Open does nothing while a bout is running or while the success
 * or failure panel is showing. It shows the energy cost of a level and disables restart, with a
 * message, when the player has less energy than that cost. Giving up opens the failure panel with
 * a reason.
 */
using Data;
using UnityEngine;

public class PausePanel : BFUIPanel
{
	public UILabel txtThew;	//体力
	
	public UILabel m_lblMessage;
	
	public UIButton m_btnRestart;

  	public PausePanel()
	{
	}
	
	public override void Open()
	{
		if(ProcessManager.Instance.BoutState)
		{
			return;
		}
		if(GameControler.Instance.succPanel.IsOpen)
		{
			return ;
		}
		if(GameControler.Instance.failPanel.IsOpen)
		{
			return ;
		}
		base.Open();
		int cost = ConfigData.COST_ENERGY_PER_LEVEL;
		txtThew.text = cost+"点";
		if(Account.player.energy < cost)
		{
			//体力不足
			m_btnRestart.isEnabled = false;
			m_lblMessage.gameObject.SetActive(true);
		}else
		{
			m_btnRestart.isEnabled = true;
			m_lblMessage.gameObject.SetActive(false);
		}
	}
	
	public void onGiveup()
	{
		Close();
		GameControler.Instance.failPanel.OpenView("玩家放弃");
	}
	
	public void onRestart()
	{
		// The panel hides only when StartPlay reports that the restart went ahead. Otherwise it
		// stays open.
		if(GameControler.Instance.StartPlay())
		{
			gameObject.SetActive(false);
		}
	}
	
	public void onReturn()
	{
		Close();
	}
}
