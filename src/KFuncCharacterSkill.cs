/*
 * Works out this run's character-skill bonuses from the item levels in the "characterSkill" group,
 * and decides whether the stone skill fires when the player hits a hazard. Awake first caches each
 * named character item in its own field. Next, every character at level 10 sets its own stat and
 * the general score. Last, the major player's level sets its own values and totalHP, and these win
 * over the earlier ones. The public bonus fields are read by other functions, for example
 * KFuncMagnet reads collectRad. skillPlayersName ends up listing the characters whose skills are
 * active.
 */
using UnityEngine;
using System.Collections.Generic;

public class KFuncCharacterSkill : KFunction {
    /// <summary>
    /// Set in Awake. KFuncMagnet reads collectRad through this reference in its Start, so this
    /// Awake has to run before that.
    /// </summary>
    public static KFuncCharacterSkill Instance;

    /// <summary>
    /// Each writer overwrites this value and nothing adds to it. The last full-level character in
    /// group order sets it, and then a major player above level 0 overwrites it again.
    /// </summary>
    public float generalAddScore;

    /// <summary>
    /// Only written when the major player key matches a switch case. Otherwise it keeps its
    /// serialized value, and in endless mode that value is still copied into the game mode.
    /// </summary>
    public float totalHP;

    public float flameDuration;

    public float lifeDuration;

    public float timeUp;

    public float probabilityAnJiLa;

    public float extraScore;

    public float extraSpeed;

    public float collectRad;

    public float probabilityShiTou;

    /// <summary>
    /// After Awake, this holds the major player's name first when that character is above level 0.
    /// The other full-level names follow in reverse group order.
    /// </summary>
    public List<string> skillPlayersName;

    public float extraCoin;

    public float probabilityWangYueLun;

    /// <summary>
    /// Percent form of probabilityShiTou, truncated to an int. It lies in 0..100 when the source
    /// value is in 0..1.
    /// </summary>
    private int _probabilityShiTou;

    private int _randomNumShiTou;

    private string _playerName;

    private string _fullLevelPlayerName;

    /// <summary>
    /// Item count of the "characterSkill" group, taken once in Awake and used as the loop bound in
    /// both init methods.
    /// </summary>
    private int _characterSkillIndex;

    private string _skillsPlayerName;

    /// <summary>
    /// Scratch reference reused for each item in turn while fullLevelInit scans the group.
    /// </summary>
    private KItemProduct _levelItemProduct;

    /// <summary>
    /// Filled by characterInit. It stays null if no item has the matching name. The switch in Awake
    /// reads the field for the major player key with no null check, so that character's item has to
    /// exist.
    /// </summary>
    private KItemProduct _cindyLevelItemProduct;

    private KItemProduct _linzhiyingLevelItemProduct;

    private KItemProduct _kimiLevelItemProduct;

    private KItemProduct _wangshilingLevelItemProduct;

    private KItemProduct _tiantianLevelItemProduct;

    private KItemProduct _tianliangLevelItemProduct;

    private KItemProduct _zhangliangLevelItemProduct;

    private KItemProduct _shitouLevelItemProduct;

    private KItemProduct _guotaoLevelItemProduct;

    private KItemProduct _wangyuelunLevelItemProduct;

    void Awake()
    {
        Instance = this;
        // The key is read first, so KPlayerManager must already be awake. It selects the switch
        // case below.
        _playerName = KPlayerManager.Instance.majorPlayerKey;
        // Every skill stat starts at zero. A character that is neither at full level nor the major
        // player therefore contributes nothing.
        generalAddScore = 0;
        flameDuration = 0;
        lifeDuration = 0;
        timeUp = 0;
        probabilityAnJiLa = 0;
        extraScore = 0;
        extraSpeed = 0;
        collectRad = 0;
        probabilityShiTou = 0;
        extraCoin = 0;
        probabilityWangYueLun = 0;
        generalAddScore = 0;
        skillPlayersName = new List<string>();
        // Counted once here. Items added to the group later are not seen by either init method.
        _characterSkillIndex = KItemManager.Instance.GetItemGroup("characterSkill").items.Length;
        // Order matters. The item fields must be filled before fullLevelInit reads them, and both
        // steps must come before the switch so the major player's values overwrite the full-level
        // ones.
        characterInit();
        fullLevelInit();
        // At level 0 the character keeps its initialHP and gets no skill. Above level 0, skill
        // info index 0 is the character's own stat, index 1 is generalAddScore and index 2
        // replaces totalHP.
        switch (_playerName)
        {
            case "cindy":
                // Base HP is set first so that a level-0 character still gets a value.
                totalHP =_cindyLevelItemProduct.initialHP;
                if (_cindyLevelItemProduct.currentItemLevel > 0)
                {
                    flameDuration = _cindyLevelItemProduct.GetSkillInfoByLevel(_cindyLevelItemProduct.currentItemLevel)[0].skillValue;
                    generalAddScore = _cindyLevelItemProduct.GetSkillInfoByLevel(_cindyLevelItemProduct.currentItemLevel)[1].skillValue;
                    totalHP = _cindyLevelItemProduct.GetSkillInfoByLevel(_cindyLevelItemProduct.currentItemLevel)[2].skillValue;
                    // Takes out the entry fullLevelInit added when this character is at level 10.
                    // List.Remove deletes the first match, so the name is not listed twice.
                    for (int i = 0; i < skillPlayersName.Count; i++)
                    {
                        // Instance was set to this object at the top of Awake, so this reads the
                        // same list the loop counts.
                        _skillsPlayerName = Instance.skillPlayersName[i].ToString();
                        if (_skillsPlayerName.Equals("cindy"))
                        {
                            skillPlayersName.Remove("cindy");
                        }
                    }
                    // Adding the name at the end is what lets the Reverse below move the major
                    // player's name to the front.
                    skillPlayersName.Add("cindy");
                }
                break;
            case "linzhiying":
                // Same steps as the first case. Skill index 0 feeds lifeDuration here.
                totalHP = _linzhiyingLevelItemProduct.initialHP;
                if (_linzhiyingLevelItemProduct.currentItemLevel > 0)
                {
                    lifeDuration = _linzhiyingLevelItemProduct.GetSkillInfoByLevel(_linzhiyingLevelItemProduct.currentItemLevel)[0].skillValue;
                    generalAddScore = _linzhiyingLevelItemProduct.GetSkillInfoByLevel(_linzhiyingLevelItemProduct.currentItemLevel)[1].skillValue;
                    totalHP = _linzhiyingLevelItemProduct.GetSkillInfoByLevel(_linzhiyingLevelItemProduct.currentItemLevel)[2].skillValue;
                    for (int i = 0; i < skillPlayersName.Count; i++)
                    {
                        _skillsPlayerName = Instance.skillPlayersName[i].ToString();
                        if (_skillsPlayerName.Equals("linzhiying"))
                        {
                            skillPlayersName.Remove("linzhiying");
                        }
                    }
                    skillPlayersName.Add("linzhiying");
                }
                break;
            case "kimi":
                // Same steps. Skill index 0 feeds timeUp.
                totalHP = _kimiLevelItemProduct.initialHP;
                if (_kimiLevelItemProduct.currentItemLevel > 0)
                {
                    timeUp = _kimiLevelItemProduct.GetSkillInfoByLevel(_kimiLevelItemProduct.currentItemLevel)[0].skillValue;
                    generalAddScore = _kimiLevelItemProduct.GetSkillInfoByLevel(_kimiLevelItemProduct.currentItemLevel)[1].skillValue;
                    totalHP = _kimiLevelItemProduct.GetSkillInfoByLevel(_kimiLevelItemProduct.currentItemLevel)[2].skillValue;
                    for (int i = 0; i < skillPlayersName.Count; i++)
                    {
                        _skillsPlayerName = Instance.skillPlayersName[i].ToString();
                        if (_skillsPlayerName.Equals("kimi"))
                        {
                            skillPlayersName.Remove("kimi");
                        }
                    }
                    skillPlayersName.Add("kimi");
                }
                break;
            case "wangshiling":
                // Same steps. Skill index 0 feeds probabilityAnJiLa.
                totalHP = _wangshilingLevelItemProduct.initialHP;
                if (_wangshilingLevelItemProduct.currentItemLevel > 0)
                {
                    probabilityAnJiLa = _wangshilingLevelItemProduct.GetSkillInfoByLevel(_wangshilingLevelItemProduct.currentItemLevel)[0].skillValue;
                    generalAddScore = _wangshilingLevelItemProduct.GetSkillInfoByLevel(_wangshilingLevelItemProduct.currentItemLevel)[1].skillValue;
                    totalHP = _wangshilingLevelItemProduct.GetSkillInfoByLevel(_wangshilingLevelItemProduct.currentItemLevel)[2].skillValue;
                    for (int i = 0; i < skillPlayersName.Count; i++)
                    {
                        _skillsPlayerName = Instance.skillPlayersName[i].ToString();
                        if (_skillsPlayerName.Equals("wangshiling"))
                        {
                            skillPlayersName.Remove("wangshiling");
                        }
                    }
                    skillPlayersName.Add("wangshiling");
                }
                break;
            case "tiantian":
                // Same steps. Skill index 0 feeds extraScore.
                totalHP = _tiantianLevelItemProduct.initialHP;
                if (_tiantianLevelItemProduct.currentItemLevel > 0)
                {
                    extraScore = _tiantianLevelItemProduct.GetSkillInfoByLevel(_tiantianLevelItemProduct.currentItemLevel)[0].skillValue;
                    generalAddScore = _tiantianLevelItemProduct.GetSkillInfoByLevel(_tiantianLevelItemProduct.currentItemLevel)[1].skillValue;
                    totalHP = _tiantianLevelItemProduct.GetSkillInfoByLevel(_tiantianLevelItemProduct.currentItemLevel)[2].skillValue;
                    for (int i = 0; i < skillPlayersName.Count; i++)
                    {
                        _skillsPlayerName = Instance.skillPlayersName[i].ToString();
                        if (_skillsPlayerName.Equals("tiantian"))
                        {
                            skillPlayersName.Remove("tiantian");
                        }
                    }
                    skillPlayersName.Add("tiantian");
                }
                break;
            case "tianliang":
                // Same steps. Skill index 0 feeds extraSpeed.
                totalHP = _tianliangLevelItemProduct.initialHP;
                if (_tianliangLevelItemProduct.currentItemLevel > 0)
                {
                    extraSpeed = _tianliangLevelItemProduct.GetSkillInfoByLevel(_tianliangLevelItemProduct.currentItemLevel)[0].skillValue;
                    generalAddScore = _tianliangLevelItemProduct.GetSkillInfoByLevel(_tianliangLevelItemProduct.currentItemLevel)[1].skillValue;
                    totalHP = _tianliangLevelItemProduct.GetSkillInfoByLevel(_tianliangLevelItemProduct.currentItemLevel)[2].skillValue;
                    for (int i = 0; i < skillPlayersName.Count; i++)
                    {
                        _skillsPlayerName = Instance.skillPlayersName[i].ToString();
                        if (_skillsPlayerName.Equals("tianliang"))
                        {
                            skillPlayersName.Remove("tianliang");
                        }
                    }
                    skillPlayersName.Add("tianliang");
                }
                break;
            case "zhangliang":
                // Same steps. Skill index 0 feeds collectRad, which KFuncMagnet adds to its
                // attract radius.
                totalHP = _zhangliangLevelItemProduct.initialHP;
                if (_zhangliangLevelItemProduct.currentItemLevel > 0)
                {
                    collectRad = _zhangliangLevelItemProduct.GetSkillInfoByLevel(_zhangliangLevelItemProduct.currentItemLevel)[0].skillValue;
                    generalAddScore = _zhangliangLevelItemProduct.GetSkillInfoByLevel(_zhangliangLevelItemProduct.currentItemLevel)[1].skillValue;
                    totalHP = _zhangliangLevelItemProduct.GetSkillInfoByLevel(_zhangliangLevelItemProduct.currentItemLevel)[2].skillValue;
                    for (int i = 0; i < skillPlayersName.Count; i++)
                    {
                        _skillsPlayerName = Instance.skillPlayersName[i].ToString();
                        if (_skillsPlayerName.Equals("zhangliang"))
                        {
                            skillPlayersName.Remove("zhangliang");
                        }
                    }
                    skillPlayersName.Add("zhangliang");
                }
                break;
            case "shitou":
                // Same steps. Skill index 0 feeds probabilityShiTou, which OnHitShiTou rolls
                // against.
                totalHP = _shitouLevelItemProduct.initialHP;
                if (_shitouLevelItemProduct.currentItemLevel > 0)
                {
                    probabilityShiTou = _shitouLevelItemProduct.GetSkillInfoByLevel(_shitouLevelItemProduct.currentItemLevel)[0].skillValue;
                    generalAddScore = _shitouLevelItemProduct.GetSkillInfoByLevel(_shitouLevelItemProduct.currentItemLevel)[1].skillValue;
                    totalHP = _shitouLevelItemProduct.GetSkillInfoByLevel(_shitouLevelItemProduct.currentItemLevel)[2].skillValue;
                    for (int i = 0; i < skillPlayersName.Count; i++)
                    {
                        _skillsPlayerName = Instance.skillPlayersName[i].ToString();
                        if (_skillsPlayerName.Equals("shitou"))
                        {
                            skillPlayersName.Remove("shitou");
                        }
                    }
                    skillPlayersName.Add("shitou");
                }
                break;
            case "guotao":
                // Same steps. Skill index 0 feeds extraCoin.
                totalHP = _guotaoLevelItemProduct.initialHP;
                if (_guotaoLevelItemProduct.currentItemLevel > 0)
                {
                    extraCoin = _guotaoLevelItemProduct.GetSkillInfoByLevel(_guotaoLevelItemProduct.currentItemLevel)[0].skillValue;
                    generalAddScore = _guotaoLevelItemProduct.GetSkillInfoByLevel(_guotaoLevelItemProduct.currentItemLevel)[1].skillValue;
                    totalHP = _guotaoLevelItemProduct.GetSkillInfoByLevel(_guotaoLevelItemProduct.currentItemLevel)[2].skillValue;
                    for (int i = 0; i < skillPlayersName.Count; i++)
                    {
                        _skillsPlayerName = Instance.skillPlayersName[i].ToString();
                        if (_skillsPlayerName.Equals("guotao"))
                        {
                            skillPlayersName.Remove("guotao");
                        }
                    }
                    skillPlayersName.Add("guotao");
                }
                break;
            case "wangyuelun":
                // Same steps. Skill index 0 feeds probabilityWangYueLun.
                totalHP = _wangyuelunLevelItemProduct.initialHP;
                if (_wangyuelunLevelItemProduct.currentItemLevel > 0)
                {
                    probabilityWangYueLun = _wangyuelunLevelItemProduct.GetSkillInfoByLevel(_wangyuelunLevelItemProduct.currentItemLevel)[0].skillValue;
                    generalAddScore = _wangyuelunLevelItemProduct.GetSkillInfoByLevel(_wangyuelunLevelItemProduct.currentItemLevel)[1].skillValue;
                    totalHP = _wangyuelunLevelItemProduct.GetSkillInfoByLevel(_wangyuelunLevelItemProduct.currentItemLevel)[2].skillValue;
                    for (int i = 0; i < skillPlayersName.Count; i++)
                    {
                        _skillsPlayerName = Instance.skillPlayersName[i].ToString();
                        if (_skillsPlayerName.Equals("wangyuelun"))
                        {
                            skillPlayersName.Remove("wangyuelun");
                        }
                    }
                    skillPlayersName.Add("wangyuelun");
                }
                break;
        }
        // Example: the full-level scan added A then B, and the major player is A at level 10.
        // Remove gives [B], Add gives [B, A], and Reverse gives [A, B]. If A is instead at level 3
        // with only B full, [B] becomes [B, A] and then [A, B].
        skillPlayersName.Reverse();
        // Only endless mode takes the computed HP, both as current HP and as the character's HP.
        // Other modes leave the game mode untouched.
        if (KGameMode.Instance.modeType == KGameMode.ModeType.EndLess)
        {
            KGameMode.Instance.hP = totalHP;
            KGameMode.Instance.characterHp = totalHP;
        }

    }
    
    /// <summary>
    /// Scans the group and stores each item whose name matches a known key in that character's
    /// field. A later item with the same name overwrites an earlier one. The as-cast stores null
    /// for an item that is not a KItemProduct.
    /// </summary>
    void characterInit()
    {
        for (int i = 0; i < _characterSkillIndex; i++)
        {
            if (KItemManager.Instance.GetItemGroup("characterSkill").items[i].itemName.Equals("cindy"))
            {
                _cindyLevelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            }
            if (KItemManager.Instance.GetItemGroup("characterSkill").items[i].itemName.Equals("linzhiying"))
            {
                _linzhiyingLevelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            }
            if (KItemManager.Instance.GetItemGroup("characterSkill").items[i].itemName.Equals("kimi"))
            {
                _kimiLevelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            }
            if (KItemManager.Instance.GetItemGroup("characterSkill").items[i].itemName.Equals("wangshiling"))
            {
                _wangshilingLevelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            }
            if (KItemManager.Instance.GetItemGroup("characterSkill").items[i].itemName.Equals("tiantian"))
            {
                _tiantianLevelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            }
            if (KItemManager.Instance.GetItemGroup("characterSkill").items[i].itemName.Equals("tianliang"))
            {
                _tianliangLevelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            }
            if (KItemManager.Instance.GetItemGroup("characterSkill").items[i].itemName.Equals("zhangliang"))
            {
                _zhangliangLevelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            }
            if (KItemManager.Instance.GetItemGroup("characterSkill").items[i].itemName.Equals("shitou"))
            {
                _shitouLevelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            }
            if (KItemManager.Instance.GetItemGroup("characterSkill").items[i].itemName.Equals("guotao"))
            {
                _guotaoLevelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            }
            if (KItemManager.Instance.GetItemGroup("characterSkill").items[i].itemName.Equals("wangyuelun"))
            {
                _wangyuelunLevelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            }
        }
    }

    /// <summary>
    /// Only a level of exactly 10 counts. Each such character sets its own stat and generalAddScore
    /// from skill info indexes 0 and 1, and its name is listed. HP at index 2 is left to the major
    /// player switch. Item names that match no case are ignored.
    /// </summary>
    void fullLevelInit()//达到满级时增加一次技能加分
    {
        for (int i = 0; i < _characterSkillIndex; i++)
        {
            // The as-cast gives null for other item types, and currentItemLevel is then read with
            // no check. Every item in the group must therefore be a KItemProduct.
            _levelItemProduct = KItemManager.Instance.GetItemGroup("characterSkill").items[i] as KItemProduct;
            if (_levelItemProduct.currentItemLevel == 10)
            {
                _fullLevelPlayerName = _levelItemProduct.itemName;
                // The lookup goes through the cached field for that name rather than through
                // _levelItemProduct. Both refer to the same item when names in the group are
                // unique.
                switch (_fullLevelPlayerName)
                {
                    case "cindy":
                        flameDuration = _cindyLevelItemProduct.GetSkillInfoByLevel(_cindyLevelItemProduct.currentItemLevel)[0].skillValue;
                        generalAddScore = _cindyLevelItemProduct.GetSkillInfoByLevel(_cindyLevelItemProduct.currentItemLevel)[1].skillValue;
                        skillPlayersName.Add("cindy");
                        break;
                    case "linzhiying":
                        lifeDuration = _linzhiyingLevelItemProduct.GetSkillInfoByLevel(_linzhiyingLevelItemProduct.currentItemLevel)[0].skillValue;
                        generalAddScore = _linzhiyingLevelItemProduct.GetSkillInfoByLevel(_linzhiyingLevelItemProduct.currentItemLevel)[1].skillValue;
                        skillPlayersName.Add("linzhiying");
                        break;
                    case "kimi":
                        timeUp = _kimiLevelItemProduct.GetSkillInfoByLevel(_kimiLevelItemProduct.currentItemLevel)[0].skillValue;
                        generalAddScore = _kimiLevelItemProduct.GetSkillInfoByLevel(_kimiLevelItemProduct.currentItemLevel)[1].skillValue;
                        skillPlayersName.Add("kimi");
                        break;
                    case "wangshiling":
                        probabilityAnJiLa = _wangshilingLevelItemProduct.GetSkillInfoByLevel(_wangshilingLevelItemProduct.currentItemLevel)[0].skillValue;
                        generalAddScore = _wangshilingLevelItemProduct.GetSkillInfoByLevel(_wangshilingLevelItemProduct.currentItemLevel)[1].skillValue;
                        skillPlayersName.Add("wangshiling");
                        break;
                    case "tiantian":
                        extraScore = _tiantianLevelItemProduct.GetSkillInfoByLevel(_tiantianLevelItemProduct.currentItemLevel)[0].skillValue;
                        generalAddScore = _tiantianLevelItemProduct.GetSkillInfoByLevel(_tiantianLevelItemProduct.currentItemLevel)[1].skillValue;
                        skillPlayersName.Add("tiantian");
                        break;
                    case "zhangliang":
                        collectRad = _zhangliangLevelItemProduct.GetSkillInfoByLevel(_zhangliangLevelItemProduct.currentItemLevel)[0].skillValue;
                        generalAddScore = _zhangliangLevelItemProduct.GetSkillInfoByLevel(_zhangliangLevelItemProduct.currentItemLevel)[1].skillValue;
                        skillPlayersName.Add("zhangliang");
                        break;
                    case "tianliang":
                        extraSpeed = _tianliangLevelItemProduct.GetSkillInfoByLevel(_tianliangLevelItemProduct.currentItemLevel)[0].skillValue;
                        generalAddScore = _tianliangLevelItemProduct.GetSkillInfoByLevel(_tianliangLevelItemProduct.currentItemLevel)[1].skillValue;
                        skillPlayersName.Add("tianliang");
                        break;
                    case "shitou":
                        probabilityShiTou = _shitouLevelItemProduct.GetSkillInfoByLevel(_shitouLevelItemProduct.currentItemLevel)[0].skillValue;
                        generalAddScore = _shitouLevelItemProduct.GetSkillInfoByLevel(_shitouLevelItemProduct.currentItemLevel)[1].skillValue;
                        skillPlayersName.Add("shitou");
                        break;
                    case "guotao":
                        extraCoin = _guotaoLevelItemProduct.GetSkillInfoByLevel(_guotaoLevelItemProduct.currentItemLevel)[0].skillValue;
                        generalAddScore = _guotaoLevelItemProduct.GetSkillInfoByLevel(_guotaoLevelItemProduct.currentItemLevel)[1].skillValue;
                        skillPlayersName.Add("guotao");
                        break;
                    case "wangyuelun":
                        probabilityWangYueLun = _wangyuelunLevelItemProduct.GetSkillInfoByLevel(_wangyuelunLevelItemProduct.currentItemLevel)[0].skillValue;
                        generalAddScore = _wangyuelunLevelItemProduct.GetSkillInfoByLevel(_wangyuelunLevelItemProduct.currentItemLevel)[1].skillValue;
                        skillPlayersName.Add("wangyuelun");
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Writes the list size and each listed name to the Unity console.
    /// </summary>
    void forText()
    {
        print("arrayLength****" +skillPlayersName.Count);
        for(int i = 0; i < skillPlayersName.Count; i++)
        { 
            print("fullSkillsName***" + skillPlayersName[i]);
        }
    }
    /// <summary>
    /// Registers the stone check while this object is enabled. OnDisable removes it, so a disabled
    /// instance is no longer asked on hazard hits.
    /// </summary>
    void OnEnable()
    {
        KPlayerMajor.HitHazardHandler += OnHitShiTou;
    }

    void OnDisable()
    {
        KPlayerMajor.HitHazardHandler -= OnHitShiTou;
    }

    /// <summary>
    /// Returns true when the stone skill fires. Example: probabilityShiTou 0.3 becomes 30, and the
    /// int overload of Random.Range(0, 100) returns 0..99, so 30 of the 100 values trigger. A value
    /// of 0 never fires and 1 or more always fires. Truncation turns 0.255 into 25.
    /// </summary>
    bool OnHitShiTou()
    {
        _probabilityShiTou = (int)(probabilityShiTou * 100);
        _randomNumShiTou = Random.Range(0, 100);
        if (_randomNumShiTou < _probabilityShiTou)//如果随机值小于本关数值将触发技能
        {
            // Plays the skill icon effect for this skill key before reporting the hit.
            skillIconList.Instance.skillsIconBoom("shitou");
            return true;
        }
        return false;
    }
}
