/*
 * Main-menu "more" panel. More toggles the panel open with a scale-in pop or closed with a
 * scale-out; the panel's final active state is applied when opening, or in the OnHide tween
 * callback when closing. In Awake the toggles take their values from KSoundManager and KConfig,
 * and their handlers write back on change. Play and Info load other scenes, and RewardShow
 * displays a reward count with a light effect.
 */
using UnityEngine;

public class MoreUIController : MonoBehaviour 
{
	public static MoreUIController instance;
	
	public GameObject moreWidget;
	public GameObject cameraFX;
	bool moreFlag;
	Vector3 _standardScale;
	
	public GameObject rewardWidget;
	public GameObject light;	
	public Vector3 lightOffset;	//for light
	public UILabel countLabel;
	
	//settings
	public UIToggle soundToggle;
	public UIToggle musicToggle;
	public UIToggle lowEffectToggle;
	
	// Use this for initialization
	void Start () 
	{
		_standardScale = moreWidget.transform.localScale;
	}
	
	public void More()
	{
		moreFlag = !moreFlag;
		
		if(moreFlag)
		{
			// Opening activates the panel at once and hides cameraFX while the panel is shown.
			moreWidget.SetActive(moreFlag);
			if(cameraFX)
				cameraFX.SetActive(!moreFlag);
			
			moreWidget.transform.localScale = _standardScale;
			iTween.ScaleFrom(moreWidget, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easetype",iTween.EaseType.easeOutBack));
		}
		else
		{
			moreWidget.transform.localScale = _standardScale;
			// Closing leaves the panel active until the shrink ends; OnHide then deactivates it.
			iTween.ScaleTo(moreWidget, iTween.Hash("x", 0f, "y", 0f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack,
			"oncomplete", "OnHide",
			"oncompletetarget", this.gameObject));
		}
	}
	
	//show daily login show
	public void RewardShow(int count)
	{
		rewardWidget.SetActive(true);
		countLabel.text = count.ToString();
		// Each call instantiates another light under rewardWidget, so repeated calls add more
		// copies.
		GameObject obj = Instantiate(light) as GameObject;
		obj.transform.parent = rewardWidget.transform;
		obj.transform.localPosition = lightOffset;
	}
	
	//add OnHide() method
	public void OnHide()
	{
		// Reads moreFlag at callback time, so if More is pressed again before the shrink ends, the
		// panel stays shown.
		moreWidget.SetActive(moreFlag);
		if(cameraFX)
			cameraFX.SetActive(!moreFlag);
	}
	
	//play btn click event
	public void Play()
	{
		Application.LoadLevel("LevelMap 1");
	}
	
	//sound
	public void Sound()
	{
		KSoundManager.AudioEnable = soundToggle.value;
	}
	
	//Music
	public void Music()
	{
		KSoundManager.MusicEnable = musicToggle.value;
	}
	
	//feedback
	public void Message()
	{
		KPlatform.Instance.ShowFeedback();
	}
	
	//about
	public void Info()
	{
		// Stores the current scene name so the about scene knows which scene it was opened from.
		AboutUIController.incomeScene = Application.loadedLevelName;
		Application.LoadLevel("aboutScene");
	}
	
	//low effect
	public void LowEffect()
	{
		KConfig.Instance.lowSwitch = lowEffectToggle.value;
	}

	//reward
	public void Reward()
	{
	}
	
	//init all settings
	private void InitSettings()
	{
		musicToggle.value = KSoundManager.MusicEnable;
		soundToggle.value = KSoundManager.AudioEnable;
		lowEffectToggle.value = KConfig.Instance.lowSwitch;
	}
	
	private void Awake()
	{
		// Runs in Awake, before Start, so the toggles show the stored values.
		InitSettings();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
