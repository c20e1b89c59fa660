/*
 * Flies a banner in and out at level start or end. Open moves it in from villageAppearP with
 * looping interlude audio, and when the move ends OnVillageShow starts a hover that Update drives.
 * Close stops the hover and flies the banner to villageHideP with a looping gas effect; HideEnd
 * then hides it and restores the position recorded in Awake. Close then either closes the end
 * popup and opens the fail popup if the game has finished, or closes the start popup and starts
 * the game.
 */
using UnityEngine;
// pop up the level start banner
public class VillageWidget : NGUIWidget {
	public static VillageWidget instance;
	public GameObject village;
	public GameObject goButton;
	public Vector3 villageHideP;
	public float villageTime;
	public GameObject villageGas;
	public float gasTime;
	public Vector3 villageAppearP;
	public float villageAppearTime;
	
	public AudioClip plane;
	public AudioClip villageAudio;
	
	private Vector3 initPos;
	private bool _bFlyRandom = false;
	private float _flyX = 0f;
	private float _flyY = 0f;
	private int _dx = 1;
	
	public override void Close ()
	{
			base.Close ();
			_bFlyRandom = false;
			goButton.SetActive(false);
			villageGas.SetActive(true);
			iTween.MoveTo(village,iTween.Hash(
				"x",villageHideP.x,"y",villageHideP.y,
				"time",villageTime,
				"easetype",iTween.EaseType.easeInBack,
				"islocal",true,
				"oncomplete","HideEnd",
				"oncompletetarget",this.gameObject));
			iTween.ScaleFrom(villageGas.gameObject,iTween.Hash(
				"x",0.01f,"y",0.01f,
				"time",gasTime,
				"looptype",iTween.LoopType.loop));
			KSoundManager.PlayAudio(plane);
		
		KSoundManager.StopInterlude();
		if(KGameManager.Instance.gameFinished){
			VillageEndWidget.instance.Close();
			FailWidget.instance.Open();
		}
		else{
			VillageStartWidget.instance.Close();
			KGameManager.Instance.StartGame();
		}
	}

	public override void Open()
	{
		base.Open();
		_bFlyRandom = false;
		widget.SetActive(true);
		iTween.MoveFrom(village,iTween.Hash(
			"x",villageAppearP.x,"y",villageAppearP.y,
			"time",villageAppearTime,
			"easetype",iTween.EaseType.easeOutBack,
			"islocal",true,
			"oncomplete","OnVillageShow",
			"oncompletetarget",this.gameObject));
		KSoundManager.PlayInterlude(villageAudio,true);
	}

	public void OnVillageShow()
	{
		_bFlyRandom = true;
		_flyX = 0f;
		_flyY = 0f;
		_dx = 1;
	}

	public void HideEnd()
	{
		goButton.SetActive(true);
		villageGas.SetActive(false);
		widget.SetActive(false);
		village.transform.localPosition = initPos;
	}


	void Awake()
	{
		instance = this;
		initPos = village.transform.localPosition;
		_bFlyRandom = false;
	}

	void Update()
	{
		if(_bFlyRandom)
		{
			_flyY = Mathf.Sin(_flyX * 2 * Mathf.PI);
			// _flyX moves 0.005 per frame and reverses at 0 and 1, so each sweep takes 200 frames.
			_flyX += 0.005f * _dx;
			if(_flyX >= 1f)
			{
				_flyX = 1f;
				_dx = -1;
			}
			if(_flyX <= 0f)
			{
				_flyX = 0f;
				_dx = 1;
			}
			// The horizontal offset runs from 0 to 25. The vertical offset is 10 times the sine,
			// with its sign flipped by direction, so near _flyX 0.25 it is about +10 going out and
			// about -10 coming back.
			village.transform.localPosition = new Vector3(initPos.x + 25 * _flyX, 
			                                              initPos.y + 10 * _dx * _flyY, initPos.z);
		}
	}
}
