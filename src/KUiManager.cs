/*
 * Drives the in-game HUD: the score and coin labels, a combo badge, timed style-score state and
 * the end-of-level buttons. Scores arrive through the two SetScore overloads and AddStyleScore.
 * Combo changes arrive through KEnergyFocuser.ComboChangedEvent, which OnEnable subscribes and
 * OnDisable unsubscribes. Update runs the timers that SetScore and AddStyleScore start, fading the
 * score highlight and expiring the style entry, and it scales the jump button from the player's
 * lift input. Retry, Next and Map set KLaunch and KConfig flags before they load a scene.
 */
using System;
using UnityEngine;

public class KUiManager : NGUIController
{
	/// <summary>
	/// Awake sets this together with the inherited instance field, so it holds the most recently
	/// awakened HUD.
	/// </summary>
	public static KUiManager Instance;

	public UILabel coinLabel;
	public UILabel scoreLabel;
	public UILabel comboLabel;
	public UISprite comboBg;
    public UISprite comboText;
    public GameObject comboWidget;

    public Camera UICamera;

	public Color scoreTextNormalColor = Color.white;
	public Color scoreTextHighlightColor = Color.red;
	public float scoreTextHighlightDuration = 0.5f;

	public float descriptionTextDisplayDuration = 3.0f;

	public UILabel scoreTextLabel;
	public UILabel styleScoreTextLabel;
	public UILabel descriptionTextLabel;

	public Vector3 styleScoreStartPos;
	public Vector3 styleScoreMoveAmount;

	public GameObject jumpButton;

    public float comboAnimTime = 0.3f;
    public float comboAnimFactor = 1.2f;
    public float comboTextRotate = 10f;
    public float comboLabelRotate = 20f;
    public float comboInitScale = 0.7f;
    public int comboLv1 = 5;
    public int comboLv2 = 10;
    public string comboLv1Bg = "comboBg";
    public string comboLv2Bg = "comboBg1";
    public float comboScaleFactor = 0.1f;
    public float comboScaleLimit = 1.7f;


	/// <summary>
	/// When true, AddStyleScore ignores new entries, and Update clears any style entry that is
	/// still being timed.
	/// </summary>
	public static bool suppressStyleText
	{
		get;
		set;
	}

	public string scoreText
	{
		get
		{
			return scoreTextLabel ? scoreTextLabel.text : string.Empty;
		}
		set
		{
			if (scoreTextLabel)
			{
				scoreTextLabel.text = value;
			}
		}
	}

	public string styleScoreText
	{
		get
		{
            return string.Empty;
		}
		set
		{
		}
	}

	public string descriptionText
	{
		get
		{
			return descriptionTextLabel.text;
		}
		set
		{
		}
	}

	/// <summary>
	/// Writes the floored score to scoreTextLabel. With highlight set, it restarts the timer that
	/// Update uses to fade the label from the highlight color back to normal. For negative scores
	/// the floor differs from the int cast in the one-argument overload: -2.5 shows -3 here but -2
	/// there.
	/// </summary>
	public void SetScore(float score, bool highlight)
	{
		int s = Mathf.FloorToInt(score);
		scoreText = s.ToString();
		if (highlight)
		{
			m_scoreTextHighlightTimer = scoreTextHighlightDuration;
		}
	}

	private int m_lastCombo = 0;
	/// <summary>
	/// An entry is accepted unless style text is suppressed, or unless its score is lower than the
	/// last accepted one while the description matches the shown one. For example, after 50 is
	/// accepted, a 30 with the same description is dropped. An accepted entry restarts the display
	/// timer and stores the score and combo that Update multiplies when the timer runs out.
	/// </summary>
	public void AddStyleScore(float score, int combo, string description)
	{
		if (suppressStyleText)
		{
			return;
		}

		if (score < m_lastAddedScore && description != descriptionText)
		{
			return;
		}

        descriptionText = description;
        styleScoreText = string.Format("+{0:N0}", score);

		m_styleTextTimer = descriptionTextDisplayDuration;

        m_lastAddedScore = score;
        m_lastCombo = combo;
        m_currentScore = score;
	}

	/// <summary>
	/// Also stops the display timer, so Update will not format a combo total for an entry that was
	/// pending.
	/// </summary>
	public void ClearStyle()
	{
		m_lastAddedScore = 0f;
		m_lastCombo = 0;
		m_styleTextTimer = 0f;
        descriptionText = string.Empty;
        styleScoreText = string.Empty;
	}

	/// <summary>
	/// Forgets the last score and combo but leaves the timer running. The next AddStyleScore is
	/// therefore accepted whatever its score, and an entry that is still expiring shows no combo
	/// total.
	/// </summary>
	public void BreakCombo()
	{
		m_lastAddedScore = 0f;
		m_lastCombo = 0;
	}

	/// <summary>
	/// Clears the score text and the style state but not the style timer; because the combo is
	/// zeroed, the timer's expiry only resets fields.
	/// </summary>
	public void Hide()
	{
		m_lastCombo = 0;
		m_lastAddedScore = 0f;
		scoreText = string.Empty;
		styleScoreText = string.Empty;
		descriptionText = string.Empty;
	}

	public void SetCoin(float coin)
	{
        if (coinLabel != null)
        {
			coinLabel.text = string.Format("{0}", (int)coin);
		}
	}

	/// <summary>
	/// Writes to scoreLabel, not scoreTextLabel, and applies no highlight; the int cast truncates
	/// toward zero.
	/// </summary>
	public void SetScore(float score)
	{
        if(scoreLabel != null)
        {
		    scoreLabel.text = string.Format("{0}", (int)score);
        }
	}

	/// <summary>
	/// The sender must be a GameObject, the start widget, which is hidden before the game starts;
	/// any other sender is ignored.
	/// </summary>
	public void OnStartBtn(UnityEngine.Object sender)
	{
		GameObject startWidget = sender as GameObject;
		if(startWidget)
		{
			startWidget.SetActive(false);
			KGameManager.Instance.StartGame();
		}
	}

	public void OnWinBtn()
	{
		KLaunch.LoadLevel(MapUIController.currMap);
	}

    /// <summary>
    /// Rebuilds the combo badge on each combo change: the label shows the count, and the badge
    /// scale grows with the count up to comboScaleLimit.
    /// </summary>
    public void OnEnergyComboChanged(KEnergyFocuser sender, int changedValue)
    {
        if (comboLabel != null)
        {
            comboLabel.text = string.Format("{0}", sender.combo);
        }

		// With the defaults (initial scale 0.7, factor 0.1, limit 1.7), combo 5 gives 0.7 × 1.5 =
		// 1.05. Combo 15 gives 1.75, which is clamped to 1.7, so combo 14 (1.68) is the last
		// uncapped value.
		float comboCurvePointNum = comboInitScale * (sender.combo * comboScaleFactor + 1f);

		if(comboCurvePointNum > comboScaleLimit)
			comboCurvePointNum = comboScaleLimit;

		comboWidget.transform.localScale = new Vector3(comboCurvePointNum, comboCurvePointNum, 1.0f);
		
        // Rotations are reset so that each punch starts from an unrotated pose, even if an earlier
        // punch was cut short.
        comboText.gameObject.transform.localRotation = Quaternion.identity;
		comboLabel.gameObject.transform.localRotation = Quaternion.identity;

        // Everything is hidden and the background is reset to the level-one sprite first. A combo
        // of zero therefore leaves the badge hidden, and a falling combo drops the level-two look.
        comboBg.gameObject.SetActive(false);
        comboLabel.gameObject.SetActive(false);
        comboText.gameObject.SetActive(false);

        comboBg.spriteName = comboLv1Bg;

        if(sender.combo > 0)
        {
            comboLabel.gameObject.SetActive(true);
            comboBg.gameObject.SetActive(true);
            // With the defaults, combos 1 to 4 show only the count and background, 5 to 9 add the
            // combo text, and 10 or more also switch to the level-two background.
            if (sender.combo < comboLv2 && sender.combo >= comboLv1)
            {
                comboText.gameObject.SetActive(true);
            }
            else if (sender.combo >= comboLv2)
            {
                comboText.gameObject.SetActive(true);
                comboBg.spriteName = comboLv2Bg;
            }
            iTween.PunchScale(comboWidget.gameObject, iTween.Hash("x", comboAnimFactor, "y", comboAnimFactor, "time", comboAnimTime));
            iTween.PunchRotation(comboText.gameObject, iTween.Hash("z", comboTextRotate, "time", comboAnimTime * 1.5f));
            iTween.PunchRotation(comboLabel.gameObject, iTween.Hash("z", comboLabelRotate, "time", comboAnimTime * 1.5f));
        }
    }
		
	/// <summary>
	/// Runs the base setup first, then points both the inherited instance and the static Instance
	/// at this object.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		instance = this;
		Instance = this;
	}

	// Blocks (or frees) input under in-game popups with the shield, as NGUIWidget does under the
	// first window.
	public void Shield(bool flag)
	{
		if (flag)
		{
			ShieldWidget.instance.Open();
		}
		else
		{
			ShieldWidget.instance.Close();
		}
	}

	public void Start()
	{
		Hide();
		// Seeds a pending entry of 40 at combo 2. Unless a later entry replaces it, the timer
		// expiry computes 40 × 2 = 80 for the style text.
		AddStyleScore(40.0f, 2, string.Empty);
		// This matches the one-argument overload, so it zeroes scoreLabel without a highlight.
		SetScore(0f);
        TDGAMission.OnBegin(KLevelManager.Instance.loadLevelName);
    }

	/// <summary>
	/// Clearing before subscribing means a re-enabled HUD starts with no pending style entry.
	/// OnDisable removes the handler so the static event stops calling a disabled or destroyed HUD.
	/// </summary>
	void OnEnable()
	{
		ClearStyle();
		KEnergyFocuser.ComboChangedEvent += OnEnergyComboChanged;
	}

	public void OnDisable()
	{
		KEnergyFocuser.ComboChangedEvent -= OnEnergyComboChanged;
	}

    /// <summary>
    /// Needs a remaining life; otherwise it opens the health purchase widget instead of reloading.
    /// </summary>
    public void Retry()
    {
        if(KLife.Life > 0)
        {
            KLaunch.bTapNextToReturnMapUI = true;
            KLaunch.prepareLevelName = KLevelManager.Instance.loadLevel.levelName;
            // Sets the time scale back to 1 so the map scene does not inherit a changed time
            // scale.
            Time.timeScale = 1f;
			// The select-character flag is set only when the retry comes from the fail screen.
			if(FailWidget.instance.widget.activeSelf)
			{
        		KConfig.selectCharactor = true;
			}
            KLaunch.LoadLevel(MapUIController.currMap);
        }
        else
        {
            BuyHealthWidget.instance.Open();
        }
    }

    public void Next()
    {
        // Every version except android360 starts the next level directly; android360 goes back to
        // the map scene instead.
        if(KConfig.Instance.version != KConfig.versionEnum.android360)
        {
            KLevelManager.Instance.StartLevel(KLevelManager.Instance.nextLevel.levelName);
        }
        else
        {
            KLaunch.LoadLevel(MapUIController.currMap);
        }
    }
    
    /// <summary>
    /// Marks a plain return to the map, flags character selection after a failure and records the
    /// finished level after a success. It then ends the game before loading the map scene.
    /// </summary>
    public void Map()
    {
        KLaunch.bTapNextToReturnMapUI = false;
		if(FailWidget.instance.widget.activeSelf)
		{
        	KConfig.selectCharactor = true;
		}
		if(SuccessWidget.instance.widget.activeSelf)
		{
			KLaunch.level = KLevelManager.Instance.loadLevel;
		}
        KGameManager.Instance.FinishGame(false);		
        KLaunch.LoadLevel(MapUIController.currMap);
    }



	private float m_scoreTextHighlightTimer;

	private float m_styleTextTimer;

	private float m_currentScore;
	private float m_lastAddedScore;
	private string m_lastDescriptionText;
	private Color m_styleTextStartColor;
	private Color m_styleTextEndColor;
    private bool prepareFlag = false;
	void Update()
	{
        if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0)){
            // prepareFlag makes the first touch or click call Prepare only once for this object's
            // lifetime. The flag is set even when no OpeningManager1D instance exists, and nothing
            // here resets it.
            if(prepareFlag == false)
            {
                prepareFlag = true;
                if (OpeningManager1D.instance)
			        OpeningManager1D.instance.Prepare();
            }
		}


		// The timer counts down to zero while t falls from 1 to 0, fading the color from highlight
		// to normal. With a 0.5 s duration, 0.25 s after a highlight t is 0.5 and the color is
		// halfway.
		if (m_scoreTextHighlightTimer > 0)
		{
			m_scoreTextHighlightTimer = Mathf.Max(0f, m_scoreTextHighlightTimer - Time.deltaTime);
			float t = m_scoreTextHighlightTimer / scoreTextHighlightDuration;
			scoreTextLabel.color = Color.Lerp(scoreTextNormalColor, scoreTextHighlightColor, t);
		}

		if (m_styleTextTimer > 0)
		{
			// While suppression is on, ClearStyle cuts a running style timer short; otherwise the
			// entry ends when the timer runs out.
			if(suppressStyleText) {
				ClearStyle();
			} else {
				m_styleTextTimer -= Time.deltaTime;
				if (m_styleTextTimer <= 0)
				{
					descriptionText = string.Empty;
	                // A combo total is formatted only for entries with a positive combo. N0 rounds
	                // and adds group separators, so 1250 × 3 shows "+3,750" under a culture that
	                // uses commas.
	                if(m_lastCombo > 0) {
	                    styleScoreText = string.Format("+{0:N0}", m_currentScore*m_lastCombo);
					}
					// Resetting the last score and combo lets the next AddStyleScore be accepted
					// at any score.
					m_lastAddedScore = 0f;
					m_lastCombo = 0;
				}
			}
		}
        // The jump button is enlarged only while liftInput is exactly 1. It returns to normal
        // scale for any other value or when no player exists.
        if(KPlayerMajor.Instance != null && KPlayerMajor.Instance.liftInput == 1f)
        {
            jumpButton.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
        else
        {
            jumpButton.transform.localScale = Vector3.one;
        }
	}
}
