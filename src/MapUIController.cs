/*
 * Runs a level-selection map scene built with NGUI. Start reads the level list from KLevelManager
 * and creates a button for each map slot, plus endless-mode buttons on the first map. It then
 * places ranking avatars beside the levels and decides which popup greets the player on arrival: a
 * sale, a free-clothing trial, an endless notice, or the unlock-then-prepare flow. Update keeps
 * the currency, life and free-reward countdown labels current and switches map dragging on or off.
 * Avatars live in playerIconList, where each entry's level and stacking index decide visibility,
 * border sprite and tween targets; iTween reaches the completion callbacks by method name on this
 * GameObject. Awake must run before Start because it sizes _endFx, which CreateEndlessIcon
 * indexes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapUIController : NGUIController
{
    /// <summary>
    /// Set in Awake to the name of the scene that is loaded; static, so other code can read it
    /// after this component is gone.
    /// </summary>
    public static string currMap;
    /// <summary>
    /// Played once from Awake through KSoundManager.PlayMusic.
    /// </summary>
    public AudioClip music;

    #region Public
    //大于-1时说明有最后一个关卡，需要先主角头像滚动上去

    public static int lastLevel1 = -1;
    /// <summary>
    /// One static slot per map scene, so the avatar progress of one map never overwrites the other
    /// and survives scene reloads; -1 means there is nothing to scroll.
    /// </summary>
    public static int lastLevel2 = -1;
    /// <summary>
    /// Routes reads and writes to lastLevel1 or lastLevel2 by the active scene name; any other
    /// scene reads -1 and its writes are dropped. PushIconInit compares it with levelNumber minus
    /// levelStartIndex, so it holds a map-relative level number, and PushMyIcon increments it after
    /// each push.
    /// </summary>
    public int lastLevel
    {
        get
        {
            if (Application.loadedLevelName.Equals("levelMap 1"))
                return MapUIController.lastLevel1;
            else if (Application.loadedLevelName.Equals("levelMap 2"))
                return MapUIController.lastLevel2;
            else
                return -1;
        }
        set
        {
            if (Application.loadedLevelName.Equals("levelMap 1"))
                MapUIController.lastLevel1 = value;
            else if (Application.loadedLevelName.Equals("levelMap 2"))
                MapUIController.lastLevel2 = value;
        }
    }

    /// <summary>
    /// An empty text here marks infinite life: refreshInfiniteLT blanks it, and Update only
    /// rewrites it while it is non-empty.
    /// </summary>
    public UILabel lifeLabel;
    /// <summary>
    /// Start replaces the "MAX" text with its localized form, and Update colours the label by
    /// checking for either form.
    /// </summary>
    public UILabel regainTimeLabel;
    /// <summary>
    /// Both currency labels are overwritten every frame from KGameState.
    /// </summary>
    public ScrollIntLabel coinLabel;
    public ScrollIntLabel gemLabel;
    public GameObject clothesWidget;
    public GameObject tapSprite;

    public GameObject communityBtn;

    public GameObject infiniteSprite;

    /// <summary>
    /// One local position per level slot on this map; its length sets how many level buttons
    /// LoadLevel creates. iconPosArr and the levels list are indexed in parallel with it, so
    /// iconPosArr needs at least as many entries.
    /// </summary>
    public Vector3[] levelPosArr;
    /// <summary>
    /// Its length is the number of endless buttons, which are taken from the tail of the level
    /// list. It also sizes _endFx, and endlevels has room for six, so it must not be longer than
    /// six or than endlessT.
    /// </summary>
    public Vector3[] endlessPosArr;
    public Color endlessLabel;
    public Color endlessLabelOutLine;

    /// <summary>
    /// Each level prefab needs Button/Label and Button/Background children; completedLevel also
    /// needs Button/Sprite (stars). currLevel is used for unlocked but uncompleted levels.
    /// </summary>
    public GameObject endlessLevel;
    public GameObject completedLevel;
    public GameObject currLevel;
    public GameObject lockedLevel;
    public GameObject currLevelFX;

    /// <summary>
    /// Paired with background sprite names in CreateLevelIcon, one colour per game-mode
    /// combination.
    /// </summary>
    public Color yellowFontColor;
    public Color pinkFontColor;
    public Color greenFontColor;
    public Color blueFontColor;
    public Color purpleFontColor;

    public Transform map;
    public GameObject endlessFx;
    public Transform[] endlessT;
    /// <summary>
    /// One particle effect per endless slot, created the first time that slot is unlocked and kept
    /// while this instance lives.
    /// </summary>
    private GameObject[] _endFx;

    public UISprite voteMark;

    public UISprite activityMark;
    public UISprite freeGemMark;

    public GameObject PlayerIconPrefab;
    public GameObject playerIconColliderPrefab;

    /// <summary>
    /// Only this field is hidden from the Inspector; VoteSwitch uses the private TimeSpan duration
    /// instead.
    /// </summary>
    [HideInInspector]
    public int voteDuration = 1;
    public Vector3 leftIconPos;
    public Vector3 rightIconPos;
    public Vector3 upIconPos;
    public Vector3 downIconPos;
    /// <summary>
    /// Every avatar created on this map. Avatars on the same level form a stack: index 0 is visible
    /// and higher indexes stay at alpha 0 until OpenPlayerIcons fans them out.
    /// </summary>
    public List<PlayerIcon> playerIconList = new List<PlayerIcon>();

    /// <summary>
    /// Record for one avatar: level is the 1-based slot (levelPosArr index plus one) and index is
    /// its place in that level's stack.
    /// </summary>
    public class PlayerIcon
    {
        public UITexture icon;
        public UISprite border;
        public int level;
        public int index;
    }

    /// <summary>
    /// Chooses which of the four offset vectors is added to a level position when an avatar or
    /// collider is placed.
    /// </summary>
    public enum iconPos
    {
        left,
        right,
        up,
        down
    }

    public bool activitySwitch;
    /// <summary>
    /// Side per slot, indexed like levelPosArr.
    /// </summary>
    public iconPos[] iconPosArr;
    /// <summary>
    /// Extra y offset per stack index when a stack is opened; indexes past the end reuse the last
    /// entry.
    /// </summary>
    public float[] iconOpenYArr;
    public float iconOpenTime;
    public float iconPushTime;

    public GameObject activityButton;
    public GameObject freeGemButton;


    /// <summary>
    /// Offset into KLevelManager.Instance.levels for this map's first slot. A value of 0 marks the
    /// first map, which alone builds endless buttons, tallies total stars and runs star-based
    /// unlocking.
    /// </summary>
    public int levelStartIndex;

    public Color healthCommonColor;
    public Color healthMaxColor;

    public GameObject activityFXPrefab;

    public GameObject voteButton;

    public Transform zooButton;
    public GameObject zooFXPrefab;

    /// <summary>
    /// getRollCloth picks an entry with Random.Range(0, 10), so indexes 0-9 are used and all ten
    /// entries are needed.
    /// </summary>
    string[] CharacterEquip = new string[]{
			"cindy",
			"tianliang",
			"kimi",
			"linzhiying",
			"tiantian",
			"zhangliang",
			"shitou",
			"guotao",
			"wangshiling",
			"wangyuelun",
            
		};
    #endregion

    #region Private

    /// <summary>
    /// Started in Start and polled in Update; once its data is ready, _voteDataIsReady is latched
    /// to true.
    /// </summary>
    IAsync voteAsyncInterface;

    bool _voteDataIsReady = false;

    public bool voteDataIsReady
    {
        get { return _voteDataIsReady; }
        set { _voteDataIsReady = value; }
    }

    KItemProduct[] items;
    PlayerIcon myIcon;
    GameObject level;
    /// <summary>
    /// Every level button in slot order, so levels[n] is slot n; jumpMap and the swipe in LoadLevel
    /// index it directly.
    /// </summary>
    public List<GameObject> levels;
    public int levelArrayLength;
    /// <summary>
    /// Sum of highestGrade / 2 over completed levels, with integer division, so a grade of 5 adds
    /// 2. UnlockJudge checks it and Start copies it into KConfig.allStars.
    /// </summary>
    int _totalStars;
    /// <summary>
    /// The level whose close tween ClosePlayerIconsComplete finishes; only the latest close is
    /// remembered.
    /// </summary>
    int closeLevel;

    /// <summary>
    /// Ignored while lockFlag is set, for example during an avatar push.
    /// </summary>
    public void Clothes()
    {
        if (lockFlag == false)
        {
            KLaunch.LoadLevel("EquipmentScene");

        }
    }

    #endregion

    /// <summary>
    /// Maps a grade from 0 to 6 onto the fill fraction of the star-strip sprite, so grade 3 gives
    /// 0.50; a grade outside 0-6 leaves fillAmount unchanged.
    /// </summary>
    void InitStars(ref UISprite stars,int grade)
    {
        switch (grade)
        {
            case 0:
                stars.fillAmount = 0.0f;
                break;
            case 1:
                stars.fillAmount = 0.14f;
                break;
            case 2:
                stars.fillAmount = 0.33f;
                break;
            case 3:
                stars.fillAmount = 0.50f;
                break;
            case 4:
                stars.fillAmount = 0.67f;
                break;
            case 5:
                stars.fillAmount = 0.86f;
                break;
            case 6:
                stars.fillAmount = 1f;
                break;
        }
       
    }

    /// <summary>
    /// Chooses a prefab by unlocked and completed state, tints unlocked buttons by mode and
    /// sub-mode, then labels and positions the result at levelPosArr[i]. The new object goes into
    /// the shared field level and is appended to levels. A mode pair not listed, such as Distance
    /// with Score, keeps the prefab's own background and label colour.
    /// </summary>
    void CreateLevelIcon(ref KLevel l, int i)
    {
        UILabel label;
        if (l.unLocked)
        {
            if (l.completed)
            {
                level = TransformUtils.Instantiate(completedLevel, map) as GameObject;
                label = level.transform.Find("Button/Label").gameObject.GetComponent<UILabel>();
                UISprite stars = level.transform.Find("Button/Sprite (stars)").gameObject.GetComponent<UISprite>();
                InitStars(ref stars, l.highestGrade);
                // Integer division: grades 0 and 1 add nothing, grades 2 and 3 add one.
                _totalStars += l.highestGrade / 2;

            }
            else
            {
                level = TransformUtils.Instantiate(currLevel, map) as GameObject;
                label = level.transform.Find("Button/Label").gameObject.GetComponent<UILabel>();
                // Only slot 0 gets the tap hint, and only while it is the current level.
                if (i == 0)
                {
                    UISprite tap = (TransformUtils.Instantiate(tapSprite, label.transform) as GameObject).GetComponent<UISprite>();
                    // A negative depth makes NGUI draw the hint before widgets with higher depth
                    // in the same panel.
                    tap.depth = -6;
                }
            }

            UISprite bg = level.transform.Find("Button/Background").gameObject.GetComponent<UISprite>();
            if (l.modeType == KGameMode.ModeType.Distance)
            {
                if (l.subModeType == KGameMode.SubModeType.Collect)
                {
                    bg.spriteName = "yellowLevel";
                    label.color = yellowFontColor;
                }
                else if (l.subModeType == KGameMode.SubModeType.Player)
                {
                    bg.spriteName = "greenLevel";
                    label.color = greenFontColor;
                }
            }
            else if (l.modeType == KGameMode.ModeType.Timer)
            {
                if (l.subModeType == KGameMode.SubModeType.Collect)
                {
                    bg.spriteName = "blueLevel";
                    label.color = blueFontColor;
                }
                else if (l.subModeType == KGameMode.SubModeType.Score)
                {
                    bg.spriteName = "pinkLevel";
                    label.color = pinkFontColor;
                }
                else if (l.subModeType == KGameMode.SubModeType.Distance)
                {
                    bg.spriteName = "timeDistanceLevel";
                    label.color = purpleFontColor;
                }
            }
        }
        else
        {
            level = TransformUtils.Instantiate(lockedLevel, map) as GameObject;
            label = level.transform.Find("Button/Label").gameObject.GetComponent<UILabel>();
        }
        label.text = l.displayName;
        level.name = l.levelName;
        level.transform.localPosition = levelPosArr[i];
        levels.Add(level);
        // Slots 30 and up are built and added to levels but start inactive.
        if (i > 29)
        {
            level.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fixed six entries; RefreshLevelName reads indexes 0-5.
    /// </summary>
    GameObject[] endlevels = new GameObject[6];

    /// <summary>
    /// Builds the endless button for slot i and stores it in endlevels[i]. The label shows the
    /// matching product's currentItemLevel plus one, so an item level of 2 reads "LV.3". Unlocked
    /// slots get a particle effect once; the uncompleted "level 2001" also gets the tap hint.
    /// </summary>
    void CreateEndlessIcon(ref KLevel l, int i)
    {
        level = TransformUtils.Instantiate(endlessLevel, map) as GameObject;
        UILabel label = level.transform.Find("Button/Label").gameObject.GetComponent<UILabel>();
        endlevels[i] = level;

        UISprite bg = level.transform.Find("Button/Background").gameObject.GetComponent<UISprite>();
        bg.spriteName = "endlessIcon";
        bg.MakePixelPerfect();
        // Sets levelPro as a side effect; if no product matches, levelPro keeps whatever the
        // previous call left there.
        SetEndlessLv(l);
        // Unity's boolean test on the product guards the case where no match has ever been found.
        if (levelPro)
        {
            label.text = l.displayName + "LV." + (levelPro.currentItemLevel + 1).ToString();
        }
        level.name = l.levelName;
        level.transform.localPosition = endlessPosArr[i];
        if (l.unLocked)
        {
            if (_endFx[i] == null)
            {
                Vector3 pos = endlessPosArr[i];
                // With fxOffSetX 10 and fxOffSetY 20, the effect anchor moves 101 units right and
                // 15 units down from the button position.
                pos.x += (fxOffSetX * 6 + 41);
                pos.y -= (fxOffSetY - 5);
                endlessT[i].localPosition = pos;
                _endFx[i] = TransformUtils.Instantiate(endlessFx, endlessT[i]) as GameObject;
                // Ties the effect's render queue to the background widget so that the particles
                // layer correctly against the NGUI button.
                NGUIUtils.RefreshRQByWidget(bg.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.BACK, _endFx[i] as GameObject);
            }
            if(!l.completed)
            {
                if (l.levelName == "level 2001")
                {
                    UISprite tap = (TransformUtils.Instantiate(tapSprite, bg.transform) as GameObject).GetComponent<UISprite>();
                    tap.depth = -6;
                }
            }
        }
    }

    /// <summary>
    /// Maps an endless display name to an item key, then scans levelIPArr for a product with that
    /// itemName and stores it in levelPro.
    /// </summary>
    void SetEndlessLv(KLevel l)
    {
        string levelName;
        switch (l.displayName)
        {
            case "无尽模式灵水村":
                {
                    levelName = "lingshuicun";
                    break;
                }
            case "无尽模式沙坡头":
                {
                    levelName = "shapotou";
                    break;
                }
            case "无尽模式普者黑":
                {
                    levelName = "puzhehei";
                    break;
                }
            case "无尽模式鸡鸣岛":
                {
                    levelName = "jimingdao";
                    break;
                }
            case "无尽模式白寺村":
                {
                    levelName = "baisicun";
                    break;
                }
            case "无尽模式雪乡":
                {
                    levelName = "xuexiang";
                    break;
                }
            default:
                {
                    levelName = string.Empty;
                    break;
                }
        }
        // The loop does not stop at a match, so the last matching product wins.
        for (int i = 0; i < levelIPArr.Length; i++)
        {
            if (levelIPArr[i].itemName == levelName)
            {
                levelPro = levelIPArr[i];
            }
        }
    }

    /// <summary>
    /// Takes an item key, looks up the endless KLevel by its fixed level name, and rewrites the
    /// matching button label in the same "LV." format as CreateEndlessIcon. The six keys map in
    /// order to endlevels 0-5 and need LoadLevel to have filled that array first.
    /// </summary>
    public void RefreshLevelName(string levelname)
    {
        KLevel curr;
        GameObject endless;
        switch (levelname)
        {
            case "lingshuicun":
                {
                    curr = KLevelManager.Instance.GetLevelByName("level 2001");
                    endless = endlevels[0] as GameObject;
                    break;
                }
            case "shapotou":
                {
                    curr = KLevelManager.Instance.GetLevelByName("level 2002");
                    endless = endlevels[1] as GameObject;
                    break;
                }
            case "puzhehei":
                {
                    curr = KLevelManager.Instance.GetLevelByName("level 2004");
                    endless = endlevels[2] as GameObject;
                    break;
                }
            case "jimingdao":
                {
                    curr = KLevelManager.Instance.GetLevelByName("level 2005");
                    endless = endlevels[3] as GameObject;
                    break;
                }
            case "baisicun":
                {
                    curr = KLevelManager.Instance.GetLevelByName("level 2006");
                    endless = endlevels[4] as GameObject;
                    break;
                }
            case "xuexiang":
                {
                    curr = KLevelManager.Instance.GetLevelByName("level 2007");
                    endless = endlevels[5] as GameObject;
                    break;
                }
            default:
                {
                    curr = null;
                    endless = null;
                    break;
                }
        }
        for (int i = 0; i < levelIPArr.Length; i++)
        {
            if (levelIPArr[i].itemName == levelname)
            {
                levelPro = levelIPArr[i];
            }
        }
        UILabel label = endless.transform.Find("Button/Label").gameObject.GetComponent<UILabel>();
        // The item level is shown plus one, as in CreateEndlessIcon.
        label.text = curr.displayName + "LV." + (levelPro.currentItemLevel + 1).ToString();
    }
    /// <summary>
    /// Items of the "endlessLevel" group; levelIPArr holds the same items cast to KItemProduct, and
    /// levelPro is the one last matched.
    /// </summary>
    KItem[] levelIArr;
    KItemProduct[] levelIPArr;
    KItemProduct levelPro;

    /// <summary>
    /// Builds the map and chooses the arrival popup. The steps run in this order: cache endless
    /// products; on the first map, show the zoo hint and build endless buttons; create each slot's
    /// button and avatars; swipe to the prepared level when returning through Next; pick at most
    /// one popup branch; then finish trial clothing and open the skills widget if it is pending.
    /// </summary>
    void LoadLevel()
    {
        levelIArr = KItemManager.Instance.GetItemGroup("endlessLevel").items;
        levelIPArr = new KItemProduct[levelIArr.Length];
        for (int i = 0; i < levelIArr.Length; i++)
        {
            // The as-cast yields null for any item in the group that is not a KItemProduct.
            levelIPArr[i] = levelIArr[i] as KItemProduct;
        }
        if (levelStartIndex == 0)
        {
            // The zoo button's Sprite child stays visible until hasGoToMovieSence is set.
            Transform sprite = zooButton.FindChild("Sprite");
            if (sprite != null)
            {
                if (!KConfig.Instance.hasGoToMovieSence)
                {
                    sprite.gameObject.SetActive(true);
                }
                else
                {
                    sprite.gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < endlessPosArr.Length; i++)
            {
                // Endless levels are the last endlessPosArr.Length entries of the level list; with
                // 200 levels and 6 slots, indexes 194-199 are used.
                KLevel l = KLevelManager.Instance.levels[KLevelManager.Instance.levels.Length - endlessPosArr.Length + i];
                CreateEndlessIcon(ref l, i);
            }
        }
        for (int i = 0; i < levelPosArr.Length; i++)
        {
            // Slot i shows levels[i + levelStartIndex], so with levelStartIndex 30, slot 0 shows
            // levels[30].
            KLevel l = KLevelManager.Instance.levels[i + levelStartIndex];
            CreateLevelIcon(ref l, i);
            PushIconInit(ref l, i);
        }

        // Second pass, run after all buttons exist. When returning through Next, the button whose
        // level equals prepareLevelName is found by parsing its displayName as a number: "12"
        // gives levels[11].
        for (int i = 0; i < levelPosArr.Length; i++)
        {
            KLevel l = KLevelManager.Instance.levels[i + levelStartIndex];
            int index;
            if (l.unLocked && !l.completed && !(KLaunch.bTapNextToReturnMapUI))
            {
                index = KConfig.MyParse(l.displayName) - 1;
            }
            else if(KLaunch.bTapNextToReturnMapUI && l.levelName.Equals(KLaunch.prepareLevelName))
            {
                index = KConfig.MyParse(l.displayName) - 1;
                DragController.instance.SwipeMap(levels[index]);
            }
        }

        // Returning through Next starts with particles enabled, while a plain arrival starts with
        // them off. When level 7 is completed but level 8 is not and the guide has not been shown,
        // every popup is skipped so that Update can show that guide instead.
        if (KLaunch.bTapNextToReturnMapUI)
        {
            if (!KConfig.Instance.bAlreadyShowLevel7Guide)
            {
                KLevel level7 = KLevelManager.Instance.GetLevelByName("level 7");
                KLevel level8 = KLevelManager.Instance.GetLevelByName("level 8");
                if (level7.completed && !level8.completed)
                {

                }
                else
                {
                    shouldPlayParticle = true;
                    // Priority order: sale popup, then clothing-trial gift, then trial expiry when
                    // onRollClothTimes is 4, then the endless notice or the unlock flow. Each of
                    // the first three sets hasShowTheFree and turns particles off.
                    if (KConfig.Instance.showSecKill || KConfig.Instance.showBuyPlayer)
                    {
                        // Both flags, or showBuyPlayer alone, open the activity widget with the
                        // current cost of "gemPack 2"; showSecKill alone opens the seckill
                        // announcement.
                        if (KConfig.Instance.showSecKill && KConfig.Instance.showBuyPlayer)
                        {
                            OpenActivityWidget.instance.Open(KItemManager.Instance.GetProduct("gemPack 2").currentCost.ToString());
                        }
                        else if (KConfig.Instance.showSecKill)
                        {
                            AnnouncementWidget.instance.OpenSeckillActivity(string.Empty, "马上购买");
                        }
                        else if (KConfig.Instance.showBuyPlayer)
                        {
                            OpenActivityWidget.instance.Open(KItemManager.Instance.GetProduct("gemPack 2").currentCost.ToString());
                        }
                        KConfig.Instance.hasShowTheFree = true;
                        shouldPlayParticle = false;
                    }
                    else if (KConfig.Instance.showGiveCloth)
                    {
                        // The trial item is picked first so that freeClothName is filled before
                        // the notice uses it. The notice is skipped when onRollClothTimes is
                        // already 4 or when another announcement is open.
                        getRollCloth();
                        if (KConfig.Instance.onRollClothTimes != 4)
                        {
                            if (!AnnouncementWidget.instance.widget.activeSelf)
                            {
                                AnnouncementWidget.instance.ShowFreeClothNotice("获得了在更衣室免费使用3次" + KConfig.Instance.freeClothName + "的机会!", "免费使用");
                            }
                        }
                        KConfig.Instance.showGiveCloth = false;
                        KConfig.Instance.hasShowTheFree = true;
                        shouldPlayParticle = false;
                    }
                    else if (KConfig.Instance.onRollClothTimes == 4)
                    {
                        // Reverts the trial clothing before telling the player that it has ended,
                        // then resets the counter so this branch runs once.
                        rollClothBack();
                        if (!AnnouncementWidget.instance.widget.activeSelf)
                        {
                            AnnouncementWidget.instance.ShowFreeClothEndNotice("免费使用" + KConfig.Instance.freeClothName + "到期啦~", "购买");
                        }
                        KConfig.Instance.onRollClothTimes = 0;
                        KConfig.Instance.hasShowTheFree = true;
                        shouldPlayParticle = false;
                    }
                    else
                    {
                        // After one of these six levels, the endless notice is shown once,
                        // recorded in isShowEndlessNotice; on later returns the prepared level
                        // goes through UnlockJudge.
                        if (KLaunch.level != null
                            && (KLaunch.level.levelName == "level 3" || KLaunch.level.levelName == "level 33"
                                || KLaunch.level.levelName == "level 63" || KLaunch.level.levelName == "level 93"
                                || KLaunch.level.levelName == "level 128" || KLaunch.level.levelName == "level 153"))
                        {
                            if (KConfig.Instance.isShowEndlessNotice)
                            {
                                UnlockJudge(KLaunch.prepareLevelName);
                            }
                            else
                            {
                                AnnouncementWidget.instance.OpenEndlessNotice(string.Empty, "去看看", KLaunch.level);
                                KConfig.Instance.isShowEndlessNotice = true;
                                shouldPlayParticle = false;
                            }
                        }
                        else if (!KConfig.Instance.hasShowTheFree)
                        {
                            UnlockJudge(KLaunch.prepareLevelName);
                        }
                        
                    }

                }
            }
            else
            {
                // Same popup chain as above, taken when the level-7 guide has already been shown.
                shouldPlayParticle = true;
                if (KConfig.Instance.showSecKill || KConfig.Instance.showBuyPlayer)
                {
                    if (KConfig.Instance.showSecKill && KConfig.Instance.showBuyPlayer)
                    {
                        OpenActivityWidget.instance.Open(KItemManager.Instance.GetProduct("gemPack 2").currentCost.ToString());
                    }
                    else if (KConfig.Instance.showSecKill)
                    {
                        AnnouncementWidget.instance.OpenSeckillActivity(string.Empty, "马上购买");
                    }
                    else if (KConfig.Instance.showBuyPlayer)
                    {
                        OpenActivityWidget.instance.Open(KItemManager.Instance.GetProduct("gemPack 2").currentCost.ToString());
                    }
                    KConfig.Instance.hasShowTheFree = true;
                    shouldPlayParticle = false;
                }
                else if (KConfig.Instance.showGiveCloth)
                {
                    getRollCloth();
                    if (KConfig.Instance.onRollClothTimes != 4)
                    {
                        if (!AnnouncementWidget.instance.widget.activeSelf)
                        {
                            AnnouncementWidget.instance.ShowFreeClothNotice("获得了在更衣室免费使用3次" + KConfig.Instance.freeClothName + "的机会!", "免费使用");
                        }
                    }
                    KConfig.Instance.showGiveCloth = false;
                    KConfig.Instance.hasShowTheFree = true;
                    shouldPlayParticle = false;
                }
                else if (KConfig.Instance.onRollClothTimes == 4)
                {
                    rollClothBack();
                    if (!AnnouncementWidget.instance.widget.activeSelf)
                    {
                        AnnouncementWidget.instance.ShowFreeClothEndNotice("免费使用" + KConfig.Instance.freeClothName + "到期啦~", "购买");
                    }
                    KConfig.Instance.onRollClothTimes = 0;
                    KConfig.Instance.hasShowTheFree = true;
                    shouldPlayParticle = false;
                }
                else
                {
                    if (KLaunch.level != null
                        && (KLaunch.level.levelName == "level 3" || KLaunch.level.levelName == "level 33"
                            || KLaunch.level.levelName == "level 63" || KLaunch.level.levelName == "level 93"
                            || KLaunch.level.levelName == "level 128" || KLaunch.level.levelName == "level 153"))
                    {
                        if (KConfig.Instance.isShowEndlessNotice)
                        {
                            UnlockJudge(KLaunch.prepareLevelName);
                        }
                        else
                        {
                            AnnouncementWidget.instance.OpenEndlessNotice(string.Empty, "去看看", KLaunch.level);
                            KConfig.Instance.isShowEndlessNotice = true;
                            shouldPlayParticle = false;
                        }
                    }
                    else if (!KConfig.Instance.hasShowTheFree)
                    {
                        UnlockJudge(KLaunch.prepareLevelName);
                    }
                   
                }
            }
        }
        else
        {
            // A plain arrival never calls UnlockJudge; it can only show popups or the one-time
            // endless notice.
            shouldPlayParticle = false;
            if (!KConfig.Instance.bAlreadyShowLevel7Guide)
            {
                KLevel level7 = KLevelManager.Instance.GetLevelByName("level 7");
                KLevel level8 = KLevelManager.Instance.GetLevelByName("level 8");
                if (level7.completed && !level8.completed)
                {

                }
                else
                {

                    if (KConfig.Instance.showSecKill || KConfig.Instance.showBuyPlayer)
                    {
                        if (KConfig.Instance.showSecKill && KConfig.Instance.showBuyPlayer)
                        {
                            OpenActivityWidget.instance.Open(KItemManager.Instance.GetProduct("gemPack 2").currentCost.ToString());
                        }
                        else if (KConfig.Instance.showSecKill)
                        {
                            AnnouncementWidget.instance.OpenSeckillActivity(string.Empty, "马上购买");
                        }
                        else if (KConfig.Instance.showBuyPlayer)
                        {
                            OpenActivityWidget.instance.Open(KItemManager.Instance.GetProduct("gemPack 2").currentCost.ToString());
                        }
                        KConfig.Instance.hasShowTheFree = true;
                        shouldPlayParticle = false;
                    }
                    else if (KConfig.Instance.showGiveCloth)
                    {
                        getRollCloth();
                        if (KConfig.Instance.onRollClothTimes != 4)
                        {
                            if (!AnnouncementWidget.instance.widget.activeSelf)
                            {
                                AnnouncementWidget.instance.ShowFreeClothNotice("获得了在更衣室免费使用3次" + KConfig.Instance.freeClothName + "的机会!", "免费使用");
                            }
                        }
                        KConfig.Instance.showGiveCloth = false;
                        KConfig.Instance.hasShowTheFree = true;
                        shouldPlayParticle = false;
                    }
                    else if (KConfig.Instance.onRollClothTimes == 4)
                    {
                        rollClothBack();
                        if (!AnnouncementWidget.instance.widget.activeSelf)
                        {
                            AnnouncementWidget.instance.ShowFreeClothEndNotice("免费使用" + KConfig.Instance.freeClothName + "到期啦~", "购买");
                        }
                        KConfig.Instance.onRollClothTimes = 0;
                        KConfig.Instance.hasShowTheFree = true;
                        shouldPlayParticle = false;
                    }
                    else
                    {
                        if (KLaunch.level != null)
                        {
                            if (KLaunch.level.levelName == "level 3" || KLaunch.level.levelName == "level 33"
                                || KLaunch.level.levelName == "level 63" || KLaunch.level.levelName == "level 93"
                                || KLaunch.level.levelName == "level 128" || KLaunch.level.levelName == "level 153")
                            {
                                if (!KConfig.Instance.isShowEndlessNotice)
                                {
                                    AnnouncementWidget.instance.OpenEndlessNotice(string.Empty, "去看看", KLaunch.level);
                                    KConfig.Instance.isShowEndlessNotice = true;
                                }
                            }
                        }
                    }

                }
            }
            else
            {

                if (KConfig.Instance.showSecKill || KConfig.Instance.showBuyPlayer)
                {
                    if (KConfig.Instance.showSecKill && KConfig.Instance.showBuyPlayer)
                    {
                        OpenActivityWidget.instance.Open(KItemManager.Instance.GetProduct("gemPack 2").currentCost.ToString());
                    }
                    else if (KConfig.Instance.showSecKill)
                    {
                        AnnouncementWidget.instance.OpenSeckillActivity(string.Empty, "马上购买");
                    }
                    else if (KConfig.Instance.showBuyPlayer)
                    {
                        OpenActivityWidget.instance.Open(KItemManager.Instance.GetProduct("gemPack 2").currentCost.ToString());
                    }
                    KConfig.Instance.hasShowTheFree = true;
                    shouldPlayParticle = false;
                }
                else if (KConfig.Instance.showGiveCloth)
                {
                    getRollCloth();
                    if (KConfig.Instance.onRollClothTimes != 4)
                    {
                        if (!AnnouncementWidget.instance.widget.activeSelf)
                        {
                            AnnouncementWidget.instance.ShowFreeClothNotice("获得了在更衣室免费使用3次" + KConfig.Instance.freeClothName + "的机会!", "免费使用");
                        }
                    }
                    KConfig.Instance.showGiveCloth = false;
                    KConfig.Instance.hasShowTheFree = true;
                    shouldPlayParticle = false;
                }
                else if (KConfig.Instance.onRollClothTimes == 4)
                {
                    rollClothBack();
                    if (!AnnouncementWidget.instance.widget.activeSelf)
                    {
                        AnnouncementWidget.instance.ShowFreeClothEndNotice("免费使用" + KConfig.Instance.freeClothName + "到期啦~", "购买");
                    }
                    KConfig.Instance.onRollClothTimes = 0;
                    KConfig.Instance.hasShowTheFree = true;
                    shouldPlayParticle = false;
                }
                else
                {
                    if (KLaunch.level != null)
                    {
                        if (KLaunch.level.levelName == "level 3" || KLaunch.level.levelName == "level 33"
                            || KLaunch.level.levelName == "level 63" || KLaunch.level.levelName == "level 93"
                            || KLaunch.level.levelName == "level 128" || KLaunch.level.levelName == "level 153")
                        {
                            if (!KConfig.Instance.isShowEndlessNotice)
                            {
                                AnnouncementWidget.instance.OpenEndlessNotice(string.Empty, "去看看", KLaunch.level);
                                KConfig.Instance.isShowEndlessNotice = true;
                            }
                        }
                    }
                }
            }
        }

        // Set by any earlier popup, even in a previous visit, this keeps arrival particles off.
        if (KConfig.Instance.hasShowTheFree)
        {
            shouldPlayParticle = false;
        }

        // The expiry branch resets the counter to 0, so this only fires when that branch was not
        // reached, for example when a sale popup or the level-7 guide case took priority.
        if (KConfig.Instance.onRollClothTimes == 4)
        {
            rollClothBack();
        }

        // One-shot request: opens the skill upgrade widget for KLevelManager.Instance.loadLevel
        // and clears the flag.
        if(KLaunch.bTapToCharacterSkill)
        {
            SkillsUpgradWidget.instance.Open(KLevelManager.Instance.loadLevel);
            KLaunch.bTapToCharacterSkill = false;
        }
    }

    /// <summary>
    /// Runs only while logged in with ranking data. For slot i it creates a collider named after
    /// levelNumber, places avatars of other users whose score equals this levelNumber, and places
    /// the user's own avatar. The own avatar goes either at the previous lastLevel slot, then
    /// pushed forward, or at the current unlocked level.
    /// </summary>
    void PushIconInit(ref KLevel l, int i)
    {
        //推动头像 推动和进入下一关卡
        if (KSocialManager.Instance.GetLoginState())
        {
            if (KSocialManager.Instance.m_listRankingsSteps.Count > 0)
            {
                bool flag = false;
                // The own avatar must move: with lastLevel 4, levelStartIndex 0 and levelNumber 5,
                // flag is true, the avatar is created at slot 3 (level 4) and then pushed to level
                // 5.
                if (l.unLocked && !l.completed && l.levelNumber - levelStartIndex > lastLevel && lastLevel != -1)
                {
                    flag = true;
                }
                GameObject iconCollider = TransformUtils.Instantiate(playerIconColliderPrefab, map) as GameObject;
                switch (iconPosArr[i])
                {
                    case iconPos.left:
                        iconCollider.transform.localPosition = levelPosArr[i] + leftIconPos;
                        break;
                    case iconPos.right:
                        iconCollider.transform.localPosition = levelPosArr[i] + rightIconPos;
                        break;
                    case iconPos.up:
                        iconCollider.transform.localPosition = levelPosArr[i] + upIconPos;
                        break;
                    case iconPos.down:
                        iconCollider.transform.localPosition = levelPosArr[i] + downIconPos;
                        break;
                }

                iconCollider.name = (l.levelNumber).ToString();
                for (int j = 0; j < KSocialManager.Instance.m_listRankingsSteps.Count; j++)
                {
                    KSocialManager.CRankingsInfo info = KSocialManager.Instance.m_listRankingsSteps[j];
                    // Writes back into the shared ranking entry, so a zero score places that user
                    // on level 1 for this slot and for every slot after it.
                    if (info.m_userScore == "0")
                    {
                        info.m_userScore = "1";
                    }
                    if (info.m_userID != KSocialManager.Instance.m_userInfo.m_userID)
                    {
                        // The score is parsed as a level number and compared with the absolute
                        // levelNumber, while the avatar goes to slot i.
                        if (KConfig.MyParse(info.m_userScore) == l.levelNumber)
                        {
                            CreatePlayerIcon(i, info);
                        }
                    }
                    else
                    {
                        if (flag)
                        {
                            CreatePlayerIcon(lastLevel - 1, info);
                        }
                        else if (l.unLocked && !l.completed)
                        {
                            // Converts an absolute level to a slot: levelNumber 35 with
                            // levelStartIndex 30 gives slot 4.
                            CreatePlayerIcon(l.levelNumber - 1 - levelStartIndex, info);
                        }
                    }
                }

                // When two or more avatars share the level, gives the front one the stacked
                // border.
                CheckBorderByLevel(l.levelNumber);

                if (flag)
                {
                    PushMyIcon();
                }

            }
        }
    }

    /// <summary>
    /// With two or more avatars at the level (max index above 0), the front avatar at index 0 gets
    /// "playerIconBorder1"; OpenPlayerIcons restores "playerIconBorder".
    /// </summary>
    void CheckBorderByLevel(int level)
    {
        if (GetPlayerIconMaxIndex(level) > 0)
        {
            foreach (PlayerIcon p in playerIconList)
            {
                if (p.level == level && p.index == 0)
                {
                    p.border.spriteName = "playerIconBorder1";
                    p.border.MakePixelPerfect();
                }
            }
        }
    }

    /// <summary>
    /// Locks input, then reorders the stacks. At the own level, avatars behind move forward by one
    /// and the one reaching 0 becomes visible; at the next level, every avatar moves back by one.
    /// The own avatar is tweened to levelPosArr[myIcon.level], and because level is 1-based that is
    /// the next slot; with level 4 it moves to slot 4 and level becomes 5.
    /// </summary>
    void PushMyIcon()
    {
        lockFlag = true;
        DragController.usable = false;
        foreach (PlayerIcon p in playerIconList)
        {
            if (p.level == myIcon.level && p.index > 0)
            {
                p.index--;
                if (p.index == 0)
                {
                    p.icon.alpha = 1;
                    p.border.alpha = 1;
                }
            }
            else if (p.level == myIcon.level + 1)
            {
                p.index++;
            }
        }
        CheckBorderByLevel(myIcon.level);

        float x = levelPosArr[myIcon.level].x;
        float y = levelPosArr[myIcon.level].y;
        switch (iconPosArr[myIcon.level])
        {
            case iconPos.left:
                x += leftIconPos.x;
                y += leftIconPos.y;
                break;
            case iconPos.right:
                x += rightIconPos.x;
                y += rightIconPos.y;
                break;
            case iconPos.up:
                x += upIconPos.x;
                y += upIconPos.y;
                break;
            case iconPos.down:
                x += downIconPos.x;
                y += downIconPos.y;
                break;
        }
        iTween.MoveTo(myIcon.icon.gameObject, iTween.Hash("x", x, "y", y,
                "time", iconPushTime, "easetype", iTween.EaseType.easeOutQuad,
                "islocal", true, "oncomplete", "PushMyIconComplete", "oncompletetarget", this.gameObject));

        myIcon.level++;
        // Keeps the persisted map progress in step with the avatar so the next visit does not push
        // again.
        lastLevel++;
    }

    /// <summary>
    /// iTween completion target for PushMyIcon. It unlocks input, hides the avatar now at index 1
    /// on the new level, refreshes that level's border, and when returning through Next opens the
    /// prepare widget for nextLevel.
    /// </summary>
    public void PushMyIconComplete()
    {
        lockFlag = false;
        DragController.usable = true;
        foreach (PlayerIcon p in playerIconList)
        {
            if (p.level == myIcon.level && p.index == 1)
            {
                p.border.alpha = 0;
                p.icon.alpha = 0;
            }
        }
        CheckBorderByLevel(myIcon.level);

        if (KLaunch.bTapNextToReturnMapUI)
        {
            NewPrepareWidget.instance.Open(KLevelManager.Instance.nextLevel);
        }
    }

    /// <summary>
    /// Places an avatar at slot index with the side offset and loads its texture from the user's
    /// head URL. Its stack index is the level's current maximum plus one, so the first avatar gets
    /// 0 because an empty level reports -1. Avatars behind the front are hidden, and the user's own
    /// avatar is kept in myIcon.
    /// </summary>
    void CreatePlayerIcon(int index, KSocialManager.CRankingsInfo info)
    {
        PlayerIcon a = new PlayerIcon();
        GameObject icon = TransformUtils.Instantiate(PlayerIconPrefab, map) as GameObject;
        switch (iconPosArr[index])
        {
            case iconPos.left:
                icon.transform.localPosition = levelPosArr[index] + leftIconPos;
                break;
            case iconPos.right:
                icon.transform.localPosition = levelPosArr[index] + rightIconPos;
                break;
            case iconPos.up:
                icon.transform.localPosition = levelPosArr[index] + upIconPos;
                break;
            case iconPos.down:
                icon.transform.localPosition = levelPosArr[index] + downIconPos;
                break;
        }

        a.border = icon.transform.Find("IconBorder").GetComponent<UISprite>();
        a.icon = icon.GetComponent<UITexture>();
        a.icon.mainTexture = KSocialManager.Instance.GetTextureByUrl(info.m_userHeadUrl);
        a.level = index + 1;
        a.index = GetPlayerIconMaxIndex(index + 1) + 1;
        if (a.index > 0)
        {
            a.border.alpha = 0;
            a.icon.alpha = 0;
        }
        playerIconList.Add(a);
        if (info.m_userID == KSocialManager.Instance.m_userInfo.m_userID)
        {
            myIcon = a;
        }
    }

    /// <summary>
    /// Highest stack index at a 1-based level, or -1 when no avatar is there; one avatar gives 0.
    /// </summary>
    int GetPlayerIconMaxIndex(int level)
    {
        int i = -1;
        if (playerIconList.Count > 0)
        {
            foreach (PlayerIcon p in playerIconList)
            {
                if (p.level == level)
                {
                    if (p.index > i)
                    {
                        i = p.index;
                    }
                }
            }
        }
        return i;
    }

    /// <summary>
    /// Resting y of avatars at a 1-based level: the y of slot level-1 plus the y of its side
    /// offset.
    /// </summary>
    float GetIconBaseY(int level)
    {
        float y = levelPosArr[level - 1].y;
        switch (iconPosArr[level - 1])
        {
            case iconPos.left:
                y += leftIconPos.y;
                break;
            case iconPos.right:
                y += rightIconPos.y;
                break;
            case iconPos.up:
                y += upIconPos.y;
                break;
            case iconPos.down:
                y += downIconPos.y;
                break;
        }
        return y;
    }

    /// <summary>
    /// Only acts with two or more avatars. It shows them all, restores the plain border, and tweens
    /// each to base y plus iconOpenYArr[index]; with three entries, index 5 uses entry 2.
    /// </summary>
    public void OpenPlayerIcons(int level)
    {
        if (GetPlayerIconMaxIndex(level) > 0)
        {
            foreach (PlayerIcon p in playerIconList)
            {
                if (p.level == level)
                {
                    p.border.alpha = 1;
                    p.icon.alpha = 1;
                    if (p.border.spriteName == "playerIconBorder1")
                    {
                        p.border.spriteName = "playerIconBorder";
                        p.border.MakePixelPerfect();
                    }

                    float y = GetIconBaseY(level);
                    int openIndex = p.index < iconOpenYArr.Length ? p.index : iconOpenYArr.Length - 1;
                    iTween.MoveTo(p.icon.gameObject, iTween.Hash("y", iconOpenYArr[openIndex] + y,
                        "time", iconOpenTime, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
                }
            }
        }
    }

    /// <summary>
    /// Tweens every avatar at the level back to its resting y. Only the front avatar's tween
    /// carries the completion callback, and closeLevel records the level for it.
    /// </summary>
    public void ClosePlayerIcons(int level)
    {
        if (GetPlayerIconMaxIndex(level) >= 0)
        {
            foreach (PlayerIcon p in playerIconList)
            {
                if (p.level == level)
                {
                    float y = GetIconBaseY(level);
                    if (p.index == 0)
                    {
                        closeLevel = level;
                        iTween.MoveTo(p.icon.gameObject, iTween.Hash("y", y,
                            "time", iconOpenTime, "islocal", true, "easetype", iTween.EaseType.easeInQuad,
                            "oncomplete", "ClosePlayerIconsComplete", "oncompletetarget", this.gameObject));
                    }
                    else
                    {
                        iTween.MoveTo(p.icon.gameObject, iTween.Hash("y", y,
                            "time", iconOpenTime, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the avatars behind the front again and restores the stacked border; calling
    /// CheckBorderByLevel once per matching avatar gives the same result each time.
    /// </summary>
    public void ClosePlayerIconsComplete()
    {
        foreach (PlayerIcon p in playerIconList)
        {
            if (p.level == closeLevel)
            {
                CheckBorderByLevel(closeLevel);
                if (p.index > 0)
                {
                    p.border.alpha = 0;
                    p.icon.alpha = 0;
                }
            }
        }
    }

    #region Exit and Back

    /// <summary>
    /// The two map scenes keep separate lastLevel slots, so moving between them keeps each map's
    /// avatar progress.
    /// </summary>
    public void Go2Zoo()
    {
        KLaunch.LoadLevel("levelMap 2");
    }

    public void Back2Map()
    {
        KLaunch.LoadLevel("levelMap 1");
    }

    /// <summary>
    /// Blocked while lockFlag is set; Awake shows this button only when version is 0.
    /// </summary>
    public void ShowCommunity()
    {
        if (lockFlag == false)
        {
            KPlatform.Instance.Show91Community();
        }
    }
	
    /// <summary>
    /// Click handler added in OnEnable: opens the activity widget, selects entry 12 and scrolls its
    /// content 600 units up.
    /// </summary>
    void OpenFreeOTT(GameObject button)
    {
        ActivityWidget.instance.Open();
        UIScrollView activityScroll = ActivityWidget.instance.theScrollView.GetComponent<UIScrollView>();
        ActivityWidget.instance.buttonTouched_12();
        if (activityScroll != null)
        {
            Vector3 moveToPos = new Vector3(0, 600, 0);
            activityScroll.MoveRelative(moveToPos);
        }
    }
    #endregion



    #region Overrides

    /// <summary>
    /// Registers this as NGUIController.instance and allocates _endFx to match endlessPosArr. The
    /// vote and activity buttons are switched by online config; values other than "true" or "false"
    /// leave them as authored. It then plays music, shows the community button only for version 0,
    /// requests the interstitial and records currMap.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        NGUIController.instance = this;
        _endFx = new GameObject[endlessPosArr.Length];
        for (int i = 0; i < _endFx.Length; i++)
        {
            _endFx[i] = null;
        }

        string voteButtonSwitch = KPlatform.Instance.GetOnlineConfig("showVoteButton:true");
        if (voteButtonSwitch.Equals("false"))
        {
            voteButton.SetActive(false);
        }
        else if (voteButtonSwitch.Equals("true"))
        {
            voteButton.SetActive(true);
        }

        string actionButtonSwitch = KPlatform.Instance.GetOnlineConfig("activityButtonSwitch:true");
        if (actionButtonSwitch.Equals("false"))
        {
            activityButton.SetActive(false);
        }
        else if (actionButtonSwitch.Equals("true"))
        {
            activityButton.SetActive(true);
        }

        KSoundManager.PlayMusic(music, false);
        if ((int)KConfig.Instance.version == 0)
        {
            communityBtn.SetActive(true);
        }
        else
        {
            communityBtn.SetActive(false);
        }

        KPlatform.Instance.MapPlaqueAD();  //弹出插屏

        currMap = Application.loadedLevelName;
    }

    /// <summary>
    /// Set each frame by Update: true once the free-reward countdown reaches zero.
    /// </summary>
    [HideInInspector]
    public bool isNext =false;
    public GameObject freeOTTButton;
    UILabel freeOTTTime;
    Transform freeMark;
    UISprite zooSprite;
    /// <summary>
    /// Stored getOTTTime plus one day; the target of the countdown in Update.
    /// </summary>
    System.DateTime nextDay;

    /// <summary>
    /// Latches that make each ActivitySwitch scroll offset apply only once per instance.
    /// </summary>
    bool flag;
    bool flag1;
    bool hasShowSwitchAnimation;
    bool bAlreadyDistinguishGuide;

    /// <summary>
    /// Runs before Start, so the label, mark and sprite that Update uses are in place before the
    /// first frame.
    /// </summary>
    void OnEnable()
    {
        if ((int)KConfig.Instance.version == 0)
        {
            KPlatform.Instance.ShowND91ToolBar(true);
        }

        freeOTTTime = freeOTTButton.GetComponentInChildren<UILabel>();
        freeMark = freeOTTButton.transform.Find("mark");
        zooSprite = zooButton.GetComponent<UISprite>();
        UIEventListener.Get(freeOTTButton).onClick += OpenFreeOTT;

    }

    KItemProduct infiniteHealth;
    KItemProduct basket;
    KItemProduct clock;
    KItemProduct magnet;
    KItemProduct bottle;

    /// <summary>
    /// When the hidden infinite-health item's currentCount is -1, buys one each of "nonCProps"
    /// items 0, 1 and 3 unless their own count is already -1, reloading the item manager between
    /// purchases. A purchased bottle then buys one more of item 0.
    /// </summary>
    void checkInfiniteHealth()
    {
        infiniteHealth = (KItemProduct)KItemManager.Instance.GetItemGroup("hiddenItem").items[0];
        basket = (KItemProduct)KItemManager.Instance.GetItemGroup("nonCProps").items[0];

        if (infiniteHealth.currentCount == -1)
        {
            if (basket.currentCount != -1)
                basket.Buy(1);
            KItemManager.Instance.Reload();
            clock = (KItemProduct)KItemManager.Instance.GetItemGroup("nonCProps").items[1];
            if (clock.currentCount != -1)
                clock.Buy(1);
            KItemManager.Instance.Reload();
            magnet = (KItemProduct)KItemManager.Instance.GetItemGroup("nonCProps").items[3];
            if (magnet.currentCount != -1)
                magnet.Buy(1);
            KItemManager.Instance.Reload();
        }
        bottle = KItemManager.Instance.GetProduct("bottle");
        if (bottle.purchased)
        {
            basket.Buy(1);
        }
    }

    /// <summary>
    /// Order matters here. The levels list and the first-day timestamp come before nextDay is
    /// parsed, LoadLevel fills levels and _totalStars before the star total is stored, and
    /// DragController.CreateLevels runs after the buttons exist. The rest sets up vote and activity
    /// popups, effects, life labels, the free-gem button, random ads and the jump panel arrows.
    /// </summary>
    void Start()
    {
        levels = new List<GameObject>();
        levelArrayLength = levelPosArr.Length;
        //因为做了插屏广告，如果玩家是第一次在地图，就要把最近一次领取巧克粉的时间设置成当天
        if (!KConfig.Instance.hasAddOTTTime)
        {
            getOTTFirstDay();
            KConfig.Instance.hasAddOTTTime = true;
        }
        // Reads the date written by getOTTFirstDay, stored in the current culture's short date
        // format.
        nextDay = System.DateTime.Parse(KGameState.GetString("getOTTTime")).AddDays(1);
        
        if (KConfig.Instance.version == KConfig.versionEnum.wp8)
        {
            voteButton.SetActive(false);
        }
        Debug.Log(Application.persistentDataPath);
        Debug.Log(Application.temporaryCachePath);
        ActivityWidget.hasShowActivity = false;
        LoadLevel();
        // Only the first map writes allStars, since other maps build only their own slots.
        if (levelStartIndex == 0)
        {
            if(KConfig.Instance.allStars != _totalStars)
            {
                KConfig.Instance.allStars = _totalStars;
            }
        }
        if (KConfig.Instance.version != KConfig.versionEnum.wp8)
        {
            // Other platforms read the vote duration, activity switch and vote switch
            // synchronously; the iOS variants only request these parameters, and nothing here acts
            // on the results.
            if (KConfig.Instance.version != KConfig.versionEnum.ios && KConfig.Instance.version != KConfig.versionEnum.ios91)
            {
                string dura = KPlatform.Instance.GetOnlineConfig("voteAnnoucementDuration:true");

					// An empty config value falls back to a one-day vote interval.
					if (dura != string.Empty)
					{
						VoteDuration(KConfig.MyParse(dura));
					}
					else
					{
						VoteDuration(1);
					}


					string voteSwitch = KPlatform.Instance.GetOnlineConfig("voteAnnoucementSwitch:true");
					string activitySwitch = KPlatform.Instance.GetOnlineConfig("activitySwitch:true");
					if (activitySwitch == "true")
					{
						ActivitySwitch();
					}
					if (voteSwitch == "true")
					{
						VoteSwitch();
					}

            }
            else
            {
                KPlatform.Instance.getOnlineParameters("voteAnnoucementDuration");
				KPlatform.Instance.getOnlineParameters("activitySwitch");
                KPlatform.Instance.getOnlineParameters("voteAnnoucementSwitch");
            }

        }

        bAlreadyDistinguishGuide = false;
        KConfig.Instance.bNeedToShowGuideInEquipmentScene = false;
        hasShowSwitchAnimation = false;

		if (voteButton.activeSelf)
		{
			GameObject fx = TransformUtils.Instantiate(activityFXPrefab, voteButton.transform) as GameObject;
			NGUIUtils.SetRenderQ(fx as GameObject, 1909);
		}
		
		GameObject fx1 = TransformUtils.Instantiate(zooFXPrefab, zooButton) as GameObject;
		NGUIUtils.SetRenderQ(fx1 as GameObject, 1909);
		
        _voteDataIsReady = false;
        // Starts the vote-result request; Update polls it.
        voteAsyncInterface = KCDKey.Instance.GetVote1ResultAsync();

        // Without the hidden infinite item, shows the life count and regain time; with it,
        // refreshInfiniteLT blanks both and shows the infinity sprite.
        if (!((KItemProduct)KItemManager.Instance.GetItemGroup("hiddenItem").items[0]).purchased)
        {
            lifeLabel.text = KLife.Life.ToString();
            regainTimeLabel.text = KLife.Instance.ToString();
            if (regainTimeLabel.text == "MAX")
            {
                regainTimeLabel.text = "满";
            }
            infiniteSprite.SetActive(false);
        }
        else
        {
            refreshInfiniteLT();
        }

        if (KConfig.Instance.version == KConfig.versionEnum.ios || KConfig.Instance.version == KConfig.versionEnum.ios91)
        {
            if (KConfig.Instance.isShowFreeButton)
            {
                freeGemButton.SetActive(true);
                // The mark stays on while any of the coin, gem or life watch rewards has not been
                // taken.
                if (!KConfig.Instance.hasWatchCoin || !KConfig.Instance.hasWatchGem || !KConfig.Instance.hasWatchLife)
                {
                    freeGemMark.gameObject.SetActive(true);
                }
                else
                {
                    freeGemMark.gameObject.SetActive(false);
                }
            }
        }

        // Runs after LoadLevel has created every level button.
        DragController.instance.CreateLevels();

        KConfig.Instance.isFlyMan = false;
        KConfig.Instance.isUseFly = false;


        #region 占位符
        checkInfiniteHealth();

        if (KConfig.androidChannelSelected == KConfig.ChannelName.channel_Xiaomi)
        {
            // Random.Range with ints returns 0-99. With this <= test, a value of 10 shows the ad
            // on rolls 0-10, 11 of 100, and even 0 fires once in 100.
            int xiaomiad = UnityEngine.Random.Range(0, 100);
            int switchXiaomiAD = KUtils.ToInt(KPlatform.Instance.GetOnlineConfig("xiaomiAD:0"));
            if (xiaomiad <= switchXiaomiAD)
            {
                KPlatform.Instance.xiaomiADShow();
            }
        }

        if (KConfig.androidChannelSelected == KConfig.ChannelName.channel_LianXiang)
        {
            int lenovoad = UnityEngine.Random.Range(0, 100);
            int switchLenovoAD = KUtils.ToInt(KPlatform.Instance.GetOnlineConfig("lenovoAD:0"));
            if (lenovoad <= switchLenovoAD)
            {
                KPlatform.Instance.lenovoADShow();
            }
        }

        int yumiad = UnityEngine.Random.Range(0, 100);
        int switchYuMiAD = KUtils.ToInt(KPlatform.Instance.GetOnlineConfig("yumiAD:0"));
        // With this < test, a value of 10 fires on rolls 0-9, 10 of 100, and 0 never fires.
        if (yumiad < switchYuMiAD)
        {
            KPlatform.Instance.yumiADShow();
        }

        int baidu = UnityEngine.Random.Range(0, 100);
        int switchBaiduAD = KUtils.ToInt(KPlatform.Instance.GetOnlineConfig("baiduAD:0"));
        if (baidu < switchBaiduAD)
        {
            KPlatform.Instance.OpenBaiduPause();
        }
        #endregion

        //判断按钮是否存在，防止进去魔兽世界日志错误
        if (openArrow != null && closeArrow != null)
        {
            // Both arrows bob on endless spring tweens; each jump button is wired to jumpMap.
            iTween.MoveTo(openArrow, iTween.Hash("x", -3, "time", 0.6f, "islocal", true,
                            "easetype", iTween.EaseType.spring, "looptype", iTween.LoopType.loop));

            iTween.MoveTo(closeArrow, iTween.Hash("x", -13, "time", 1.0f, "islocal", true,
                            "easetype", iTween.EaseType.spring, "looptype", iTween.LoopType.loop));
            for (int i = 0; i < jumpButtons.Length; i++)
            {
                UIEventListener.Get(jumpButtons[i]).onClick += jumpMap;
            }
        }
    }
    
    /// <summary>
    /// Once per launch (isAreadyActivity), opens the activity widget on a tab chosen by state: free
    /// reward first, then pack-rate 0, then the default. Afterwards, if level 10 is unlocked, a
    /// 31-in-100 roll may open one of up to three offers.
    /// </summary>
    public void ActivitySwitch()
    {
        if (KLaunch.isAreadyActivity == false)
        {
            ActivityWidget.hasShowActivity = true;
            ActivityWidget.instance.Open();
            UIScrollView activityScroll = ActivityWidget.instance.theScrollView.GetComponent<UIScrollView>();



            if (!KConfig.Instance.hasShowFreeOTT)
            {
                ActivityWidget.instance.buttonTouched_11();
                #region 每日优惠特价礼包显示与否的判断
                // With nothing stored, MinValue makes the day gap huge, so hasShowFreeOTT becomes
                // true; a value that fails to parse counts as today, a gap of 0.
                System.DateTime getFreeOTTTime = System.DateTime.MinValue;

                string getOTTStr = KGameState.GetString("getOTTTime");
                // Truncated to midnight so Days counts calendar days: a stored date of yesterday
                // gives 1.
                System.DateTime now = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);

                if (!string.IsNullOrEmpty(getOTTStr))
                {
                    try
                    {
                        getFreeOTTTime = System.DateTime.Parse(getOTTStr);
                    }
                    catch (Exception)
                    {
                        //解析时间异常
                        getFreeOTTTime = now;
                    }
                }

                int totalDays = now.Subtract(getFreeOTTTime).Days;

                if (totalDays >= 1)
                {
                    KConfig.Instance.hasShowFreeOTT = true;
                }
                #endregion

                if (activityScroll != null && !flag1 && KConfig.isShowActivityCode)
                {
                    Vector3 moveToPos = new Vector3(0, 376, 0);
                    activityScroll.MoveRelative(moveToPos);
                    flag1 = true;
                }


            }
            else if (KConfig.Instance.playerPackRateValue == 0)
            //1级和2级玩家第二天进入游戏显示主界面为平原族伙伴礼包
            {
                ActivityWidget.instance.buttonTouched_6();

                if (activityScroll != null && !flag && KConfig.isShowActivityCode)
                {
                    Vector3 moveToPos = new Vector3(0, 246, 0);
                    activityScroll.MoveRelative(moveToPos);
                    flag = true;
                }


            }
            else//5级玩家显示苏铁礼包
            {
                ActivityWidget.instance.buttonTouched_3();

                if (activityScroll != null && !flag && KConfig.isShowActivityCode)
                {
                    Vector3 moveToPos = new Vector3(0, 120, 0);
                    activityScroll.MoveRelative(moveToPos);
                    flag = true;
                }
            }
            KLaunch.isAreadyActivity = true;
        }


        KLevel comp = KLevelManager.Instance.GetLevelByName("level 10");
        if (KLaunch.isAreadyActivity && comp.unLocked)
        {
            KItemGift product = KItemManager.Instance.GetProduct("giftPack") as KItemGift;
            KItemGift product2 = KItemManager.Instance.GetProduct("giftPack 1") as KItemGift;

            int rd = UnityEngine.Random.Range(0, 100);
            // Range(0, 100) gives 0-99, so rolls 0-30 (31 of 100) go on to pick an offer.
            if (rd <= 30)
            {
                int i;
                List<int> ActivatedWidget = new List<int>();
                int moneyNum = 0;

                if (!KConfig.Instance.hasGetFullLife)
                {
                    moneyNum++;
                    ActivatedWidget.Add(1);
                }

                if (product.purchasable)
                {
                    moneyNum++;
                    ActivatedWidget.Add(2);
                }
                if (product2.purchasable)
                {
                    moneyNum++;
                    ActivatedWidget.Add(3);
                }

                //当前可弹出选项数
                if (moneyNum != 0)
                {

                    float num;
                    int rawPercent = UnityEngine.Random.Range(0, 100);
                    // Integer division before the float store: 3 offers give 33, with open bands
                    // (0,33), (33,66) and (66,99), so rolls of 0, 33, 66 and 99 open nothing; 2
                    // offers give 50, where 0 and 50 open nothing.
                    num = 100 / moneyNum;
                    for (i = 0; i < moneyNum; i++)
                    {
                        float start = i * num;
                        float end = ((i + 1) * num);
                        if (rawPercent > start && rawPercent < end)
                        {
                            // Offer 1 opens tab 6 and scrolls 246, offer 2 opens tab 8 and scrolls
                            // 340, and offer 3 opens tab 15 and scrolls 660.
                            switch (ActivatedWidget[i])
                            {
                                case 1:
                                    ActivityWidget.hasShowActivity = true;
                                    ActivityWidget.instance.Open();
                                    UIScrollView activityScroll = ActivityWidget.instance.theScrollView.GetComponent<UIScrollView>();
                                    ActivityWidget.instance.buttonTouched_6();
                                    if (activityScroll != null && KConfig.isShowActivityCode)
                                    {
                                        Vector3 moveToPos = new Vector3(0, 246, 0);
                                        activityScroll.MoveRelative(moveToPos);
                                    }
                                    break;
                                case 2:
                                    ActivityWidget.hasShowActivity = true;
                                    ActivityWidget.instance.Open();
                                    UIScrollView activityScroll1 = ActivityWidget.instance.theScrollView.GetComponent<UIScrollView>();
                                    ActivityWidget.instance.buttonTouched_8();
                                    if (activityScroll1 != null && KConfig.isShowActivityCode)
                                    {
                                        Vector3 moveToPos = new Vector3(0, 340, 0);
                                        activityScroll1.MoveRelative(moveToPos);
                                    }
                                    break;
                                case 3:
                                    ActivityWidget.hasShowActivity = true;
                                    ActivityWidget.instance.Open();
                                    UIScrollView activityScroll2 = ActivityWidget.instance.theScrollView.GetComponent<UIScrollView>();
                                    ActivityWidget.instance.buttonTouched_15();
                                    if (activityScroll2 != null && KConfig.isShowActivityCode)
                                    {
                                        Vector3 moveToPos = new Vector3(0, 660, 0);
                                        activityScroll2.MoveRelative(moveToPos);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }

            }
        }

    }

    /// <summary>
    /// Stores today's date, in the current culture's short date format, under getOTTTime and saves;
    /// Start parses it back to set the countdown.
    /// </summary>
    public void getOTTFirstDay()
    {
        System.DateTime now = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        KGameState.SetString("getOTTTime", now.ToShortDateString());
        KGameState.Save();
        
    }

    /// <summary>
    /// Acts only while no announcement is open. The first call shows the vote notice and stores the
    /// time. Later calls show it again once now passes the stored time plus VoteDurationTime days,
    /// default 1: stored 10:00 on day D with 2 days shows after 10:00 on D+2, then restarts the
    /// interval.
    /// </summary>
    public void VoteSwitch()
    {
        System.DateTime now = System.DateTime.Now;
        //判断有没公告弹出
        if (!AnnouncementWidget.instance.widget.activeSelf)
        {
            //判断有没弹过
            if (!KConfig.Instance.isAlreadyLoadVoteAnnouncement)
            {
                AnnouncementWidget.instance.OpenVoteNotice(string.Empty, "去看看");
                KConfig.Instance.isAlreadyLoadVoteAnnouncement = true;
                // Written with the local culture's format and read back with Convert.ToDateTime.
                KGameState.SetString("voteDuration", now.ToString());
                KGameState.Save();
            }
            else
            {
                string voteDiscription = KGameState.GetString("voteDuration");

                string duration = KGameState.GetString("VoteDurationTime");
                if (duration == string.Empty)
                {

                    this.duration = new TimeSpan(1, 0, 0, 0);
                }
                else
                {
                    this.duration = new TimeSpan(KConfig.MyParse(duration), 0, 0, 0);
                }
                DateTime laterTime1 = System.Convert.ToDateTime(voteDiscription) + this.duration;
                if (now.CompareTo(laterTime1) > 0)
                {

                    AnnouncementWidget.instance.OpenVoteNotice(string.Empty, "去看看");
                    KGameState.SetString("voteDuration", now.ToString());
                    KGameState.Save();
                }
            }
        }
    }

    private TimeSpan duration;

    /// <summary>
    /// Keeps the interval in the field and persists it as whole days; VoteSwitch reads the
    /// persisted value, so it holds across launches.
    /// </summary>
    public void VoteDuration(int dura)
    {
        duration = new TimeSpan(dura, 0, 0, 0);
        KGameState.SetString("VoteDurationTime", dura.ToString());
        KGameState.Save();
    }

    /// <summary>
    /// Blanks both life labels; an empty lifeLabel stops Update from rewriting it.
    /// </summary>
    public void refreshInfiniteLT()
    {
        lifeLabel.text = string.Empty;
        regainTimeLabel.text = string.Empty;
        infiniteSprite.SetActive(true);
    }

    /// <summary>
    /// Per-frame refresh of the countdown, marks, currency, life, drag state, the one-time curtain
    /// and guide checks, and the vote flag.
    /// </summary>
    void Update()
    {
        //匹配免费OTT
        TimeSpan chazhi = nextDay - System.DateTime.Now;
        // At or past the target, shows the mark, zeros the timer and uses the zoo icon on map 1.
        // Before it, shows hours, minutes and seconds without zero padding, so 1 h 5 min 3 s reads
        // "1:5:3".
        if (chazhi <= new TimeSpan(0))
        {
            isNext = true;
            freeMark.gameObject.SetActive(true);
            freeOTTTime.text = "00:00:00";
            if (Application.loadedLevelName.Equals("levelMap 1"))
            {
                NGUIUtils.SetSprite(ref zooSprite, "zooIcon", false, NGUIUtils.instance.globalAtlas);
            }
        }
        else
        {
            isNext = false;
            freeOTTTime.text = chazhi.Hours.ToString() + ":" + chazhi.Minutes.ToString() + ":" + chazhi.Seconds.ToString();
            freeMark.gameObject.SetActive(false);
            if (Application.loadedLevelName.Equals("levelMap 1"))
            {
                NGUIUtils.SetSprite(ref zooSprite, "zooLock", false, NGUIUtils.instance.globalAtlas);
            }
        }


        // Once the reward has been collected the button stays hidden.
        if (KConfig.Instance.hasGotOTT)
        {
            freeOTTButton.SetActive(false);
        }

        if (voteButton.activeSelf)
        {
            if (!KConfig.Instance.hasClickVoteButton)
            {
  
                voteMark.gameObject.SetActive(true);
            }
            else
            {
                voteMark.gameObject.SetActive(false);
            }
        }
        else
        {
            voteMark.gameObject.SetActive(false);
        }

        // Runs once per instance; the curtain opens only when arriving from a map or vote scene.
        if (!hasShowSwitchAnimation)
        {
            hasShowSwitchAnimation = true;
            if (KLaunch.lastLoadLevelName.Equals("levelMap 1") || KLaunch.lastLoadLevelName.Equals("levelMap 2")
                || KLaunch.lastLoadLevelName.Equals("levelVote"))
            {
                SceneSwitchWidget.instance.openTheCurtain();
            }
        }
        if (regainTimeLabel.text == "MAX" || regainTimeLabel.text == "满")
        {
            regainTimeLabel.color = healthMaxColor;
        }
        else
        {
            regainTimeLabel.color = healthCommonColor;
        }
        gemLabel.text = KGameState.Stone;
        coinLabel.text = KGameState.Coin;
        if (lifeLabel.text != string.Empty)
        {
            lifeLabel.text = KLife.Life.ToString();
        }
        // While currDepth is positive, map dragging stays off; this overrides the value set by
        // PushMyIcon and PushMyIconComplete each frame.
        if (currDepth > 0)
        {
            DragController.usable = false;
        }
        else
        {
            DragController.usable = true;
        }
        #region 是否显示新手引导
        // Checked once per instance; shows the level-7 guide when level 7 is done and level 8 is
        // not.
        if (!bAlreadyDistinguishGuide)
        {
            if (!KConfig.Instance.bAlreadyShowLevel7Guide)
            {
                KLevel level7 = KLevelManager.Instance.GetLevelByName("level 7");
                KLevel level8 = KLevelManager.Instance.GetLevelByName("level 8");
                if (level7.completed && !level8.completed)
                {
                    newPlayerGuideWidget.instance.showSeventhLevelGuide();
                }

            }

            bAlreadyDistinguishGuide = true;
        }
        #endregion

        #region Vote
        // Latched: once set true it is not cleared here.
        if (voteAsyncInterface != null && voteAsyncInterface.isVoteDataReady)
        {
            _voteDataIsReady = true;
        }
        #endregion
    }

    /// <summary>
    /// Mirrors OnEnable by hiding the toolbar for version 0.
    /// </summary>
    public void OnDisable()
    {
        if ((int)KConfig.Instance.version == 0)
        {
            KPlatform.Instance.ShowND91ToolBar(false);
        }
    }
    #endregion

    /// <summary>
    /// Seconds that PlayParticles waits before StayTime opens the prepare widget.
    /// </summary>
    public float delayTime = 2.0f;

    /// <summary>
    /// After the wait, turns particles off and opens the prepare widget for wantLevel. It skips
    /// this when the pet list is open or when the level is the map's excluded entry: "level 1001"
    /// on the first map, "level 2001" elsewhere. wantLevel comes from UnlockJudge.
    /// </summary>
    IEnumerator StayTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        shouldPlayParticle = false;
        KLevel l = KLevelManager.Instance.levels[levelPosArr.Length - 1 + levelStartIndex];
        
        if (!PetListWidget.Instance.widget.activeSelf)
        {
            if (levelStartIndex == 0)
            {
                if (!wantLevel.levelName.Equals("level 1001"))
                {
                    NewPrepareWidget.instance.Open(wantLevel);
                }
            }
            else
            {
                if (!wantLevel.levelName.Equals("level 2001"))
                {
                    NewPrepareWidget.instance.Open(wantLevel);
                }

            }
        }
    }

    /// <summary>
    /// Set by LoadLevel on arrival and cleared whenever a popup took the arrival or the effects
    /// have played.
    /// </summary>
    public bool shouldPlayParticle;

    public GameObject[] gameFx;
    public Transform fxObject;
    public float fxOffSetX;
    public float fxOffSetY;
    /// <summary>
    /// For an unlocked, uncompleted, non-endless level with particles on, places an effect at its
    /// slot minus the offsets and delays the prepare widget through StayTime; otherwise opens the
    /// widget at once. Distance mode always uses gameFx[0], and Timer uses gameFx[1] to gameFx[3]
    /// by sub-mode.
    /// </summary>
    public void PlayParticles(KLevel currLevel)
    {
        
        if (currLevel.unLocked && !currLevel.completed && shouldPlayParticle && currLevel.gameMode.modeType != KGameMode.ModeType.EndLess)
        {
            // The slot comes from the numeric display name: "12" reads levelPosArr[11].
            Vector3 pos = levelPosArr[KConfig.MyParse(currLevel.displayName) - 1];
            pos.x = pos.x - fxOffSetX;
            pos.y = pos.y - fxOffSetY;
            fxObject.localPosition = pos;
            if (currLevel.modeType == KGameMode.ModeType.Distance)
            {
                TransformUtils.Instantiate(gameFx[0] as GameObject, fxObject);
            }
            else if (currLevel.modeType == KGameMode.ModeType.Timer)
            {
                if (currLevel.subModeType == KGameMode.SubModeType.Collect)
                {
                    TransformUtils.Instantiate(gameFx[1] as GameObject, fxObject);
                }
                else if (currLevel.subModeType == KGameMode.SubModeType.Score)
                {
                    TransformUtils.Instantiate(gameFx[2] as GameObject, fxObject);
                }
                else if (currLevel.subModeType == KGameMode.SubModeType.Distance)
                {
                    TransformUtils.Instantiate(gameFx[3] as GameObject, fxObject);
                }
            }

            StartCoroutine(StayTime(delayTime));
        }
        else
        {
            if (shouldPlayParticle)
            {
                shouldPlayParticle = false;
            }
            KLevel l;
            if (Application.loadedLevelName.Equals("levelMap 3"))
            {
                 l = KLevelManager.Instance.levels[229 + levelStartIndex];
            }
            else
            {
                 l = KLevelManager.Instance.levels[levelPosArr.Length - 1 + levelStartIndex];
            }


            if (levelStartIndex == 0)
            {
                if (!currLevel.levelName.Equals("level 1001"))
                {
                    NewPrepareWidget.instance.Open(currLevel);
                }
            }
            else
            {
                if (!currLevel.levelName.Equals("level 2001"))
                {
                    NewPrepareWidget.instance.Open(currLevel);
                }

            }
        }
        
    }

    int ranNum0, ranNum1, ranNum2, ranNum4;
    /// <summary>
    /// A coin flip picks the category. For 0, a random character from CharacterEquip becomes
    /// majorPlayerKey and its clothes entry 0 or 2 is chosen; for 1, accessory 2, 3 or 4 is chosen.
    /// Category, index and display name are written to KConfig.
    /// </summary>
    public void getRollCloth()
    {

        // Range(0, 2) with ints returns 0 or 1.
        ranNum0 = UnityEngine.Random.Range(0, 2);

        if (ranNum0 == 0)
        {
            ranNum1 = UnityEngine.Random.Range(0, 10);


            KPlayerManager.Instance.majorPlayerKey = CharacterEquip[ranNum1];
            KConfig.Instance.rollClothPlayer = KPlayerManager.Instance.majorPlayerKey;
            items = KItemManager.Instance.GetClothesByPlayer(KPlayerManager.Instance.majorPlayerKey);


            //图标切换饰品页时会判断人物穿戴状态，所以加判断
            ranNum4 = UnityEngine.Random.Range(0, 2);
            if (ranNum4 == 0)
            {
                //主角衣服为0-1之间
                ranNum2 = 0;
            }
            else
            {
                //饰品为2-4之间
                ranNum2 = 2;
            }

        }

        //ranNum0不等于0时
        if (ranNum0 == 1)
        {
            items = KItemManager.Instance.GetAccessorys();
            // Range(2, 5) with ints returns 2, 3 or 4.
            ranNum2 = UnityEngine.Random.Range(2, 5);
        }
        KConfig.Instance.rollClothCategory = ranNum0;
        KConfig.Instance.rollClothNum = ranNum2;
        KConfig.Instance.freeClothName = items[ranNum2].displayName;

    }

    /// <summary>
    /// Reads the category and index back from KGameState. Category 0 unlocks and equips clothes
    /// entry 5 of rollClothPlayer, and category 1 equips accessory 0. When returnCurrentCount is
    /// set, the trial item's count goes to 0, clothing is relocked, and "count,0,item level" is
    /// saved under its propID.
    /// </summary>
    public void rollClothBack()
    {
        int rollClothCategoryCopy = KGameState.GetInt("rollClothCategory");
        int rollClothNumCopy = KGameState.GetInt("rollClothNum");
        //向上兼容，不让剥夺过去的已拥有的时装或饰品
        if (rollClothCategoryCopy == 0)
        {
            items = KItemManager.Instance.GetClothesByPlayer(KConfig.Instance.rollClothPlayer);
            items[5].unLocked = true;
            items[5].UseItem();
        }
        if (rollClothCategoryCopy == 1)
        {
            items = KItemManager.Instance.GetAccessorys();
            items[0].UseItem();
        }


        if (KConfig.Instance.returnCurrentCount == true)
        {
            items[rollClothNumCopy].currentCount = 0;
                if (rollClothCategoryCopy == 0)
                {
                    items[rollClothNumCopy].unLocked = false;
                }
            
            
            
            // With count 0 and item level 2 the stored string is "0,0,2".
            string a = string.Format("{0},{1},{2}", items[rollClothNumCopy].currentCount, 0, items[rollClothNumCopy].currentItemLevel);
            KGameState.SetString(items[rollClothNumCopy].propID, a);
            KConfig.Instance.returnCurrentCount = false;
        }

        KConfig.Instance.onTryonCloth = false;
    }

    /// <summary>
    /// Shared with StayTime, which opens the prepare widget for it after the delay.
    /// </summary>
    KLevel wantLevel;
    /// <summary>
    /// On the first map, finds the levelUnlocker item whose unlockLevel matches; if several match,
    /// the last one wins. If it is not yet purchased, enough stars buy it and continue to
    /// PlayParticles; otherwise, with 40 required and 38 held, the unlocker widget opens instead.
    /// Other maps go straight to PlayParticles.
    /// </summary>
    public void UnlockJudge(string levelName)
    {
        int index = 0;
        wantLevel = KLevelManager.Instance.GetLevelByName(levelName);
        if (levelStartIndex == 0)
        {
            KItemProduct levelUnlocker = null;
            KItem[] temItems = KItemManager.Instance.GetItemGroup("levelUnlocker").items;
            KItemUnlockLevel[] temIlevels = new KItemUnlockLevel[temItems.Length];
            KItemUnlockLevel temI = null;
            for (int i = 0; i < temItems.Length; i++)
            {
                temIlevels[i] = temItems[i] as KItemUnlockLevel;
            }
            for (int i = 0; i < temIlevels.Length; i++)
            {
                if (temIlevels[i].unlockLevel.levelName == wantLevel.levelName)
                {
                    levelUnlocker = temItems[i] as KItemProduct;
                    temI = temIlevels[i];
                    index = i;
                }
            }



            if (temI != null && temI.purchased == false)
            {
                if ((int)temI.requiredStars <= _totalStars)
                {
                    temI.Buy();
                    PlayParticles(wantLevel);
                }
                else
                {
                    //弹出窗口解锁
                    UnlockerLevelWidget.instance.GetData(levelUnlocker, (int)temI.requiredStars, _totalStars, wantLevel,index);
                    UnlockerLevelWidget.instance.Open();
                }
            }
            else
            {
                PlayParticles(wantLevel);
            }
        }
        else
        {
            PlayParticles(wantLevel);
            
        }
    }


    /// <summary>
    /// Unity's null test skips the call when no EndlessSelectWidget instance exists.
    /// </summary>
    public void OpenEndless()
    {
        if (EndlessSelectWidget.instance)
        {
            EndlessSelectWidget.instance.Open();
        }

    }

    /// <summary>
    /// Button names must match the cases in jumpMap.
    /// </summary>
    public GameObject[] jumpButtons;
    public UIGrid grid;
    public GameObject jumpWidget;
    public GameObject openArrow;
    public GameObject closeArrow;

    /// <summary>
    /// Maps a jump button name to a slot in levels: "level 2002" swipes to slot 30 and "level 2008"
    /// to slot 190. The map therefore needs at least 191 slots for every case to index levels.
    /// </summary>
    public void jumpMap(GameObject button)
    {
        switch (button.name)
        {
            case "level 2001":
                {
                    CloseJump();
                    DragController.instance.SwipeMap(levels[0]);
                    break;
                }
            case "level 2002":
                {
                    CloseJump();
                    DragController.instance.SwipeMap(levels[30]);
                    break;
                }
            case "level 2004":
                {
                    CloseJump();
                    DragController.instance.SwipeMap(levels[60]);
                    break;
                }
            case "level 2005":
                {
                    CloseJump();
                    DragController.instance.SwipeMap(levels[90]);
                    break;
                }
            case "level 2006":
                {
                    CloseJump();
                    DragController.instance.SwipeMap(levels[126]);
                    break;
                }
            case "level 2007":
                {
                    CloseJump();
                    DragController.instance.SwipeMap(levels[150]);
                    break;
                }
            case "level 2008":
                {
                    CloseJump();
                    DragController.instance.SwipeMap(levels[190]);
                    break;
                }

            default:
                break;
        }
    }
    /// <summary>
    /// Slides the jump panel to x 180 and locks dragging; on completion iTween calls Reposition by
    /// name.
    /// </summary>
    public void OpenJump()
    {
        DragController.instance.lockFlag = true;
        iTween.MoveTo(jumpWidget, iTween.Hash("x", 180, "time", 0.2f, "islocal", true
                      , "easetype", iTween.EaseType.spring,
                      "oncomplete", "Reposition", "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// Slides the panel back to x -240 and unlocks dragging; the empty oncomplete name adds no
    /// callback.
    /// </summary>
    public void CloseJump()
    {
        DragController.instance.lockFlag = false;
        iTween.MoveTo(jumpWidget, iTween.Hash("x", -240, "time", 0.2f, "islocal", true
                      , "easetype", iTween.EaseType.spring,
                      "oncomplete", "", "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// Re-lays the jump grid after the panel has opened.
    /// </summary>
    void Reposition()
    {
        grid.Reposition();
    }
}
