/*
 * Describes one level prefab: its number, unlock rule, grade thresholds, and the items it needs or
 * unlocks. Load reads the best score from KGameState under the level name, where a parsable entry
 * means the level was completed before. Complete applies first-clear item unlocks, grants stone
 * when a new best first reaches the top grade, saves the best score and adds coins. StartL clears
 * the per-run coin and score before play.
 */
using UnityEngine;

public class KLevel : MonoBehaviour
{
    public enum Chapter { Chapter1, Chapter2, Chapter3, Chapter4, Chapter5, Chapter6, Chapter7, Chapter8 };
    public enum Section { C1Section1 }
    public enum Theme   { Day, Night }

    public string       levelName;
    public string       displayName;
    public string       description;

    public Chapter      chapter;
    public Section      section;
    public Theme        theme;

	public string requiredLevelName;

	public KItem        []requiredItems;

	public KItem        []unlockItems;
    public int []gradeInfo;
    bool _completed;
    bool _lastCompleted;
	int _currentCoin;
	int _currentSocre;
	int _highestScore;
	int _highestGrade;
	int _levelNumber;

	public int presentStone = 3;

	public KGameMode gameMode
	{
		get;
		set;
	}

	public KLevel requiredLevel
	{
		get
		{
			if (!string.IsNullOrEmpty(requiredLevelName))
			{
				return KLevelManager.Instance.GetLevelByName(requiredLevelName);
			}
			return null;
		}
	}

    public bool completed
	{
        get { return _completed; }
        // Keeps the previous value so callers can tell a level that has just become completed.
        private set {
            _lastCompleted = _completed;
            _completed = value;
        }
	}

    public bool lastCompleted
	{
        get { return _lastCompleted; }
	}

	public bool unLocked
	{
        // Unlocked if already completed, if it has no required level, or if that level is
        // completed.
        get { return _completed || (!requiredLevel || requiredLevel.completed); }
	}

	public int currentCoin
	{
		get { return _currentCoin; }
	}

	public int currentScore
	{
		get { return _currentSocre; }
	}

	public int highestScore
	{
		get { return _highestScore; }
		private set { _highestScore = value; _highestGrade = CalcGrade(_highestScore); }
	}


	public int currentGrade
	{
		get { return CalcGrade(_currentSocre); }
	}

	public int highestGrade
	{
		get { return _highestGrade; }
	}

	public int levelNumber
	{
		get { return _levelNumber; }
		set { _levelNumber = value; }
	}

    public KItem recommendItem
    {
        get {
            // Each unlocked item is taken with a chance that drops by 0.333 after every pick (1,
            // 0.667, 0.334, then about 0.001), and a later pick replaces an earlier one; null when
            // none is unlocked.
            float probability = 1.0f;
            KItem itemP = null;
            for (int i = 0; i < requiredItems.Length; i++)
            {
                if (requiredItems[i].unLocked)
                {
                    if (Random.value <= probability)
                    {
                        probability -= (0.333f);
                        itemP = requiredItems[i];                        
                    }
                }
            }
            return itemP;
        }
    }

	public KGameMode.ModeType modeType
	{
		get { return gameMode.modeType; }
	}

	public KGameMode.SubModeType subModeType
	{
		get { return gameMode.subModeType; }
	}

    public bool IsHighGrade(float gameScore)
    {
        // True only when the score beats every threshold.
        return (CalcGrade(gameScore) >= gradeInfo.Length);
    }

	/// <summary>
	/// Counts leading thresholds the score strictly exceeds, stopping at the first it does not;
	/// with thresholds 100, 200, 300, a score of 250 gives 2 and 200 gives 1.
	/// </summary>
	public int CalcGrade(float gameScore)
	{
		int grade = 0;
        for (int i = 0; i < gradeInfo.Length; i++)
		{
            if (gameScore > gradeInfo[i])
			{
				grade++;
			}
			else
			{
				break;
			}
		}
		return grade;
	}

	public void Complete(int coin, int score)
	{
        // First clear only: each unlock item is unlocked, gets two more uses unless its count is
        // -1, and is saved.
        if (!_completed)
        {
			foreach (KItemProduct item in unlockItems)
			{
				item.unLocked = true;
				if (item.currentCount != -1)
				{
					item.currentCount +=2;
				}
				item.Save();
			}

			if (KPlatform.Instance)
			{
				KPlatform.Instance.LevelFBEvent(levelName);
			}
        }
		completed = true;

		_currentCoin = coin;
		_currentSocre = score;

		if (SuccessWidget.instance)
		{
			SuccessWidget.instance.lastHighestGrade = _highestGrade;
		}

		// Stone is granted only when a new best reaches the top grade and the old best did not, so
		// at most once per level.
		if (_highestScore < _currentSocre)
		{
            bool isCurrHighGrade = IsHighGrade(_currentSocre);
            bool isHighestHighGrade = IsHighGrade(_highestScore);
            if (isCurrHighGrade && !isHighestHighGrade)
            {
				KGameState.Stone += presentStone;
				TDGAVirtualCurrency.OnReward(presentStone, "CompleteLevel_stone");
            }
			highestScore = _currentSocre;
			Save();
		}



		// Coins are added on every completion, whether or not the score is a new best.
		KGameState.Coin += coin ;

		if (KPlatform.Instance)
		{
			KPlatform.Instance.coinGet("levelComplete",1,coin);
		}
		KGameState.Save();
	}

	public void Load()
	{
        int score;
        if (int.TryParse(KGameState.GetString(levelName), out score))
		{
            _completed = true;
            _lastCompleted = true;
			highestScore = score;
		}

		// The number starts at character 6, e.g. "level 12" gives 12.
		levelNumber = System.Convert.ToInt32(levelName.Substring(6));

		gameMode = transform.FindChild("GameMode").GetComponent<KGameMode>();
		if (gameMode)
		{
			gameMode.Load();
		}
	}

	public void StartL()
	{
		_currentCoin = 0;
		_currentSocre = 0;
	}

    void Save()
    {
        // Nothing is stored until completed, so Load treats a missing key as not completed.
        if (_completed)
        {
            KGameState.SetString(levelName, _highestScore.ToString());
        }
    }

	void OnEnable()
	{
        Load();
	}
}
