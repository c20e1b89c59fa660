/*
 * Loads every level prefab from Resources, sorts them by the number in their name and renumbers
 * them 1 to n, then starts and completes levels. StartLevel takes an unlocked level, replaces the
 * game mode instance with a copy of the level's, spawns usable required items under it, spends a
 * life, saves state and switches to the loading scene. CompleteLevel adds bonus coins, records the
 * result on the level and uploads scores to the social manager.
 */
using UnityEngine;

public class KLevelManager : MonoBehaviour
{
	public static KLevelManager Instance;

	KGameMode _gameModeObj;
	KLevel _level;
	KLevel[] _levels;

	public KGameMode gameMode
	{
		get { return _gameModeObj; }
	}

	public KLevel loadLevel
	{
		get { return _level; }
	}

	public string loadLevelName
	{
		// Falls back to "level 1" when no level has been started.
		get { return ((_level) ? _level.levelName : "level 1"); }
	}

	public KLevel.Theme loadLevelTheme
	{
		get { return ((_level) ? _level.theme : KLevel.Theme.Day); }
	}

	public KLevel nextLevel
	{
		get
		{
			// Level numbers are 1-based after Start, so index levelNumber is the following level;
			// level 3 gives index 3, the fourth entry, and the last level gives null.
			int levelNumber = _level.levelNumber;
			if (levelNumber < _levels.Length)
			{
				return _levels[levelNumber];
			}
			return null;
		}
	}

	public KLevel[] levels
	{
		get
		{
			return _levels;
		}
	}

	public void CompleteLevel(int coin, int score)
	{
		if (_level)
		{
			if (KGameMode.Instance.product != null)
			{
				// Bonus coins come from the character skill and, with a product equipped, from the
				// skill value at index 4 of the info for the level above the product's current
				// one.
				_level.Complete(coin + (int)KFuncCharacterSkill.Instance.extraCoin +
                    (int)KGameMode.Instance.product.GetSkillInfoByLevel(KGameMode.Instance.product.currentItemLevel + 1)[4].skillValue, score);
			}
			else
			{
				_level.Complete (coin + (int)KFuncCharacterSkill.Instance.extraCoin, score);
			}
			if (KSocialManager.Instance)
			{
                // Board 2 gets the level number; board 1 gets the sum of highest grades over
                // completed levels, e.g. grades 3 and 2 plus an uncompleted level give 5.
                KSocialManager.Instance.UploadScore(2, _level.levelNumber);
				int allCleard = 0;
				for (int i = 0; i < _levels.Length; i++)
				{
					if(_levels[i].completed)
					{
						allCleard += _levels[i].highestGrade;
					}						
				}
				KSocialManager.Instance.UploadScore(1, allCleard);
			}
		}
	}

	public void CompleteLevel(string levelName, int coin, int score)
	{
		KLevel level = GetLevelByName(levelName);
		if (level)
		{
			// Unlike the other overload, no bonus coin is added here.
			level.Complete(coin, score);

			if (KSocialManager.Instance)
			{
				KSocialManager.Instance.UploadScore(2, level.levelNumber);

				int allCleard = 0;
				foreach (KLevel level1 in _levels)
				{
					if (level1.completed)
					{
						allCleard += level1.highestGrade;
					}
				}
				KSocialManager.Instance.UploadScore(1, allCleard);
			}
		}
	}

	public KLevel GetLevelByName(string levelName)
	{
		// Returns the first level with that name, or null if none matches.
		return System.Array.Find<KLevel>(_levels, delegate(KLevel l) {
			return l.levelName == levelName;
		});
	}

	public void StartLevel()
	{
		StartLevel(_level.levelName);
	}
	
	public void StartLevel(string levelName)
	{
		KLevel level = GetLevelByName(levelName);

		// A missing or locked level is ignored without any message.
		if ((level) && (level.unLocked))
		{
			_level = level;

			if (_gameModeObj)
			{
				// The previous level's game mode instance is destroyed before the new one is
				// created.
				Destroy(_gameModeObj.gameObject);
				_gameModeObj = null;
			}
			if (_level.gameMode)
			{
				_gameModeObj = TransformUtils.Instantiate(_level.gameMode, transform);
				_gameModeObj.gradesInfo = _level.gradeInfo;
			}

            foreach (KItemProduct item in _level.requiredItems)
			{
				// Only unlocked items not flagged unUsed are loaded, and they are spawned only
				// when UseItem succeeds; the Fly item also sets isUseFly.
				if (item && item.unLocked && !item.unUsed)
				{
                    item.Load();

					if (item.UseItem())
					{
						TransformUtils.Instantiate(item, _gameModeObj.transform);
						if (item == (KItemProduct)KItemManager.Instance.GetItemGroup("cProps").items[(int)ItemID.Fly])
						{
							KConfig.Instance.isUseFly = true;
						}
					}
				}
			}
			if (KAssetManager.Instance)
			{
				string chapterNum = _level.chapter.ToString();
				// The chapter enum name gives the folder, e.g. "Prefabs/Chapter3".
				KAssetManager.Instance.chapterPath = string.Format("Prefabs/{0}", chapterNum);              
			}
			_level.StartL();
            KLife.Instance.loseLife();
			int num = KGameState.GetInt("rollClothCategory");
			if (KConfig.Instance.onTryonCloth && KConfig.Instance.isOnRollCloth && num == 0)
			{
				print ("tryONnnnnnnnnnnnnnn----------1");
				KConfig.Instance.onRollClothTimes ++;
			}
			KGameState.Save();
			KLaunch.LoadLevel("loadScene");
		}
	}

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		// Each level is loaded before sorting because Load parses the number the sort compares.
		_levels = Resources.LoadAll<KLevel>("Prefabs/Level");

		for (int i = 0; i < _levels.Length; i++)
		{
			_levels[i].Load();
		}

		System.Array.Sort<KLevel>(_levels, delegate (KLevel l, KLevel r) {
            return l.levelNumber < r.levelNumber ? -1 : 1;
        });

		for (int i = 0; i < _levels.Length; i++)
		{
			// Renumbering closes gaps, so levels named 1, 2 and 5 become 1, 2 and 3.
			_levels[i].levelNumber = i + 1;
		}
	}
}
