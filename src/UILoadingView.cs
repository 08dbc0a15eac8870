/*
 * Lazily builds a loading indicator under MainGuidance's transform. Show sets isShow and showView
 * acts only after Start, turning on the guidance background, repeating the sprite bounce and
 * scheduling a timeout that closes the view and shows a tip. Close cancels both invokes and hides
 * the background.
 */
using UnityEngine;
using Holoville.HOTween;

public class UILoadingView : MonoBehaviour {
	public static UILoadingView instance;
	private const float offTime = 0.2f;
	
	public UISprite[] m_sprites;
	private bool isStart;
	private bool isShow;
	private bool isOpen;
	public float m_netTimeOut=10f;
	
	public static UILoadingView Instance{
		get{
			if(instance == null){
				instance = getUILoading();
			}
			return instance;
		}
	}

	private static UILoadingView getUILoading(){
		Object obj = Resources.Load ("UIControl/Control-Loading");
		
		GameObject go = Object.Instantiate (obj) as GameObject;
		go.name = "UILoadingView";
		go.transform.parent = MainGuidance.Instance.M_transform;
		go.transform.localScale = new Vector3 (1, 1, 1);
		UILoadingView uiLoading = go.GetComponent<UILoadingView> ();
		
		return uiLoading;
	}

	public bool IsOpen{
		get{
			return isOpen;
		}
	}

	void Start () {
		isStart = true;
		showView();
	}
	
	private void playTween (){
		int len = m_sprites.Length;
		
		for(int i=0;i<len;i++){
			
			UISprite obj = m_sprites[i];
			Vector3 newPos ,vector = obj.transform.localPosition;
			
			// Each sprite rises 40 units in 0.2 s, starting i*0.2 s in, so with four sprites the
			// last starts at 0.6 s. PlayTweenBack then returns it to its saved position in 0.1 s.
			newPos = new Vector3(vector.x , vector.y+40f );
			HOTween.To(obj.transform,offTime,new TweenParms().Prop("localPosition",newPos).Ease(EaseType.EaseOutQuad)
				.OnComplete(PlayTweenBack,obj,vector).Delay(i*offTime));
		}
    }
	void PlayTweenBack(TweenEvent e){
		
		UISprite sprite = e.parms[0] as UISprite;
		Vector3 vec = (Vector3)e.parms[1];
		
		HOTween.To(sprite.transform,0.1f,new TweenParms().Prop("localPosition",vec).Ease(EaseType.EaseOutQuad));
	}

	public void Show(){
		isShow = true;
		showView();
	}
	
	public void Close(){
		this.gameObject.SetActive(false);
		isShow = false;
		if(IsInvoking("playTween")){
			CancelInvoke("playTween");
		}
		if(IsInvoking("netConnectTimeOut")){
			CancelInvoke("netConnectTimeOut");
		}
		MainGuidance.Instance.guidanceBg.gameObject.SetActive(false);
		isOpen = false;
	}
	
	private void showView()
	{
		if(!isStart || !isShow){
			return;
		}
		MainGuidance.Instance.guidanceBg.gameObject.SetActive(true);
		this.gameObject.SetActive (true);
		// This keeps a repeat Show from starting a second bounce loop; the loop reruns every 2
		// seconds.
		if(!IsInvoking("playTween")){
			InvokeRepeating("playTween",0.5f,2.0f);
		}
		Invoke("netConnectTimeOut",m_netTimeOut);
		isOpen = true;
	}
	
	private void netConnectTimeOut(){
		Close();
		App.showTipPanel("网络连接超时..");
	}
	
}
