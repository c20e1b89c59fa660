/*
 * Drives the coin counter and the floating "+amount" label. Static SetCoin and CoinValue write the
 * value on the single registered instance and do nothing when none exists. Update copies that
 * value into the label only when it has changed. ShowAddedCoin animates the added label and arms a
 * timer that hides it. Update also spawns the doubler effect once the coin doubler is in use
 * during a started game.
 */
using UnityEngine;

public class GUICoin : MonoBehaviour
{
	int _coinValue = 0;
	/// <summary>
	/// Reset to -1 on enable so the next Update redraws the label even if the value is unchanged.
	/// </summary>
	int _lastCoinsAdded = -1;
	
	float _autoHideTimer = 0;
	float _addedCoinHideTimer = 0;
	
	UILabel _coinTextObj;
	UILabel _coinAddedTextObj;
	
	Vector3 _coinAddedStartPosition;
	
	public float autoHideDelay = 0;
	
	public float addedCoinHideDelay = 2.0f;
	public float addedCoinMoveDuration = 1.0f;
	
	public Vector3 addedCoinPlayerOffset = new Vector3(0f, 1f, 0f);
	public Vector3 addedCoinTextOffset = new Vector3(0.5f, 0.25f, 0f);
	
	public Transform doubleCoinFxAnchor;
	public GameObject doubleCoinFx;
	bool doubleCoinFlag;
	
	public string coinText
	{
		get { return _coinTextObj.text; }
		set { _coinTextObj.text = value; }
	}
	
	public string coinAddedText
	{
		get { return _coinAddedTextObj.text; }
		set { _coinAddedTextObj.text = value; }
	}
	
	public GameObject coinObj
	{
		get { return _coinTextObj.gameObject; }
		set
		{
			_coinTextObj = value.GetComponent<UILabel>();
		}
	}
	
	public GameObject coinAddedObj
	{
		get { return _coinAddedTextObj.gameObject; }
		set
		{
			_coinAddedTextObj = value.GetComponent<UILabel>();
		}
	}
	
	public void PlayAddedCoinAnimation()
	{
		GameObject obj = coinAddedObj;
		obj.SetActive(true);
		
		iTween.Stop(obj);
		obj.transform.localPosition = _coinAddedStartPosition;
		obj.transform.localScale = Vector3.one;
		
		Vector3 finalPos = _coinAddedStartPosition + addedCoinTextOffset;
		// The label grows from half size to full while moving by addedCoinTextOffset. Stopping
		// earlier tweens first lets a new gain restart cleanly from the start position.
		iTween.ScaleFrom(obj, Vector3.one * 0.5f, addedCoinMoveDuration);
		iTween.MoveTo(obj, iTween.Hash(
			"position", finalPos,
			"islocal", true,
			"time", addedCoinMoveDuration,
			"easetype", iTween.EaseType.easeInQuad
		));
	}
	
	public void ShowAddedCoin(int amount)
	{
		// N0 formats with group separators and no decimals, so 1500 becomes "+1,500" under an
		// English culture.
		coinAddedText = "+" + amount.ToString("N0");
		PlayAddedCoinAnimation();
		_addedCoinHideTimer = addedCoinHideDelay;
	}
	
	void DoubleCoin(){
		// The flag limits the effect to one spawn per instance, since Update checks it every
		// frame.
		doubleCoinFlag = true;
		TransformUtils.Instantiate(doubleCoinFx,doubleCoinFxAnchor);
	}
	
	void Awake(){
		Instance = this;
		coinObj = transform.FindChild("coinObj").gameObject;
		coinAddedObj = transform.FindChild("coinAddedObj").gameObject;
	}
	
	static GUICoin Instance;
	void Start()
	{
		_coinAddedStartPosition = coinAddedObj.transform.localPosition;
	}
	
	void OnEnable()
	{
		_lastCoinsAdded = -1;
		_autoHideTimer = autoHideDelay;
		
		if (coinAddedObj)
		{
			_addedCoinHideTimer = 0f;
			coinAddedObj.SetActive(false);
		}
	}
	
	void Update()
	{

		if (_coinValue != _lastCoinsAdded)
		{
			_lastCoinsAdded = _coinValue;
			coinText = _coinValue.ToString("N0");
		}
		
		if (_addedCoinHideTimer > 0.0f)
		{
			_addedCoinHideTimer -= Time.deltaTime;
			
			if (_addedCoinHideTimer <= 0.0f)
			{
				coinAddedObj.SetActive(false);
			}
		}
		if(KGameMode.Instance != null && KGameManager.Instance.gameStarted && KItemCoinDoubler.Used && !doubleCoinFlag){
			DoubleCoin();
		}
	}
	
	public static int CoinValue
	{
		set { if (Instance) Instance._coinValue = value; }
	}
	
	public static void SetCoin(int coin)
	{
		if (Instance)
			Instance._coinValue = coin;
	}
}
