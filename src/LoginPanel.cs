/*
 * Shows and hides the login screen's start button, progress bar and about panel when other code or
 * UI events ask. Awake hides the button and the bar, so both stay hidden until a caller shows
 * them.
 */
using UnityEngine;

public class LoginPanel : MonoBehaviour {
	void Awake(){
		hideStartGameBtn();
		hideProgressBar();
	}
	
	void Start () {
		
	}
	 
	public GameObject startGameBtn;
	public UIProgressBar progressBar;
	
	public GameObject aboutPanel;
	public GameObject aboutBtn;
	public GameObject moreBtn;

	void Update () {
	
	}
	
	public void showProgressBar(){
		progressBar.gameObject.SetActive(true);
	}
	
	public void hideProgressBar(){
		progressBar.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Only sets the bar's value. showProgressBar must be called before the change can be seen.
	/// </summary>
	public void setProgress(float v){
		progressBar.value = v;
	}
	
	public void hideStartGameBtn(){
		startGameBtn.SetActive(false);
	}
	
	public void showStartGameBtn(){
		startGameBtn.SetActive(true);
	}
	
	public void onAboutBtnClick(){
		aboutPanel.SetActive(true);
	}
	
	public void onMoreBtnClick(){
		PlatformManager.Instance.doMoreGame();
	}
	
	public void onAboutClick(){
		aboutPanel.SetActive(false);
	}
}
