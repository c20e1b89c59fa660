/*
 * Notice popup shown before a level starts. OpenNotice remembers the level name and scales the
 * panel in from zero. Close and CloseSelf both clear KConfig.selectCharactor and slide the panel
 * down, but only Close's completion callback then starts the remembered level. BuySkill instead
 * loads the equipment scene, unless the map controller is locked.
 */
using UnityEngine;

public class BuyNoticeWidget : NGUIWidget
{
	public static BuyNoticeWidget instance;
	private Vector3 _standardScale;
	private Vector3 _originalPostion;
	string selectedLevel;
	void Awake()
	{
		instance = this;
	}
	
	void Start () {
		// OpenNotice and Close depend on Start having run first, because until then these two
		// fields hold zero vectors.
		_standardScale = widget.transform.localScale;
		_originalPostion = widget.transform.localPosition;
	}
	
	public void OpenNotice(string level){
		selectedLevel = level;
		base.Open();
		widget.SetActive (true);	
		
		widget.transform.localScale = _standardScale;
		// OnOpened, named as the completion callback, is empty, so finishing the open tween has no
		// further effect.
		iTween.ScaleFrom(widget, iTween.Hash ("x", 0.0f , "y", 0.0f , "time", 0.5f , "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnOpened", "oncompletetarget", gameObject));
	}
	
	public void Close(){
		KConfig.selectCharactor = false;
		base.Close();
		widget.transform.localScale = _standardScale;
		
		iTween.MoveTo (widget,iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y-800f, "time", 0.4f,"islocal",true,"easetype", iTween.EaseType.easeInBack, "oncomplete", "OnClose", "oncompletetarget", gameObject));
	}
	
	public void CloseSelf(){
		KConfig.selectCharactor = false;
		base.Close();
		widget.transform.localScale = _standardScale;
		
		iTween.MoveTo (widget,iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y-800f, "time", 0.4f,"islocal",true,"easetype", iTween.EaseType.easeInBack, "oncomplete", "OnCloseSelf", "oncompletetarget", gameObject));
	}
	
	public void OnOpened(){
		
	}
	
	/// <summary>
	/// Hides the panel and restores its position without starting a level.
	/// </summary>
	public void OnCloseSelf(){
		widget.SetActive (false);
		widget.transform.localPosition = _originalPostion;
	}

	public void OnClose(){
		widget.SetActive (false);
		widget.transform.localPosition = _originalPostion;
		// Starting the level only after the slide-out has finished is the one difference from
		// OnCloseSelf.
		KLevelManager.Instance.StartLevel(selectedLevel);
	}
	
	public void BuySkill()
	{
		MapUIController map=NGUIController.instance as MapUIController;
		// Does nothing while the map controller's lockFlag is set.
		if(!map.lockFlag)
		{
			KLaunch.isBuyNotice = true;
			KLaunch.LoadLevel("EquipmentScene");
		}
	}
}
