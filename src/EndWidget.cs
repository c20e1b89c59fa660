/*
 * Plays the level-end panel. Show mutes audio, slides and scales the panel's parts in with
 * staggered iTween delays, and resets the progress bar and stars. After scoreChangeTime real
 * seconds, Update counts the displayed score toward KGameManager.Instance.gameScore, drives the
 * progress bar with the same ratio and pops a star in as each quarter threshold is passed. The
 * button handlers give press feedback with a punch tween that ends in ButtonReset.
 */
using UnityEngine;

public class EndWidget : MonoBehaviour {
	
	public static EndWidget instance;
	
	public GameObject widget;
	public GameObject main;
	public GameObject target;
	public GameObject monkeyKingSprite;
	public UILabel scoreLabel;
	public UISlider progressBar;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public UILabel targetLabel;
	public GameObject	replayBackground;
	public GameObject	mapBackground;
	public GameObject	nextBackground;
	
	public float timeLong;
	public float timeShort;
	public float timeMoment;
	
	public float delay;
	public float delayInteval;
	public float delayIntevalShort;
	
	public float mainOrigin;
	public Vector3 targetOrigin;
	public float monkeyKingOrigin;
	public Vector3 buttonOriginScale;
	
	public float punchFactor;
	
	public float scoreChangeTime;
	public float scoreChangeFactor;
	/// <summary>
	/// Score units added per frame, set in Show as gameScore times scoreChangeFactor; for example,
	/// 1000 × 0.01 moves 10 per frame, so the count takes about 100 frames.
	/// </summary>
	float scoreChangeSpeed;
	
	/// <summary>
	/// Real-time stamp taken in Show; Update waits scoreChangeTime seconds after it, unaffected by
	/// Time.timeScale.
	/// </summary>
	float scoreChangeTS;
			
	float score;
	
	public void Show()
	{
		// Calls made while the panel is already active do nothing, so the animations and counters
		// are not restarted.
		if(widget.activeSelf==false)
		{
		
			AudioListener.volume = 0;
			AudioListener.pause = true;
			
			scoreChangeTS = Time.realtimeSinceStartup;
			
			widget.SetActive(true);
			
			iTween.MoveFrom(main,iTween.Hash("y",mainOrigin,"time",timeLong,"easetype",iTween.EaseType.spring));
			
			iTween.MoveFrom(monkeyKingSprite,iTween.Hash("y",monkeyKingOrigin,"time",timeShort+delay,"delay",delay,"easetype",iTween.EaseType.easeOutBounce));
			
			iTween.MoveFrom(target,iTween.Hash("x",targetOrigin.x,"y",targetOrigin.y,"z",targetOrigin.z,"time",timeMoment+delay+delayInteval,"delay",delay+delayInteval,"easetype",iTween.EaseType.linear));
			

				
			// Buttons pop in one after another: with delay 0.5, delayInteval 0.2 and
			// delayIntevalShort 0.1, replay starts at 0.9 s, map at 1.0 s and next at 1.1 s.
			iTween.ScaleFrom(replayBackground,iTween.Hash("x",buttonOriginScale.x,"y",buttonOriginScale.y,"time",delay,"delay",delay+delayInteval*2,"easetype",iTween.EaseType.easeOutBounce));

			
			iTween.ScaleFrom(mapBackground,iTween.Hash("x",buttonOriginScale.x,"y",buttonOriginScale.y,"time",delay+delayInteval,"delay",delay+delayInteval*2+delayIntevalShort,"easetype",iTween.EaseType.easeOutBounce));

			iTween.ScaleFrom(nextBackground,iTween.Hash("x",buttonOriginScale.x,"y",buttonOriginScale.y,"time",delay+delayInteval+delayIntevalShort,"delay",delay+delayInteval*2+delayIntevalShort*2,"easetype",iTween.EaseType.easeOutBounce));
			
			progressBar.sliderValue = 0;

            //评分           
            scoreChangeSpeed = KGameManager.Instance.gameScore * scoreChangeFactor;
			
			star1.SetActive(false);
			star2.SetActive(false);
			star3.SetActive(false);
		}
	}
	
	public void ClickReplay()
	{
		iTween.PunchScale(replayBackground,iTween.Hash("y",replayBackground.transform.localScale.y*punchFactor,"time",timeShort,"oncomplete","ButtonReset","oncompletetarget",gameObject));

		// The scene loads straight away, without waiting for the punch tween to finish.
		Application.LoadLevel("buildScene 1115");
    }
	
	public void ClickMap()
	{
		iTween.PunchScale(mapBackground,iTween.Hash("y",mapBackground.transform.localScale.y*punchFactor,"time",timeShort,"oncomplete","ButtonReset","oncompletetarget",gameObject));

	}
	
	public void ClickNext()
	{
		iTween.PunchScale(nextBackground,iTween.Hash("y",nextBackground.transform.localScale.y*punchFactor,"time",timeShort,"oncomplete","ButtonReset","oncompletetarget",gameObject));

			
		
	}
	
	public void ButtonReset()
	{
		
		// All three buttons go back to this fixed scale, whatever their scale in the scene.
		Vector3 origin = new Vector3(158,130,1);
		
		
		replayBackground.transform.localScale = origin;
		nextBackground.transform.localScale = origin;
		mapBackground.transform.localScale = origin;

	}
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
		if(Time.realtimeSinceStartup - scoreChangeTS > scoreChangeTime)
		{
			// Counting stops once the bar reaches 0.99 of the target.
			if(progressBar.sliderValue < 0.99f)
			{
				score = Mathf.MoveTowards(score,KGameManager.Instance.gameScore,scoreChangeSpeed);
				scoreLabel.text = ((int)score).ToString();
				
				float progress = score/KGameManager.Instance.gameScore;
				progressBar.sliderValue = progress;
								
				// Only the highest band reached is checked each frame: progress 0.6 tests only
				// star2, and star1 lights only on a frame whose progress lies between 0.25 and
				// 0.5.
				if(progress > 0.75f)
				{
					if(star3.activeSelf==false)
					{
						star3.SetActive(true);
						
						Vector3 origin = star3.transform.localScale;
						
						iTween.PunchScale(star3,new Vector3(origin.x*punchFactor,origin.y*punchFactor,0),timeShort);
					}
				}
				else if(progress > 0.5f)
				{
					if(star2.activeSelf==false)
					{
						star2.SetActive(true);
						
						Vector3 origin = star2.transform.localScale;
						
						iTween.PunchScale(star2,new Vector3(origin.x*punchFactor,origin.y*punchFactor,0),timeShort);
					}
				}
				else if(progress > 0.25f)
				{
					if(star1.activeSelf==false)
					{
						star1.SetActive(true);
						
						Vector3 origin = star1.transform.localScale;
						
						iTween.PunchScale(star1,new Vector3(origin.x*punchFactor,origin.y*punchFactor,0),timeShort);
					}					
				}
			}
		}
		
	}
}
