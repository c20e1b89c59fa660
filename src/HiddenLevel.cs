/*
 * Popup offering entry into the hidden level. Show fills in either the collect goals or the
 * required score, based on the current mode's flags, then pops the widget in from zero scale.
 * Go2HiddenLevel opens the shop for the key, and after a successful purchase the shop calls
 * OnGo2HiddenLevel, which resumes play and sets hasEnter. Hide shrinks the widget, and its tween
 * callback OnHide stops the game and opens the settle screen.
 */
using UnityEngine;

public class HiddenLevel : MonoBehaviour 
{
	public static HiddenLevel instance;
	
	public GameObject widget;
	public GameObject clock;
	public GameObject flag;

	public GameObject collectWidget;
	public GameObject scoreWidget;

	
	public UILabel	scoreLabel1;
	public GameObject[] collect;
	public UILabel[] requiredNumLabel;
	public UILabel[] numLabel;
	public UISprite[] itemIconArr;
	
	public bool hasEnter;
	public AudioClip	ac;
	
	Vector3 _standardScale;
	
	// Use this for initialization
	void Awake () 
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Records the designed scale so that later tweens can restore it after one has shrunk it
		// to zero.
		_standardScale = widget.transform.localScale;
	}
	
	public void Show()
	{
		widget.SetActive(true);
		
		if(KGameMode.Instance != null)
		{
			KGameMode.SubModeType mode = KGameMode.Instance.subModeType;
			// The mode is a bit-flag set, and Collect is tested first, so it wins when both
			// Collect and Score are set.
			if((mode & KGameMode.SubModeType.Collect) != 0)
			{
				clock.SetActive(true);
				flag.SetActive(false);
				
				collectWidget.SetActive(true);
				scoreWidget.SetActive(false);

				//populate the items
				KGameMode.ItemInfo[] itemInList = KGameMode.Instance.itemInfos;
				// Slots beyond the number of item infos are hidden.
				for(int i = 0; i < collect.Length; i++)
				{
					if(i < itemInList.Length)
					{
						collect[i].SetActive(true);
						numLabel[i].text = itemInList[i].currentCount.ToString();
						requiredNumLabel[i].text = itemInList[i].requiredCount.ToString();
						itemIconArr[i].spriteName = itemInList[i].category;
						itemIconArr[i].MakePixelPerfect();
					}
					else
					{
						collect[i].SetActive(false);
					}
				}
			}
			else if((mode & KGameMode.SubModeType.Score) != 0)
			{
				clock.SetActive(true);
				flag.SetActive(false);

				collectWidget.SetActive(false);
				scoreWidget.SetActive(true);
				scoreLabel1.text = KLevelManager.Instance.loadLevel.gameMode.requiredScore.ToString();
			}
		}
		
		// Restores the full scale first, because ScaleFrom animates from zero back to whatever
		// scale is current.
		widget.transform.localScale = _standardScale;
		iTween.ScaleFrom(widget, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easetype",iTween.EaseType.easeOutBack));
	}
	
	//check to buy key
	public void Go2HiddenLevel()
	{
		EconomyWidgetInGame.instance.BuyHiddenLevelKey();
	}
	
	public void OnGo2HiddenLevel()
	{
		KSoundManager.PlayInterlude(ac, true);
		widget.SetActive(false);
		// Restores player control, camera follow and input.
		KPlayerMajor.Instance.playerController.active = true;
		KGameCamera.Instance.enabled = true;
		hasEnter = true;
		KGameManager.Instance.inputEnable = true;
	}
	
	public void Hide()
	{
		widget.transform.localScale = _standardScale;
		// iTween calls OnHide by name on this object when the shrink ends, so renaming that method
		// breaks the callback.
		iTween.ScaleTo(widget, iTween.Hash("x", 0f, "y", 0f, "time", 0.2f, "easetype",iTween.EaseType.easeInBack, 
			"oncomplete", "OnHide",
			"oncompletetarget", this.gameObject));
	}
	
	public void OnHide()
	{
		widget.SetActive(false);
		//stop game
		KGameManager.Instance.StopGame();
		KSoundManager.StopMusic();
	   	SettleWidget.instance.Show();
	}
}
