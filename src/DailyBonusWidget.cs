/*
 * Runs a seven-day sign-in reward panel: it decides at startup whether a reward is due, lays out
 * one chip per day, and grants the selected day's reward when claimed. Start compares today with
 * the saved last-claim date. A gap of exactly one day resumes the saved claim count, while a
 * longer gap or no saved date restarts at day one; either case flags the panel to show. Update
 * then opens it once per run after 0.6 s. GetBonus grants the reward, advances and saves the
 * count, and stores today's date for the next Start. With isInActivityPage set, the date check is
 * skipped and the panel is built straight from the saved day index.
 */
using System;
using UnityEngine;

public class DailyBonusWidget : NGUIWidget
{
	public static	DailyBonusWidget 			instance;

	/// <summary>
	/// One day's reward as set in the Inspector: pos is used when Init gets flag true and pos1
	/// otherwise, number is the amount and bonus is the kind.
	/// </summary>
	[Serializable]
	public class DailyBonusItem
	{
		public Vector3 pos;
		public Vector3 pos1;
		public int number;
		public bonusEnum bonus;
	}

	public DailyBonusItem[]					itemArr;							// 七天对应的奖励类型、数量返回，
	public DailyBonusItem[]					newYearitemArr;						// 新年活动
	public Transform						anchorC;							// 对应的UI位置
	public GameObject						itemPrefab;							// 每个chip的prefab
	public Color							selectedDateColor;
	public Color							unselectedDateColor;
	public Color							selectedNumColor;
	public Color							unselectedNumColor;
	public Color							selectedNumEffectColor;
	public Color							unselectedNumEffectColor;

	public enum bonusEnum
	{
		coin,
		gem,
		oTTEgg1,							
		life,
		flybag
	}

	private int								selectIndex;						// 当前选择的是哪天
	/// <summary>
	/// Grows across cycles; the shown day is always getIndex % 7.
	/// </summary>
	private int								getIndex;							// 已经领取的是第几下了

	private DailyBonusItem[]				_items = new DailyBonusItem[7];

	private float			_lastTime;			// 上次显示时间点
	private bool			_bShow;				// 本次游戏过程中是否已经show过，show过一次即不再show
	/// <summary>
	/// Set by Start when a reward is due; Update consumes it and clears it.
	/// </summary>
	public bool             _needToShowFlag;

	public bool				isInActivityPage;

	public override void Open()
	{
		// Rebuilds the chips at full scale in the pos layout before the panel animates in.
		Init(anchorC, 1f, true);
		
		base.Open();
		widget.SetActive(true);

		widget.transform.localScale = Vector3.one;
		iTween.ScaleFrom(widget, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
	}
	
	public override void Close()
	{
		widget.transform.localScale = Vector3.one;
		// Shrinks to 0.01 rather than zero. OnClose, called by name at the end, runs the base
		// close and deactivates the widget.
		iTween.ScaleTo(widget, iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.4f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnClose", "oncompletetarget", this.gameObject));
	}

	private void OnClose()
	{
		base.Close();
		widget.SetActive(false);
	}

	/// <summary>
	/// Destroys every child of parent and creates one chip per entry of the chosen array, so
	/// calling it again replaces the layout instead of adding to it. Chip i gets the day label i+1,
	/// its count and icon, and the selected look when i equals selectIndex. Every chip is scaled by
	/// scale.
	/// </summary>
	public void Init(Transform parent, float scale, bool flag)
	{
		// The activity page always uses the normal rewards; elsewhere, the new-year array wins
		// while its config flag is on.
		if (isInActivityPage) {
			_items = itemArr;
		} else if (KConfig.Instance.isShowNewYear3) {
			_items = newYearitemArr;
		} else {
			_items = itemArr;
		}

		// 初始化所有的banner
		foreach (Transform child in parent)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
		
		for (int i = 0; i < _items.Length; i++)
		{
			Transform tf = TransformUtils.Instantiate(itemPrefab, parent).transform;

			if (flag)
				tf.localPosition = _items[i].pos;
			else
				tf.localPosition = _items[i].pos1;

			UISprite tsBG = tf.GetComponent<UISprite>();

			UILabel tsDate = tf.Find("DateLabel").GetComponent<UILabel>();
			tsDate.text = "第" + (i + 1) + "天";

			UILabel tsCount = tf.Find("CountLabel").GetComponent<UILabel>();
			tsCount.text = _items[i].number.ToString();

			UISprite tsIcon = tf.Find("Icon").GetComponent<UISprite>();
			string iconStr = string.Empty;
			switch (_items[i].bonus)
			{
			case bonusEnum.coin:
				iconStr = "coinForDaily";
				break;
			case bonusEnum.gem:
				iconStr = "gem";
				break;
			case bonusEnum.oTTEgg1:
				// Item rewards show their count with an x prefix, so 2 becomes x2.
				iconStr = "oTTEggs1";
				tsCount.text = "x" + tsCount.text;
				break;
			case bonusEnum.life:
				iconStr = "lifePack1";
				tsCount.text = "x" + tsCount.text;
				break;
			case bonusEnum.flybag:
				{
					// Fly-bag chips always read x1 whatever number holds; the icon is set only
					// when the product exists.
					KItemProduct product = KItemManager.Instance.GetProduct("flybag6");
					if (product != null)
						iconStr = product.iconName;
					tsCount.text = "x1";
				}
				break;
			}
            NGUIUtils.SetIcon(ref tsIcon, iconStr, true);

			if (i == selectIndex)
			{
				// 选中项
				tsBG.spriteName = "signInBg1";
				tsDate.color = selectedDateColor;
				tsCount.color = selectedNumColor;
				tsCount.effectColor = selectedNumEffectColor;
			}
			else
			{
				// 未选中项
				tsBG.spriteName = "signInBg2";
				tsDate.color = unselectedDateColor;
				tsCount.color = unselectedNumColor;
				tsCount.effectColor = unselectedNumEffectColor;
			}

			tf.localScale = Vector3.one * scale;
		}
	}

	public void GetBonus()
	{
		// Claiming clears these per-day config flags and the endless score before any reward is
		// granted.
		KConfig.Instance.hasEndlessRew1 = false;
		KConfig.Instance.hasEndlessRew2 = false;
		KConfig.Instance.hasEndlessRew3 = false;
		KConfig.Instance.hasClickVoteButton = false;
		KConfig.Instance.hasShowClothNotice = false;
		KConfig.Instance.hasShowSecKill = false;
		KConfig.Instance.endlessScore = 0;
		KConfig.Instance.hasGetFreeKey = false;
		KConfig.Instance.hasWatchCoin = false;
		KConfig.Instance.hasWatchGem = false;
		KConfig.Instance.hasWatchLife = false;
		KConfig.Instance.hasGetDayShareReward = false;

		// Close only starts the shrink animation; the reward below is granted right away.
		Close ();

		switch (_items[selectIndex].bonus)
		{
		case bonusEnum.coin:
			KGameState.Coin += _items[selectIndex].number;
			TDGAVirtualCurrency.OnReward(_items[selectIndex].number, "DailyBonus_coin");

			InfoWidget.instance.Open("领取成功！");
            if (KPlatform.Instance)
                KPlatform.Instance.coinGet("dailyBonus", 1, _items[selectIndex].number);
			break;
		case bonusEnum.gem:
			KGameState.Stone += _items[selectIndex].number;
			TDGAVirtualCurrency.OnReward(_items[selectIndex].number, "DailyBonus_stone");
			InfoWidget.instance.Open("领取成功！");
			break;
		case bonusEnum.oTTEgg1:
			{
				// Buys the first ultra egg entry and opens the egg-opening panel on it; number is
				// not used for this kind.
				KItemManager.Instance.GetUltraEggs()[0].Buy();
				OTTEggsOpenWidget.instance.Open(KItemManager.Instance.GetUltraEggs()[0]);
			}
			break;
		case bonusEnum.life:
			KLife.Life += _items[selectIndex].number;
            TDGAVirtualCurrency.OnReward(_items[selectIndex].number, "DailyBonus_coin");
			InfoWidget.instance.Open("领取成功！");
			break;
		case bonusEnum.flybag:
			{
				// If the product is already owned, 3000 coins are given instead. If the product is
				// missing, nothing is granted, but the claim still counts below.
				KItemProduct product = KItemManager.Instance.GetProduct("flybag6");
				if (product != null)
				{
					if (product.purchased)
					{
						KGameState.Coin += 3000;
						InfoWidget.instance.Open("领取3000金币");
					}
					else
					{
						KItemManager.Instance.FreeBuyKey(product);
						InfoWidget.instance.Open("领取成功！");
					}
				}
			}
			break;
		}

		// The count rises even when nothing was granted. The next Start reads it back modulo 7, so
		// after 7 claims day one is selected again.
		getIndex ++;
		KGameState.SetInt("getIndex", getIndex);
		// Stores today's date at midnight in the current culture's short format; Start parses it
		// back with DateTime.Parse in the same culture.
		DateTime tomo = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		System.Globalization.CultureInfo cf = System.Globalization.CultureInfo.CurrentCulture;
		KGameState.SetString("getTime", tomo.ToShortDateString());
		
		KGameState.Save ();
	}

	void Start()
	{
		instance = this;

		_lastTime = Time.time;
		_bShow = false;
		_needToShowFlag = false;

		if (!isInActivityPage)
		{
			DateTime getTime = DateTime.MinValue;
			string getTimeStr = KGameState.GetString("getTime");

			DateTime temp = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

			if (!string.IsNullOrEmpty(getTimeStr))
			{
				try
				{
					getTime = DateTime.Parse(getTimeStr);
				}
				catch (Exception)
				{
					getTime = temp;
				}
			}

			// Whole days since the last claim: a claim yesterday gives 1, and a claim today gives
			// 0, so no panel. A date that fails to parse counts as today.
			int deltaDate = (temp - getTime).Days;
			if (deltaDate > 1) 
			{
				// 相隔超过1天
				getIndex = 0;
				selectIndex = getIndex % 7;
				KGameState.SetInt("dailyIndex_cbb", selectIndex);

				// 根据日期设定，可以显示
				_needToShowFlag = true;
			}
			else if (deltaDate == 1)
			{
				// deltaDate = 1，差1天，说明明天的“当天”已经到了，
				getIndex = KGameState.GetInt("getIndex");
				selectIndex = getIndex % 7;
				KGameState.SetInt("dailyIndex_cbb", selectIndex);
                
				// 根据日期设定，可以显示
				_needToShowFlag = true;
			}
		}
		
		if (isInActivityPage)
		{
			// 打开活动页面，无论当天是否出现过，都需要显示
			selectIndex = KGameState.GetInt("dailyIndex_cbb");
			// Uses the day index saved by an earlier Start and builds the chips at 0.9 scale in
			// their pos1 positions.
			Init(anchorC, 0.9f, false);
		}
	}

	void Update()
	{
		// Waits 0.6 s after Start, then opens at most once per run, since _bShow is never reset.
		if (Time.time - _lastTime > 0.6f && !_bShow)
		{
			if (_needToShowFlag && !isInActivityPage)
			{
				_bShow = true;
				_needToShowFlag = false;
				Open();
			}
		}
	}
}
