/*
 * A settings window that slides down from above on Open and slides back up on Close. Each time it
 * opens, its toggles are filled from KSoundManager and KConfig, and each handler writes a single
 * toggle back when it is called. Entries are shown or hidden by build version. Start records the
 * resting position that both tweens are measured from, and the close tween calls OnClose to
 * deactivate the window and restore that position.
 */
using UnityEngine;

public class MoreWidget : NGUIWidget {
	public static MoreWidget instance;
	public GameObject cameraFX;
	public float animateTime;
	/// <summary>
	/// Captured once in Start; both tweens use offsets from it and OnClose puts the widget back on
	/// it.
	/// </summary>
	private Vector3 _originalPostion;
	
	public UIToggle soundToggle;
	public UIToggle musicToggle;

	public UIButton messageButton;
	public Vector3	messageAndroidP;
	public Vector3  messageIOSP;

	public UIButton infoButton;
	public Vector3  infoAndroidP;
	public Vector3  infoIOSP;

	public UIToggle lowEffectToggle;
	public Vector3  lowEffectAndroidP;
	public Vector3  lowEffectIOSP;

	public UIToggle pushToggle;
	public Vector3  pushAndroidP;
	public Vector3  pushIOSP;

	public UIButton appraiseButton;
	public Vector3 appraiseAndroidP;
	public Vector3 appraiseIOSP;

	public UIButton moreGameButton;

	/// <summary>
	/// 打开更多界面
	/// </summary>
	public override void Open () {
		if(KConfig.Instance.version == KConfig.versionEnum.androidYidong){
			pushToggle.gameObject.SetActive(false);//关闭推送
		}
		else{
			pushToggle.gameObject.SetActive(true);
		}
		base.Open ();
		// Runs on every open, so the toggles reflect the current settings rather than those from
		// the previous open.
		InitSettings();
		widget.SetActive(true);
		if(cameraFX != null){
			cameraFX.SetActive(false);
		}		
		// MoveFrom jumps the widget 1000 units above its current spot and eases it back down; this
		// lands correctly only because OnClose reset the position.
		iTween.MoveFrom(widget, iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y + 1000, "time", animateTime, "islocal", true, "easetype",iTween.EaseType.easeOutBack));
	}
	/// <summary>
	/// 关闭更多界面
	/// </summary>
	public override void Close () {
		base.Close ();
		// The widget stays active until this tween ends, and only then does OnClose, called on
		// this gameObject, hide it.
		iTween.MoveTo(widget, iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y + 800, "time", animateTime,  "islocal", true, "easetype",iTween.EaseType.easeInBack, "oncomplete", "OnClose", "oncompletetarget", this.gameObject));
	}

	/// <summary>
	/// 动画结束事件
	/// </summary>
	public void OnClose(){		
		widget.SetActive(false);
		// Without this reset, the next Open would slide from the closed spot 800 units up.
		widget.transform.localPosition = _originalPostion;
		if(cameraFX != null){
			cameraFX.SetActive(true);
		}
	}
	
	/// <summary>
	/// 打开或关闭声音
	/// </summary>
	public void Sound () {
		// Nothing changes in KSoundManager until this handler is called, so the toggle alone does
		// not apply the setting.
		KSoundManager.AudioEnable = soundToggle.value;
	}
	
	/// <summary>
	/// 打开或关闭音乐
	/// </summary>
	public void Music () {
		KSoundManager.MusicEnable = musicToggle.value;
	}

	/// <summary>
	/// 打开或关闭 反馈
	/// </summary>
	public void Message(){
		KPlatform.Instance.ShowFeedback();
	}

	/// <summary>
	/// 打开或关闭“说明”界面
	/// </summary>
	public void Info(){
		KLaunch.LoadLevel("aboutScene");
	}

	/// <summary>
	/// 打开或关闭特效开关
	/// </summary>
	public void LowEffect(){
		KConfig.Instance.lowSwitch = lowEffectToggle.value;
	}

	/// <summary>
	/// 打开或关闭推送开关
	/// </summary>
	public void Push() {
		KConfig.Instance.pushSwitch = pushToggle.value;
	}

	/// <summary>
	/// 去AppStore给个好评
	/// </summary>
	public void Appraise() {
		// Only the ios version calls Review; under ios91 Start shows the button, but this call is
		// skipped.
		if(KConfig.Instance.version == KConfig.versionEnum.ios) {
			KPlatform.Instance.Review();
		}
	}

	/// <summary>
	/// 获取更多游戏
	/// </summary>
	public void MoreGame() {
		KPlatform.Instance.MoreGames();
	}

	/// <summary>
	/// 初始化设置
	/// </summary>
	private void InitSettings() {
		this.musicToggle.value = KSoundManager.MusicEnable;		
		this.soundToggle.value = KSoundManager.AudioEnable;
		this.lowEffectToggle.value = KConfig.Instance.lowSwitch;
		this.pushToggle.value = KConfig.Instance.pushSwitch;
		
		// For androidYidong the push toggle keeps the hidden state that Open gave it.
		if(KConfig.Instance.version != KConfig.versionEnum.androidYidong){
			pushToggle.gameObject.SetActive(true);	//非移动渠道暂时开启推送
		}


		
		// Every version puts these four controls at their *IOSP positions.
		messageButton.transform.localPosition = messageIOSP;
		infoButton.transform.localPosition = infoIOSP;
		lowEffectToggle.transform.localPosition = lowEffectIOSP;
		pushToggle.transform.localPosition = pushIOSP;
		
		// This runs after the push toggle was activated above, so the wp8 hide must stay last to
		// take effect.
		if(KConfig.Instance.version == KConfig.versionEnum.wp8){
			messageButton.gameObject.SetActive(false);
			pushToggle.gameObject.SetActive(false);
		}	
	}

	void Awake() {
		// Static access point; it holds the most recently awoken instance.
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// Versions other than ios and ios91 hide both the appraise and the more-games buttons, and
		// nothing here shows them again.
		if(KConfig.Instance.version == KConfig.versionEnum.ios || KConfig.Instance.version == KConfig.versionEnum.ios91 )  {
			appraiseButton.gameObject.SetActive(true);
		}else {
			appraiseButton.gameObject.SetActive(false);
			moreGameButton.gameObject.SetActive(false);
		}

		InitSettings ();
		// Read before any Open tween has moved the widget, so this is its resting layout position.
		_originalPostion = widget.transform.localPosition;

	}
}
