/*
 * Runs one level's goals and countdowns as a scene singleton. Required items are parsed from
 * requiredItems and tracked per category, while a mode timer and an HP pool drain in FixedUpdate.
 * Update turns their expiry into a short frame-counted delay before raising TimeOver or calling
 * EndlessEnd. Pickups from KCollection reach Collect through OnCollected, and FinishMode checks
 * score, player count and items through OnFinish to call Complete or Fail, submitting the level
 * when complete. StartMode must run before the timer, HP drain or collection counting moves. It
 * also spawns the chosen pet, whose timed skill Update then cycles.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Subclasses can override OnStart, OnFinish, OnComplete and OnFail; the base OnFinish holds the
/// pass/fail rules, so an override that skips it must call Complete or Fail itself or FinishMode
/// will not submit the level.
/// </summary>
public class KGameMode : MonoBehaviour
{
    /// <summary>
    /// Progress for one required category. currentCount is what counts toward the goal and
    /// AddExtraItem can lower it; collectCount only grows from positive pickups in Collect, so
    /// HasBeenComplete can stay true after IsComplete turns false.
    /// </summary>
    public struct ItemInfo
    {
        public string category;
        public int requiredCount;
        public int collectCount;
        public int currentCount;

        public bool IsComplete()
        {
            return currentCount >= requiredCount;
        }
        public bool HasBeenComplete()
        {
            return collectCount >= requiredCount;
        }
        public int RemainCount()
        {
            // Not clamped: GenerateItems can push currentCount past requiredCount, giving a
            // negative result, e.g. required 5 and current 7 gives -2.
            return requiredCount - currentCount;
        }
    }
    /// <summary>
    /// Serializable so endlessGlobalScore entries can be edited in the Unity inspector.
    /// </summary>
    [System.Serializable]
    public class endlessScoreInfo
    {
        public float score;
        public float percent;
    }
    
    /// <summary>
    /// Tested as bit flags by the Is...Mode methods. NoName (0x03) is Distance|Timer, so
    /// IsDistanceMode and IsTimerMode both return true for it, while FinishMode and Start compare
    /// against EndLess by equality.
    /// </summary>
    public enum ModeType
    {
        None = 0x00,
        Distance = 0x01,
        Timer = 0x02,
        NoName = 0x03,
		EndLess = 0x04,
    } 

    /// <summary>
    /// Powers of two, so values can be combined; IsDistanceMode and IsCollectMode each test a
    /// single bit.
    /// </summary>
    public enum SubModeType
    {
        None = 0x00,
        Collect = 0x01,
        Distance = 0x02,
        Player = 0x04,
        Score = 0x08,
    }

    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened instance; FinishMode, Start and
    /// EndlessEnd read modeType and endlessScoreNeeded through it rather than through this.
    /// </summary>
    public static KGameMode Instance;
    /// <summary>
    /// Raised on every FixedUpdate step while the running timer is below alarmTime, not just once,
    /// until the timer reaches zero.
    /// </summary>
    public static event System.Action TimeAlarm;
    /// <summary>
    /// Raised once per time-out, after the frame-counted delay in Update.
    /// </summary>
    public static event System.Action TimeOver;
    public static event System.Action EndlessOver;

    public ModeType modeType;
    public SubModeType subModeType;
    public string modeDescription;
    public int requiredDistance;
    /// <summary>
    /// Minimum KGameManager score for IsCompleted and OnFinish; at zero any non-negative score
    /// passes.
    /// </summary>
    public int requiredScore;
    /// <summary>
    /// Checked only by OnFinish, not by IsCompleted.
    /// </summary>
    public int requiredPlayer;
    /// <summary>
    /// Each entry is "category,count", split on the comma in Load; e.g. "star,5" gives category
    /// star with requiredCount 5. A missing comma or a non-numeric count throws there.
    /// </summary>
    public string[] requiredItems;
    /// <summary>
    /// EndlessEnd reads indices 0, 1 and 2, so this needs at least three entries, each the score
    /// for the matching hasEndlessRew flag.
    /// </summary>
    public int[] endlessScoreNeeded;
    /// <summary>
    /// Overwritten in Start for endless mode from the current product level; its length sets how
    /// many skill values are copied.
    /// </summary>
    public int[] endlessRedwardGemNum;
    /// <summary>
    /// Upper cap applied to hP on each FixedUpdate; AddExtraHp resets hP to half of it.
    /// </summary>
    public float characterHp;
    public float endlessextraScore;
    public float endlessextraCoin;
    public endlessScoreInfo[] endlessGlobalScore;


    /// <summary>
    /// Starting countdown in seconds for timer modes; OnEnable sets the timer to -1 otherwise.
    /// </summary>
    public float modeTime = 30.0f;
    public float alarmTime = 5.0f;
    /// <summary>
    /// HP drained per second by FixedUpdate.
    /// </summary>
    public float perSecHp = 1.0f;
    /// <summary>
    /// Seconds between the pickups spawned by doPet3Skill and doPet6Skill respectively.
    /// </summary>
    private float _pet3SkillInterval = 1.0f;
    private float _pet6SkillInterval = 1.0f;
    
    /// <summary>
    /// Gate for the timer, HP drain and collection counting; StartMode sets it and FinishMode
    /// clears it, so each finish is handled once per activation.
    /// </summary>
    private bool _active;
    private bool _complete;
    private bool _submitComplete;
    private float _extraTime;
    private float _extraHp;
    private float _modeTimer;
    private float _hP;
    private int[] _gradesInfo;
    private ItemInfo[] _itemInfos;
    /// <summary>
    /// Frame countdowns that Update starts at 1; -1 means idle.
    /// </summary>
    private float _overTimer = -1;
    private float _overHp = -1;
    private KLevel l;
    //For collection
    private int _collectprobability;
    /// <summary>
    /// Scratch values for OnCollected, kept as fields but rewritten on every call.
    /// </summary>
    private int _randomNum;
    private int _mutiNum;
    
    //specialItem
    private KItemProduct.LevelInfo[] levelSkill;
    /// <summary>
    /// Public, so an inspector value stays in place when Start finds no matching endless level.
    /// </summary>
    public KItemProduct product;
    /// <summary>
    /// Start fills levelIArr from the endlessLevel group and levelIPArr with the same items cast
    /// with "as", so entries that are not KItemProduct become null.
    /// </summary>
    private KItem[] levelIArr;
    private KItemProduct[] levelIPArr;
    
    /// <summary>
    /// Start of the current pet skill cycle; _isSetStartTime is set once, when the plane first
    /// flies over, and never cleared here.
    /// </summary>
    private float _startRunTime;
    private bool  _isSetStartTime;

    /// <summary>
    /// True while a pet skill runs; _petSkillStartTime marks its start for the skillLastTime check.
    /// </summary>
    private bool  _isSetPetSkillTime;
    private float _petSkillStartTime;

    private bool  _isOutPetSkill;

    /// <summary>
    /// Time.time at which the next pet 3 or pet 6 pickup may spawn; zero at first, so the first
    /// call spawns at once.
    /// </summary>
    private float _pet3SkillTime;
    private float _pet6SkillTime;
    /// <summary>
    /// Set while the pet's skill runs; Update checks pet3SkillActive and pet6SkillActive to drive
    /// the spawners.
    /// </summary>
    public bool pet1SkillActive;
    public bool pet3SkillActive;
    public bool pet4SkillActive;
    public bool pet6SkillActive;

    /// <summary>
    /// Set by FixedUpdate when the timer or HP runs out; they stay set until AddExtraTime or
    /// AddExtraHp clears them.
    /// </summary>
    private bool _timeOver;
    private bool _hpOver;

    /// <summary>
    /// Limits petNumFx to one play per skill cycle.
    /// </summary>
    private bool _hasPlayedFX = false;
    public bool active { get { return _active; } set { _active = value; } }
    public bool completed	{ get { return _complete; } }
    public float remainTime { get { return _modeTimer; } }
    public float hP {get{ return _hP;}set{ _hP = value;}}
    /// <summary>
    /// The setter copies the array, so later changes to the caller's array do not show here; null
    /// is ignored and keeps the previous copy. The getter returns the stored array itself.
    /// </summary>
    public int[] gradesInfo
    {
        set 
        {
            if (value!=null)
            {
                _gradesInfo = new int[value.Length];
                for (int i = 0; i<value.Length; i++)
                {
                    _gradesInfo[i] = value[i];
                }
            }

        }
        get { return _gradesInfo; }
    }
    /// <summary>
    /// Returns the live array; because ItemInfo is a struct, callers change counts only by indexing
    /// into it, as GenerateItems does.
    /// </summary>
    public ItemInfo[] itemInfos { get { return _itemInfos; } }

    /// <summary>
    /// The display-only copy that follows the pet during the pet 3 or pet 6 skill; only one exists
    /// at a time.
    /// </summary>
    private GameObject onPetCollect;
	
    /// <summary>
    /// Zero or positive counts are shared randomly over the categories by GenerateItems. Negative
    /// counts remove that many items in random bites across categories, never taking a count below
    /// zero.
    /// </summary>
    public void AddExtraItem(int count)
    {
        if (count < 0)
        {
            int removeCount = -count;
            int temp_removeCount = 0;
            // Passes repeat while the last pass removed something. Example: count -5 with counts
            // {3,0}: a bite of 2 leaves 3 to remove, the next pass takes the last 1, and a pass
            // removing nothing ends the loop with 2 unremoved.
            do
            {
                temp_removeCount = removeCount;
                for(int i = 0; i < _itemInfos.Length; i ++)
                {
                    int currentCount = _itemInfos[i].currentCount;
                    // Int Random.Range excludes the max, so a bite is 1 to removeCount-1, or 1
                    // when removeCount is 1 since equal bounds return min; it is then capped by
                    // what the category holds.
                    int clampRemoveCount = Mathf.Min(currentCount, UnityEngine.Random.Range(1, removeCount)); 
                    _itemInfos[i].currentCount -= clampRemoveCount;

                    removeCount -= clampRemoveCount;
					if (removeCount <= 0)
                    {
                        return;
                    }
                }
            } while (temp_removeCount != removeCount);
        }
        else 
            GenerateItems(itemInfos, count);

    }

    public void AddExtraTime(float time)
    {
        // Outside timer modes the call does nothing.
        if (IsTimerMode())
        {
            _extraTime = time;
            _modeTimer += _extraTime;
            // Clearing _timeOver and _overTimer stops Update from stopping the game again and
            // cancels a TimeOver still counting down.
            _timeOver = false;
            _overTimer = -1;
        }
    }

    public void AddExtraHp(float hp)
    {
        if (IsEndlessMode())
        {
            // HP becomes half of characterHp whatever the hp argument, e.g. 100 gives 50. It works
            // only in endless mode and cancels a pending EndlessEnd countdown.
            _hP = characterHp/2;
            _hpOver = false;
            _overHp = -1;
        }
    }

    /// <summary>
    /// No clamping here; FixedUpdate trims hP to characterHp before draining.
    /// </summary>
    public void AddHp(float hp)
    {
        _hP += hp;
    }

    /// <summary>
    /// A loss that takes hP below zero makes the next FixedUpdate set _hpOver, even while the mode
    /// is inactive.
    /// </summary>
    public void LoseHp(float hp)
    {
        _hP -= hp;
    }

    public void AddExtraDistance(int distance)
    {
    }

    /// <summary>
    /// Same score and item rules as OnFinish, minus the requiredPlayer check and without side
    /// effects.
    /// </summary>
    public bool IsCompleted()
    {
        if (KGameManager.Instance.gameScore < requiredScore)
            return false;
        for (int i = 0; i < _itemInfos.Length; i++)
        {
            if (_itemInfos[i].currentCount < _itemInfos[i].requiredCount)
                return false;
        }
        return true;
    }
    
    public bool isEndlessOver()
    {
        return (false);
    }
    
    public bool IsDistanceMode()
    {
        return ((modeType & ModeType.Distance) != 0 || ((subModeType & SubModeType.Distance) != 0));
    }

    public bool IsTimerMode()
    {
        return ((modeType & ModeType.Timer) != 0);
    }
	
    public bool IsEndlessMode()
    {
        return ((modeType & ModeType.EndLess) != 0);
    }

    public bool IsCollectMode()
    {
        return ((subModeType & SubModeType.Collect) != 0);
    }

    /// <summary>
    /// Returns the index of the first item with that category, or -1 when there is none or the sub
    /// mode lacks the Collect bit.
    /// </summary>
    public int IsQuestItem(string category)
    {
        return IsCollectMode() ? System.Array.FindIndex<ItemInfo>(_itemInfos, i => i.category == category) : -1;
    }

    /// <summary>
    /// Two digits either side of an invariant-culture point, e.g. 7.5 seconds gives 07.50;
    /// non-timer modes give an empty string.
    /// </summary>
    public override string ToString()
    {
        if(IsTimerMode())
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:00.00}",_modeTimer);
        else
            return string.Empty;			
    }

    /// <summary>
    /// Rebuilds the item table from requiredItems with zero counts; OnEnable calls it, so
    /// re-enabling the component resets all progress.
    /// </summary>
    public void Load()
    {
        _itemInfos = new ItemInfo[requiredItems.Length];
        for(int i = 0; i < requiredItems.Length; i ++)
        {
            string[] strArr = requiredItems[i].Split(',');
            _itemInfos[i].category = strArr[0];
            _itemInfos[i].requiredCount = System.Convert.ToInt32(strArr[1]);
            _itemInfos[i].collectCount = 0;
            _itemInfos[i].currentCount = 0;
        }
    }

    /// <summary>
    /// Splits totalCount over the categories so the parts always sum to it: each category but the
    /// last takes a random share below what remains, and the last takes the rest. Example with
    /// three categories and 10: 4, then 5 of the remaining 6, then the final 1.
    /// </summary>
    private void GenerateItems(ItemInfo[] itemInfos, int totalCount)
    {
        int num = itemInfos.Length;
        if (num == 0)
            return;
        // num is decremented after sizing the array, so the first loop covers all but the last
        // slot; the num++ below restores it for the second loop.
        int[] array = new int[num--];
        for (int i = 0; i < num; i++)
        {
            // Once totalCount falls to zero, Range(0, 0) returns 0, so later shares are zero.
            array[i] = UnityEngine.Random.Range(0, totalCount);
            totalCount -= array[i];
        }
        array[num++] = totalCount;
        for (int i = 0; i < num; i++)
        {
            // Added without clamping to requiredCount and without touching collectCount, unlike
            // Collect.
            itemInfos[i].currentCount += array[i];
        }
    }
    
    /// <summary>
    /// Loads the prefab by name and returns its child named name plus "Model", e.g. "coin" finds
    /// "coinModel".
    /// </summary>
    private GameObject FindItemModel(string name)
    {
        GameObject resource = KAssetManager.GetPrefabByName(name);
        return resource.transform.Find(name + "Model").gameObject;
    }

    /// <summary>
    /// Updates every entry with a matching category, so duplicate categories each receive the
    /// count.
    /// </summary>
    private void Collect(string category, int count)
    {
        for (int i = 0; i < _itemInfos.Length; i++)
        {
            if (_itemInfos[i].category == category)
            {
                // collectCount only grows; currentCount moves both ways but stays within 0 to
                // requiredCount. Example: required 5, current 4, count 3 gives current 5 and
                // collectCount up by 3.
                _itemInfos[i].collectCount += Mathf.Max(count, 0);
				int clampCount = _itemInfos[i].currentCount;
                _itemInfos[i].currentCount = Mathf.Clamp(clampCount + count, 0, _itemInfos[i].requiredCount);
            }
        }
    }

    /// <summary>
    /// Handler for KCollection.CollectedEvent, subscribed in OnEnable and ignored while inactive.
    /// The amount comes from collcetCount; the count argument is not read.
    /// </summary>
    private void OnCollected(string category, int count, int collcetCount)
    {
        if (_active)
        {
            // probabilityAnJiLa is treated as a fraction: 0.25 becomes 25, and with a roll of 0 to
            // 99 that gives a 25 percent chance of doubling.
            _collectprobability = (int)(KFuncCharacterSkill.Instance.probabilityAnJiLa * 100F);

            _randomNum = Random.Range(0, 100);
            // Coins are never doubled; the comparison is case-sensitive.
            if (_randomNum < _collectprobability && !category.Equals("coin"))
            {
                _mutiNum = 2;
                skillIconList.Instance.skillsIconBoom("wangshiling");
            }
            else
            {
                _mutiNum = 1;
            }

            // Example: a doubled roll with collcetCount 3 passes 6 to Collect.
            _mutiNum = _mutiNum * collcetCount;

            Collect(category, 1 * _mutiNum);
        }
    }

    /// <summary>
    /// Passes the loaded level name to TDGAMission, marks the mode complete so FinishMode submits
    /// it, then runs the OnComplete hook.
    /// </summary>
    public void Complete()
    {
        TDGAMission.OnCompleted(KLevelManager.Instance.loadLevelName);

        _complete = true;

        OnComplete();
    }

    public virtual void OnComplete() { }

    public void Fail()
    {
        TDGAMission.OnFailed(KLevelManager.Instance.loadLevelName, string.Empty);

        // With _complete false, FinishMode will not submit the level.
        _complete = false;

        OnFail();
    }

    public virtual void OnFail() { }

    public void FinishMode(int gameCoin, int gameScore, int gamePlayer)
    {
        if (_active)
        {
            // Clearing _active first makes repeat calls no-ops until StartMode runs again.
            _active = false;
            // Endless mode skips the OnFinish checks, so submission depends on _complete already
            // being true; EndlessEnd sets it before calling FinishGame.
            if (KGameMode.Instance.modeType != KGameMode.ModeType.EndLess)
            {
                OnFinish(gameScore, gamePlayer);
            }
            if (_complete)
            {
                SubmitComplete(gameCoin, gameScore);
            }
        }
    }
    
    /// <summary>
    /// The cloth rolls run before any pass/fail check, so they happen on failed runs too. Score,
    /// player count and each item are then checked in that order, and the first shortfall calls
    /// Fail and returns.
    /// </summary>
    public virtual void OnFinish(int gameScore, int gamePlayer)
    {
        if (!KConfig.Instance.hasShowClothNotice)
        {
            // The exact name "level 6" shows the cloth once, guarded by hasDownFifthLevel; any
            // other finish without onTryonCloth rolls the 10 percent chance in RollCloth.
            if((KLevelManager.Instance.loadLevel.levelName == "level 6")
                && !KConfig.Instance.hasDownFifthLevel && !KConfig.Instance.onTryonCloth)
            {
                KConfig.Instance.showGiveCloth = true;
                KConfig.Instance.hasDownFifthLevel = true;
            }
            else if (!KConfig.Instance.onTryonCloth)//开启随机服饰显示
            {
                RollCloth();
            }
        }
        if (gameScore < requiredScore)
        {
            Fail();
            return;
        }
        if(gamePlayer < requiredPlayer)
        {
            Fail();
            return ;
        }
        for (int i = 0; i < _itemInfos.Length; i++)
        {
            if (_itemInfos[i].currentCount < _itemInfos[i].requiredCount)
            {
                Fail();
                return;
            }
        }
        // Reached only on success. The listed version values skip this block; otherwise "level 9"
        // shows the sec-kill offer once, guarded by hasDownNinthLevel, and other levels call
        // RollSecKill.
        if (!KConfig.Instance.hasShowSecKill
            && KConfig.Instance.version != KConfig.versionEnum.androidDianxin
            && KConfig.Instance.version != KConfig.versionEnum.ios
            && KConfig.Instance.version != KConfig.versionEnum.ios91 
            && KConfig.Instance.version != KConfig.versionEnum.android_YingYongBao 
            && KConfig.Instance.version != KConfig.versionEnum.wp8)
        {
            if ((KLevelManager.Instance.loadLevel.levelName == "level 9")
                && !KConfig.Instance.hasDownNinthLevel)
            {
                KConfig.Instance.showSecKill = true;
                KConfig.Instance.hasDownNinthLevel = true;
            }
            else
            {
                RollSecKill();
            }
        }

        // The buy-player roll happens before Complete, so its flag is already set when completion
        // is reported.
        if (!KConfig.Instance.hasGotplayerPack) 
        {
            RollBuyPlayer();
        }
        Complete();
    }

    /// <summary>
    /// Rolls 0 to 99 against a percentage from online config; an empty string sets the rate to 0,
    /// which no roll is under. E.g. a rate of 30 shows the offer on rolls 0 to 29.
    /// </summary>
    public void RollSecKill()
    {
        //百分比概率 true
        int percent = Random.Range(0, 100);
        string rateTemp = KPlatform.Instance.GetOnlineConfig("killSeckRate:true");
        if (rateTemp != string.Empty)
        {
            KConfig.Instance.killSeckRateValue = KConfig.MyParse(rateTemp);
        }
        else
        {
            KConfig.Instance.killSeckRateValue = 0;
        }
        //设置KConfig.Instance.killSeckRateValue在配置表里
        if (percent < KConfig.Instance.killSeckRateValue)
        {
            KConfig.Instance.showSecKill = true;
        }
    }

    public void RollBuyPlayer()
    {
        //百分比概率 true
        int percent = Random.Range(0, 100);
        string rateTemp = KPlatform.Instance.GetOnlineConfig("playerPackRate:true");
        // The fetched string goes to OnConfigOnlineParameters prefixed with "playerPackRate:", and
        // the roll is then compared with whatever KConfig.Instance.playerPackRateValue holds.
        KPlatform.Instance.OnConfigOnlineParameters("playerPackRate:" + rateTemp);

        if (percent < KConfig.Instance.playerPackRateValue)
        {
            KConfig.Instance.showBuyPlayer = true;
        }
    }
	
    public void RollCloth()
    {
        int percent = Random.Range(0,100);
        // Ten of the hundred possible rolls, 0 to 9, set showGiveCloth: a 10 percent chance.
        if (percent < 10)
        {
            KConfig.Instance.showGiveCloth = true;
        }
    }
    
    /// <summary>
    /// OnStart runs only on the inactive-to-active step, but SpawnPet is called on every call
    /// whenever a pet name is set.
    /// </summary>
    public void StartMode()
    {
        if (!_active)
        {
            _active = true;
            OnStart();
        }
		
        //add follow pet
        if (KPetManager.currentPet != null && KPetManager.currentPet != string.Empty)
        {
            addPetAtStart();
        }
    }

    /// <summary>
    /// Links pet and player both ways, applies the clothes index from KPetModel.Instance, and
    /// starts the pet running in follow mode at world position (2, 0, 0).
    /// </summary>
    private void addPetAtStart()
    {
        KPet.Instance = KPetManager.Instance.SpawnPet(KPetManager.currentPet);
        KPet.Instance.kPetModel.changePetMateral(KPetModel.Instance.clothesIndex);
        KPlayerMajor.Instance.kPet = KPet.Instance;
        KPet.Instance.kPlayerMajor = KPlayerMajor.Instance;
        KPet.Instance.setPosType(KPet.PosType.Follow);
		KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Run);
        KPet.Instance.transform.position = new Vector3(2,0,0);
    }

    public virtual void OnStart()
    {
    }

    public void SubmitComplete(int gameCoin, int gameScore)
    {
        if(KLevelManager.Instance)
            KLevelManager.Instance.CompleteLevel(gameCoin, gameScore);
    }

    /// <summary>
    /// Awake runs before any Start, so Start below can read Instance.modeType.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Re-parses items, resets the timer (-1 outside timer modes) and subscribes to pickups;
    /// OnDisable removes the same handler, so enable/disable cycles do not double-subscribe.
    /// </summary>
    void OnEnable()
    {
        Load();
        _modeTimer = IsTimerMode() ? modeTime : -1;
        KCollection.CollectedEvent += OnCollected;
    }
    
    void OnDisable()
    {
        KCollection.CollectedEvent -= OnCollected;
    }
    
    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the timer and HP drain
    /// advance per physics step.
    /// </summary>
    void FixedUpdate()
    {
        // The timer runs only while active, above zero and after the runner's plane has flown
        // over; once it reaches zero this test stays false.
        if (_active && _modeTimer > 0 && KPlayerControllerRunner.instance != null && KPlayerControllerRunner.instance.planeFlyOver)
        {
            _modeTimer -= Time.deltaTime;
            // Example: modeTime 30 and alarmTime 5 fire TimeAlarm on every step from just under 5
            // seconds left down to zero.
            if (_modeTimer < alarmTime)
            {
                if (TimeAlarm != null)
                    TimeAlarm();
            }
            if (_modeTimer <= 0)
            {
                _modeTimer = 0;
                // Only flags the time-out; Update stops the game and starts the TimeOver delay.
                _timeOver = true;
                //null when destroy
                if(KPlayerManager.Instance)
                    KPlayerManager.Instance.spawn = false;
            }
        }
        // hP starts at zero and drain runs only while it is above zero, so the HP pool stays idle
        // until hP is set or AddHp or AddExtraHp raises it.
        if(_active && _hP>0 && KPlayerControllerRunner.instance != null && KPlayerControllerRunner.instance.planeFlyOver && KPlayerMajor.Instance)
        {
            if(_hP> characterHp)
            {
                _hP = characterHp;
            }
            _hP -= Time.deltaTime * perSecHp;
        }
        // Checked even while inactive; clamps a negative hP to zero and flags the HP end for
        // Update.
        if (_hP < 0)
        {
            _hP = 0;
            _hpOver = true;
        }
    }

    void Update()
    {
        // _timeOver stays set until AddExtraTime clears it; StopGame detaches KPlayerMajor.Instance,
        // so this block runs once per time-out and sets _overTimer to 1, the delay before TimeOver.
        if (_timeOver && KPlayerMajor.Instance)
        {
            if (KGameCamera.Instance)
                KGameCamera.Instance.PlayCameraFx("timeOverFx");
            KGameManager.Instance.StopGame();
            _overTimer = 1;
        }
        // Falls by 0.01 per rendered frame, so from 1 it takes about 100 frames, a delay that
        // depends on frame rate. It is not reset to -1 but stays at or below zero, so the event
        // fires once.
        if (_overTimer > 0)
        {
            _overTimer -= 0.01f;
            if (_overTimer <= 0)
            {
                if (TimeOver != null)
                    TimeOver();
            }
        }
		
        // Mirrors the time-out block: the HP end stops the game once and starts a frame countdown
        // that ends in EndlessEnd.
        if (_hpOver && KPlayerMajor.Instance)
        {
            if(KGameCamera.Instance)
                KGameCamera.Instance.PlayCameraFx("HPOverFx");
            KGameManager.Instance.StopGame();
            _overHp = 1;
        }
        if (_overHp > 0)
        {
            _overHp -= 0.01f;
            if (_overHp <= 0)
            {
                EndlessEnd();
                // Reset to -1 so EndlessEnd runs once per countdown.
                _overHp = -1;
            }
        }

        // Pet skills cycle whenever a pet exists, regardless of _active; pet 3 spawning takes
        // precedence over pet 6 if both flags are set.
        if (KPet.Instance != null)
        {
            doPetSkill();
			if (pet3SkillActive)
			{
				doPet3Skill();
			}
			else if (pet6SkillActive) 
			{
			    doPet6Skill();
			}
        }
    }

    /// <summary>
    /// The skill starts GetPetSkillValue seconds after _startRunTime and stops skillLastTime
    /// seconds later, and the next cycle is counted from the stop. Example: a value of 20 plays
    /// petNumFx at 17 seconds and starts the skill at 20.
    /// </summary>
    private void doPetSkill()
    {
        // The cycle clock starts only once the runner's plane has flown over.
        if (KPlayerControllerRunner.instance != null && KPlayerControllerRunner.instance.planeFlyOver && _isSetStartTime == false )
        {
            _startRunTime = Time.time;
            _isSetStartTime = true;
        }
        if (_isSetStartTime)
        {
            if (Time.time - _startRunTime > (KItemManager.Instance.GetPetSkillValue(KPet.Instance.petName) - 3) && !_hasPlayedFX)
            {
                KPet.Instance.PlayFX("petNumFx");
                _hasPlayedFX = true;
            }
            if (Time.time - _startRunTime > KItemManager.Instance.GetPetSkillValue(KPet.Instance.petName))
            {
                _startRunTime = Time.time;
                _hasPlayedFX = false;
                //start
                _isSetPetSkillTime = true;
                _petSkillStartTime = Time.time;
                switch (KPet.Instance.petName)
                {
                    case "pet_1":
                        KPet.Instance.setPosType(KPet.PosType.pet1Skill);
                        KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill);
                        KPet.Instance.PlayFX("pet1SkillFx");
                        pet1SkillActive = true;
                        break;
                    // pet_2 acts only when a magnet exists; pet_5 and pet_7 both call Ignite(10,
                    // L0), set the magnet radius to 25 and play pet5SkillFx.
                    case "pet_2":
                        if (KFuncMagnet.Instance)
                        {
                            KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill);
                            KFuncMagnet.Instance.RaplaceAttractRadius(25);
                            KPet.Instance.PlayFX("pet2SkillFx");
                        }
                        break;
                    case "pet_3":
                        pet3SkillActive = true;
                        KPet.Instance.setPosType(KPet.PosType.pet3Skill);
                        KPet.Instance.PlayFX("pet3SkillFx");
                        break;
                    case "pet_5":
                        KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill);
                        if(KPlayerMajor.Instance)
                            KPlayerMajor.Instance.Ignite(10, KFlamePowerUp.Level.L0);
                        KFuncMagnet.Instance.RaplaceAttractRadius(25);
                        KPet.Instance.PlayFX("pet5SkillFx");
                        break;
                    case "pet_6":
                        pet6SkillActive = true;
                        KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill);
                        KPet.Instance.PlayFX("pet6SkillFx");
                        break;
                    case "pet_7":
                        KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill);
                        if (KPlayerMajor.Instance)
                            KPlayerMajor.Instance.Ignite(10, KFlamePowerUp.Level.L0);
                        KFuncMagnet.Instance.RaplaceAttractRadius(25);
                        KPet.Instance.PlayFX("pet5SkillFx");
                        break;
                    default:
                        break;
                }
            }
        }
		//stop
        if (_isSetPetSkillTime == true && Time.time - _petSkillStartTime > KPet.Instance.skillLastTime)
        {
            // Stopping returns the pet to follow and run, then undoes the per-pet effect: flags
            // off, magnet radius reset, display pickup destroyed and skill FX stopped.
            _startRunTime = Time.time;
            KPet.Instance.setPosType(KPet.PosType.Follow);
			KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Run);
            _isSetPetSkillTime = false;
            switch (KPet.Instance.petName)
            {
                case "pet_1":
                    pet1SkillActive = false;
                    KPet.Instance.StopFX("pet1SkillFx");
                    break;
                case "pet_2":
                    if (KFuncMagnet.Instance)
                    {
                        KFuncMagnet.Instance.ResetAttractRaidus();
                        KPet.Instance.StopFX("pet2SkillFx");
                    }
                    break;
                case "pet_3":
                    pet3SkillActive = false;
                    if (onPetCollect != null)
                    {
                        Destroy(onPetCollect);
                    }
                    KPet.Instance.StopFX("pet3SkillFx");
                    break;
                case "pet_5":
                    if (KFuncMagnet.Instance)
                    {
                        KFuncMagnet.Instance.ResetAttractRaidus();
                    }
                    KPet.Instance.StopFX("pet5SkillFx");
                    break;
                case "pet_6":
                    pet6SkillActive = false;
                    if (onPetCollect != null)
                    {
                        Destroy(onPetCollect);
                    }
                    KPet.Instance.StopFX("pet6SkillFx");
                    break;
                case "pet_7":
                    if (KFuncMagnet.Instance)
                    {
                        KFuncMagnet.Instance.ResetAttractRaidus();
                    }
                    KPet.Instance.StopFX("pet5SkillFx");
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Once per _pet3SkillInterval, replaces the pet's display pickup and spawns a real one at the
    /// player: a random required category in collect mode, otherwise one of questItem1 to
    /// questItem14.
    /// </summary>
    private void doPet3Skill()
    {
        if (Time.time > _pet3SkillTime)
        {
            _pet3SkillTime = Time.time + _pet3SkillInterval;
            if (onPetCollect != null)
            {
                Destroy(onPetCollect);
            }
            if (IsCollectMode())
            {
                int count = Random.Range(0, itemInfos.Length);
                GameObject prefab = KAssetManager.GetPrefabByName(itemInfos[count].category);
                if (KPlayerMajor.Instance)
                {
                    onPetCollect = KSpawnPool.Spawn(prefab, KPet.Instance.transform.position, KPet.Instance.transform.rotation);
                    // The copy that follows the pet has its KCollection removed, so it is only for
                    // show and cannot be picked up; it is destroyed, not pooled. The second spawn at
                    // the player is the one that gets collected.
                    Destroy(onPetCollect.GetComponent<KCollection>());
                    KSpawnPool.Spawn(prefab, KPlayerMajor.Instance.transform.position, KPlayerMajor.Instance.transform.rotation);
                }
            }
            else
            {
                // Int Range excludes 15, giving 1 to 14.
                int count = Random.Range(1, 15);
                GameObject prefab = KAssetManager.GetPrefabByName("questItem" + count);
                if (KPlayerMajor.Instance)
                {
                    onPetCollect = KSpawnPool.Spawn(prefab, KPet.Instance.transform.position, KPet.Instance.transform.rotation);
                    Destroy(onPetCollect.GetComponent<KCollection>());
                    KSpawnPool.Spawn(prefab, KPlayerMajor.Instance.transform.position, KPlayerMajor.Instance.transform.rotation);
                }
            }
        }
        // Runs every frame so the display copy keeps its offset from the pet.
        if(onPetCollect != null)
        {
            onPetCollect.transform.position = KPet.Instance.transform.position + new Vector3(2.5f, 1.3f, -5f);
        }
    }

    /// <summary>
    /// Once per interval spawns a gold coin at the player, adds 4 coins to KGameManager directly,
    /// then places a display-only coin beside the pet.
    /// </summary>
    private void doPet6Skill()
    {
        if (Time.time > _pet6SkillTime)
        {
            _pet6SkillTime = Time.time + _pet6SkillInterval;
            if (onPetCollect != null)
            {
                Destroy(onPetCollect);
            }

            GameObject prefab = KAssetManager.GetPrefabByName("goldCoin");
            if (KPlayerMajor.Instance)
            {
                KSpawnPool.Spawn(prefab, KPlayerMajor.Instance.transform.position, KPlayerMajor.Instance.transform.rotation);
                KGameManager.Instance.AddCoin(4);
                onPetCollect = KSpawnPool.Spawn(prefab, KPet.Instance.transform.position, KPet.Instance.transform.rotation);
                Destroy(onPetCollect.GetComponent<KCollection>());
            }
        }
        if (onPetCollect != null)
        {
            onPetCollect.transform.position = KPet.Instance.transform.position + new Vector3(2.5f, 0, -5f);
        }
    }
    /// <summary>
    /// For the exact EndLess mode, finds the endless-level product named by
    /// KConfig.Instance.endlessLevelName and copies its current level's skill values, truncated to
    /// int, into endlessRedwardGemNum. Example: a skillValue of 12.7 stores 12.
    /// </summary>
    void Start()
    {
        if (KGameMode.Instance.modeType == KGameMode.ModeType.EndLess)
        {
            levelIArr = KItemManager.Instance.GetItemGroup("endlessLevel").items;
            levelIPArr = new KItemProduct[levelIArr.Length];
            for (int i = 0; i < levelIArr.Length; i++)
            {
                levelIPArr[i] = levelIArr[i] as KItemProduct;
            }
            for (int i = 0; i < levelIPArr.Length; i++)
            {
                // The first name match wins.
                if (levelIPArr[i].itemName == KConfig.Instance.endlessLevelName)
                {
                    product = levelIPArr[i];
                    break;
                }
            }
            if (product != null)
            {
                levelSkill = product.itemLevels;
                for (int i = 0; i < endlessRedwardGemNum.Length; i++)
                {
                    endlessRedwardGemNum[i] = (int)levelSkill[product.currentItemLevel].levelSkillInfo[i].skillValue;
                }
            }
        }
    }

    /// <summary>
    /// Reached from the HP countdown in Update. If the hidden-level widget has not been entered, it
    /// only opens that widget; otherwise it marks the mode complete, calls FinishGame and opens the
    /// success screen.
    /// </summary>
    private void EndlessEnd()
    {
        if (!NewHiddenLevelWidget.instance.hasEnter)
        {
            NewHiddenLevelWidget.instance.Open();
        }
        else
        {
            _complete = true;
            KGameManager.Instance.FinishGame();

            l = KLevelManager.Instance.loadLevel;
            int currentScore = l.currentScore;

            //For Endless Mode.
            if (KGameMode.Instance.modeType == KGameMode.ModeType.EndLess)
            {
                EndlessSuccessWidget.instance.Open();
            }
            else
            {
                SuccessWidget.instance.Open();
            }

            // Opens the reward widget when the score, read from the loaded level after FinishGame,
            // reaches any threshold whose reward flag is unset. Example: with thresholds 1000,
            // 3000 and 5000, a score of 3200 and reward 1 taken, the second test passes.
            if ((!KConfig.Instance.hasEndlessRew1 && currentScore >= KGameMode.Instance.endlessScoreNeeded[0])
                || (!KConfig.Instance.hasEndlessRew2 && currentScore >= KGameMode.Instance.endlessScoreNeeded[1])
                || (!KConfig.Instance.hasEndlessRew3 && currentScore >= KGameMode.Instance.endlessScoreNeeded[2]))
            {
                RewardWidget.instance.Open();
            }
        }
    }
}
