/*
 * Shows the score label and the pop-up style text for tricks. SetScore floors the score into the
 * label. AddStyle puts style text on one of four pivot copies built in Start, rotating pivots so a
 * new pop-up can tween while the previous one is still moving. suppressStyleText always reads
 * true, so AddStylePrivate returns at once and Update clears any style timer, leaving the score
 * label as the path that takes effect. Static entry points do nothing until Awake has registered
 * an instance.
 */
using UnityEngine;


public class GUIScore : MonoBehaviour
{
	int _lastCombo = 0;
	float _currentPoints = 0f;
	float _lastAddPoints = 0f;
	
	float _styleTextTimer = 0f;
	float _scoreTextHighlightTimer = 0f;
	
	Color _styleTextStartColor;
	Color _styleTextFinishColor;
	
	public GameObject styleGO;
	public UILabel _scoreTextObj;
	public UILabel _styleTextObj;
	public UILabel _styleScoreTextObj;
	
	public static bool suppressStyleText{
		get{return true;}
		set{}
	}
	public string scoreText
	{
		get { return _scoreTextObj.text; }
		set { _scoreTextObj.text = value; }
	}

	public string styleText
	{
		get { return _styleTextObj.text; }
		set { _styleTextObj.text = value; }
	}

	public string styleScoreText
	{
		get { return _styleScoreTextObj.text; }
		set { _styleScoreTextObj.text = value; }
	}

	public Color scoreTextColor
	{
		get { return _scoreTextObj.color; }
		set { _scoreTextObj.color = value; }
	}

	public Color styleTextColor
	{
		get { return _styleTextObj.color; }
		set { _styleTextObj.color = value; }
	}

	public Color styleScoreTextColor
	{
		get { return _styleScoreTextObj.color; }
		set { _styleScoreTextObj.color = value; }
	}

	public GameObject scoreTextObj
	{
		get { return _scoreTextObj.gameObject; }
		set
		{
			_scoreTextObj = value.GetComponent<UILabel>();
		}
	}

	public GameObject styleTextObj
	{
		get { return _styleTextObj.gameObject; }
		set
		{
			_styleTextObj = value.GetComponent<UILabel>();
		}
	}

	public GameObject styleScoreTextObj
	{
		get { return _styleScoreTextObj.gameObject; }
		set
		{
			_styleScoreTextObj = value.GetComponent<UILabel>();
		}
	}

	private int _pivotIndex;
	private GameObject[] _pivotObjs;
	
	public GameObject stylePivotObj{
		get{
			return _pivotObjs[_pivotIndex];
		}
		set{
			// The assigned value is ignored. Each set advances the index around the pivots, for
			// example from 3 back to 0, and rebinds the style labels to the new pivot's children.
			_pivotIndex = _pivotIndex < _pivotObjs.Length-1? _pivotIndex+1 : 0;
			Transform trans = _pivotObjs[_pivotIndex].transform;
			styleTextObj = trans.FindChild("styleText").gameObject;
			styleScoreTextObj = trans.FindChild("styleScoreText").gameObject;
		}
	}
	
	Vector3 _styleScoreStartPosition;
	
	public Vector3 styleScoreStartPosition
	{
		get { return _styleScoreStartPosition; }
		set { _styleScoreStartPosition = value; }
	}

	public Vector3 styleScoreMoveAmount;

	public int maxComboLevels = 10;
	public float styleTextDisplayDuration = 2f;
	public float scoreTextHighlightDuration = 0.8f;

	public Color scoreTextNormalColor;
	public Color scoreTextHighlightColor;

	void AddStylePrivate(float points, int combo, string description)
	{
		if (suppressStyleText)
			return;

		// A lower value is rejected unless it carries the same description as the text shown. With
		// "+200" up, a 100 with a new description is dropped, but a 100 with the same description
		// replaces it.
		if (points < _lastAddPoints && description != styleText)
		{
			return;
		}

		_lastAddPoints = points;
		_lastCombo = combo;
		_currentPoints = points;

		_styleTextTimer = styleTextDisplayDuration;
		
		styleText = description;
		styleScoreText = string.Format("+{0:N0}", points);

		PlayShowStyleAnimation();
	}
	
	public void BreakCombo()
	{
		_lastAddPoints = 0f;
		_lastCombo = 0;
	}

	public void ClearStyle()
	{
		_lastAddPoints = 0f;
		_lastCombo = 0;
		_styleTextTimer = 0f;

		styleText = string.Empty;
		styleScoreText = string.Empty;
	}

	public void Hide()
	{
		_lastAddPoints = 0f;
		_lastCombo = 0;

		scoreText = string.Empty;
		styleText = string.Empty;
		styleScoreText = string.Empty;
	}
	
	public float fadeTime;
	
	public float Y;
	public float YTime;
	
	public float X;
	public float XTime;
	public float XDelay;
	
	public void PlayShowStyleAnimation()
	{
		// The start position comes from the player's world position mapped onto the UI when a
		// player exists. Otherwise the pivot tweens from where it last was.
		iTween.Stop(stylePivotObj);
		if(KPlayerMajor.Instance != null){
			stylePivotObj.transform.localPosition = NGUIController.instance.CalObjPos(KPlayerMajor.Instance.transform.position,UIAnchor.Side.Center);
		}
		
		// Each label's alpha is snapped to 0 and then faded to 1 over fadeTime.
		TweenAlpha.Begin(styleTextObj,0,0);
		TweenAlpha.Begin(styleTextObj,fadeTime,1);
		TweenAlpha.Begin(styleScoreTextObj,0,0);
		TweenAlpha.Begin(styleScoreTextObj,fadeTime,1);
		
		iTween.MoveTo(stylePivotObj,iTween.Hash("y",Y,"time",YTime,"easetype",iTween.EaseType.easeOutBack));
		// The x move waits XDelay, so it can begin after the y move has started.
		iTween.MoveTo(stylePivotObj,iTween.Hash("x",X,"time",XTime,"easetype",iTween.EaseType.easeInBack,"delay",XDelay));
		
		// Setting null only rotates to the next pivot, so the next pop-up uses fresh labels.
		stylePivotObj = null;
	}
	
	public void PlayHideStyleAnimation()
	{
	}
	
	public void OnStyleAnimaitonStop(GameObject pivotObj)
	{
	}

	void SetScorePrivate(float score, bool highlight)
	{
		// The fraction is dropped, so 12.7 shows as "12".
		_scoreTextObj.text = string.Format("{0}", Mathf.FloorToInt(score));
		_scoreTextHighlightTimer = highlight? scoreTextHighlightDuration : 0f;
	}

	static GUIScore Instance;
	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		ClearStyle();
	}
	
	void Start()
	{
		
		_styleScoreStartPosition = _styleScoreTextObj.transform.localPosition;
		
		_styleTextFinishColor = _styleTextStartColor = styleTextColor;
		// The finish colour is the label's starting colour with alpha 0.
		_styleTextFinishColor.a = 0;
		
		_pivotObjs = new GameObject[4];
		// Pivot 0 is styleGO itself, and the other three are copies under the same parent.
		if(styleGO){
			_pivotIndex = 0;
			_pivotObjs[0] = styleGO;
			_pivotObjs[1] = TransformUtils.Instantiate(styleGO,styleGO.transform.parent);
			_pivotObjs[2] = TransformUtils.Instantiate(styleGO,styleGO.transform.parent);
			_pivotObjs[3] = TransformUtils.Instantiate(styleGO,styleGO.transform.parent);
		}
	}

	void Update()
	{
		if (_scoreTextHighlightTimer > 0f)
		{
			_scoreTextHighlightTimer = Mathf.Max(0f, _scoreTextHighlightTimer - Time.deltaTime);
			float alpha = _scoreTextHighlightTimer / scoreTextHighlightDuration;
		}

		if (_styleTextTimer > 0f)
		{
			if (suppressStyleText)
			{
				ClearStyle();
			}
			else
			{
				_styleTextTimer -= Time.deltaTime;
				
				if (_styleTextTimer <= 0.0f)
				{
					styleText = string.Empty;
					// When a combo was running, the leftover text shows points times combo, so 50
					// with a combo of 3 gives "+150".
					if(_lastCombo > 0){
						styleScoreText = string.Format("+{0:N0}", _currentPoints * _lastCombo);
					}
					_lastAddPoints = 0f;
					_lastCombo = 0;
					PlayHideStyleAnimation();
				}
			}
		}

	}

	public static void AddStyle(float points, int combo, string description)
	{
		if (Instance)
			Instance.AddStylePrivate(points, combo, description);
	}
	
	public static void SetScore(float score, bool highlight)
	{
		if (Instance)
			Instance.SetScorePrivate(score, highlight);
	}
}
