/*
 * Settings panel that fades in on open and fades out before it closes. It shows the player's
 * avatar, nickname and music and sound state, opens an avatar picker, and sends changes to the
 * settings service. A head-change event updates the avatar and hides the picker.
 */
using UnityEngine;

public class UISettingPanel : UIBase {

	public UISprite headSprite;
	public UILabel nicknameLabel;
	public UIInput m_nicknameInput;
	public GameObject musicCloseSprite;
	public GameObject audioCloseSprite;
	public GameObject heads;
	
	TweenAlpha ta;
	EventDelegate ed;

	void Start () {
		
	}
	
	void Update () {
	}

	protected override void onInit ()
	{
		ed = new EventDelegate(closeSelf);
		ta = gameObject.GetComponent<TweenAlpha>();

		UISettingHead[] uis = heads.GetComponentsInChildren<UISettingHead>(true);
		for(int i=0;i<uis.Length;i++ ) {
			// Avatars are numbered 1, 2 and so on in child order.
			uis[i].setHeadId(i+1);
		}
	}
	
	protected override void onOpen (object param)
	{
		heads.SetActive(false);
		musicCloseSprite.SetActive(!Data.Account.player.isOpenMusic);
		audioCloseSprite.SetActive(!Data.Account.player.isOpenAudio);
		headSprite.spriteName = Data.Account.player.head+string.Empty;
		if(!string.IsNullOrEmpty(Data.Account.player.nickname)) {
			nicknameLabel.text = Data.Account.player.nickname;
		}
		ta.PlayForward();

		// Subscribed on each open and removed in onClose, so the handler is attached once per
		// visit.
		GameService.Instance.headChangeEvent += onHeadChanged;
	}
	
	protected override void onClose ()
	{
		GameService.Instance.headChangeEvent -= onHeadChanged;
		// Removing the close hook keeps the next fade-in from closing the panel when it finishes.
		ta.RemoveOnFinished(ed);
	}

	/// <summary>
	/// Closes the button click.
	/// </summary>
	public void closeBtnClick() {
		// closeSelf runs only once the reverse fade completes.
		ta.AddOnFinished(ed);
		ta.PlayReverse();
	}

	/// <summary>
	/// Raises the system button back click event.
	/// </summary>
	public override void onSystemBtnBackClick ()
	{
		closeBtnClick();
	}
	/// <summary>
	/// Fires the change head.
	/// </summary>
	public void onChangeHead () {
		heads.SetActive(true);
	}

	/// <summary>
	/// Raises the head changed event.
	/// </summary>
	/// <param name="head">Head.</param>
	void onHeadChanged (int head) {
		headSprite.spriteName = Data.Account.player.head + string.Empty;
		heads.SetActive(false);
	}

	/// <summary>
	/// Fires the change nickname.
	/// </summary>
	public void onChangeNickname () {
		Debug.Log(nicknameLabel.text);
		// A true result from the filter rejects the name: the input is cleared and nothing is
		// sent.
		if(StringFilter.Instance.Filter(nicknameLabel.text)) {
			m_nicknameInput.value = string.Empty;
			UIHintView.Instance.Show("包含非法字符！");
			return;
		}
		GameService.Instance.SettingService.changeNickname(nicknameLabel.text);
	}

	/// <summary>
	/// Fires the change music.
	/// </summary>
	public void onChangeMusic () {
		// An active close marker means music is off, so its state is the new on value; the marker
		// then flips.
		GameService.Instance.SettingService.changeMusic(musicCloseSprite.activeSelf);
		musicCloseSprite.SetActive(!musicCloseSprite.activeSelf);
	}

	/// <summary>
	/// Fires the change audio.
	/// </summary>
	public void onChangeAudio () {
		GameService.Instance.SettingService.changeAudio(audioCloseSprite.activeSelf);
		audioCloseSprite.SetActive(!audioCloseSprite.activeSelf);
	}
}
