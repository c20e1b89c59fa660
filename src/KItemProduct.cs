/*
 * A purchasable item built on KItem that tracks a stock count, a purchase count, an item level and
 * a pet level, and stores them in KGameState under the key returned by propID. Load reads pricing
 * from androidProductInfo and restores state from a comma-separated save string. Buy, BuyLevel,
 * BuyPetLevel, BuyPetFullLevel, upgradeToFullLevel and a consuming UseItem each call Save, which
 * rewrites all four values. A negative _currentCount marks a permanently owned item: purchased
 * turns true and UseItem returns true without consuming. Level lookups are 1-based into
 * itemLevels, and pet-level lookups go through itemLevels[_currentItemLevel-1], so they need
 * _currentItemLevel of at least 1.
 */
using UnityEngine;

public class KItemProduct : KItem
{
    public enum Currency
    {
        Coin,
        Gem,
        Rmb,
        Feather,
    }

	/// <summary>
	/// 0 means no level bought yet; levels 1..itemLevels.Length map to itemLevels[level-1].
	/// </summary>
	private int _currentItemLevel = 0;
	
	public int currentItemLevel{get{return _currentItemLevel;}}

    /// <summary>
    /// 1-based index into the current item level's petlevelInfo, reset to 1 whenever the item level
    /// rises.
    /// </summary>
    private int _currentPetLevel = 0;
	
	public int currentPetLevel{get{return _currentPetLevel;}}
	
	public float initialHP = 0f;
    [System.Serializable]
    public class ProductInfo
    {
        public int giveCount;
        public int packCount;
        public float packCost;
        public Currency currency;
        public float discount;
        public int activityGemCount;		
    }
	
	[System.Serializable]
	public class paymentInfo
	{
		public Currency currency;
        public float cost;
        public float discount;
    }

	[System.Serializable]
	public class skillInfo
	{
		public string skillName;
        public float skillValue;
    }
	[System.Serializable]
	public class LevelInfo
	{
		public string levelName;
		public string levelDescription;
		public skillInfo[] levelSkillInfo;
		public PetLevelInfo[] petlevelInfo;
        public PetLevelFullInfo[] petLevelFullInfo;
		public string idForLevelPayment;
		public paymentInfo pcPayInfo;
        public paymentInfo androidPayInfo;
        public paymentInfo iosPayInfo;
        public paymentInfo wp8PayInfo;
    }
    [System.Serializable]
    public class PetLevel	
    {
        public string levelName;
        public string levelDescription;
        public PetLevelInfo[] petlevelInfo;
        public PetLevelFullInfo[] petLevelFullInfo;
        public string idForLevelPayment;
        public paymentInfo pcPayInfo;
        public paymentInfo androidPayInfo;
        public paymentInfo iosPayInfo;
        public paymentInfo wp8PayInfo;
    }
	[System.Serializable]
	public class PetLevelInfo
	{
		public string levelName;
		public string levelDescription;
        public string id;
		public skillInfo[] petlevelskillInfo;
		public paymentInfo pcPayInfo;
        public paymentInfo androidPayInfo;
        public paymentInfo iosPayInfo;
        public paymentInfo wp8PayInfo;
    }
    [System.Serializable]
    public class PetLevelFullInfo
    {
        public string id;
        public paymentInfo pcPayInfo;
        public paymentInfo androidPayInfo;
        public paymentInfo iosPayInfo;
        public paymentInfo wp8PayInfo;
    }
    public LevelInfo[] itemLevels;

    public string id;
    public string iconName;
    public KItemProduct requiredProduct;
    public ProductInfo productInfo;
    public ProductInfo appleProductInfo;
    public ProductInfo androidProductInfo;
    public ProductInfo winPhoneProductInfo;

	/// <summary>
	/// Returns a new paymentInfo holding the android price of pet level levelNum (1-based) inside
	/// the current item level, or prints and returns null when levelNum is outside
	/// 1..petlevelInfo.Length. A discount outside (0,1] becomes 1, so 0 or 1.5 mean full price
	/// while 0.8 stays 0.8.
	/// </summary>
	public paymentInfo GetPaymentInfoBuyPetLevel(int levelNum)
	{
		// The range is checked against the current item level's pet list, so _currentItemLevel
		// must already be at least 1.
		if(levelNum <= 0 || levelNum > itemLevels[_currentItemLevel-1].petlevelInfo.Length)
		{
			print("Error - KItemProduct - GetPaymentInfoByLevel - levelNum exceed range");
			return null;
		}
		paymentInfo info = new paymentInfo();
		var itemLevelInfo = itemLevels[_currentItemLevel-1].petlevelInfo[levelNum-1];
		info.currency = itemLevelInfo.androidPayInfo.currency;
        info.cost = itemLevelInfo.androidPayInfo.cost;
        info.discount = itemLevelInfo.androidPayInfo.discount;
		if(info.discount <= 0 || info.discount > 1)
		{
			info.discount = 1f;
		}
		return info;
	}
    /// <summary>
    /// Reads only the first petLevelFullInfo entry of item level levelNum; levelNum is checked
    /// against itemLevels, so that level needs at least one entry.
    /// </summary>
    public paymentInfo GetPetFullPaymentInfo(int levelNum)
    {
        if (levelNum <= 0 || levelNum > itemLevels.Length)
        {
            print("Error - KItemProduct - GetPaymentInfoByLevel - levelNum exceed range");
            return null;
        }
        paymentInfo info = new paymentInfo();
        var itemLevelInfo = itemLevels[levelNum - 1].petLevelFullInfo[0];
        info.currency = itemLevelInfo.androidPayInfo.currency;
        info.cost = itemLevelInfo.androidPayInfo.cost;
        info.discount = itemLevelInfo.androidPayInfo.discount;
        if (info.discount <= 0 || info.discount > 1)
        {
            info.discount = 1f;
        }
        return info;
    }

    /// <summary>
    /// Price of item level levelNum, taken from that level's own androidPayInfo, with the same
    /// discount clamp as the pet price getters.
    /// </summary>
    public paymentInfo GetPaymentInfoByLevel(int levelNum)
	{
		if(levelNum <= 0 || levelNum > itemLevels.Length)
		{
			print("Error - KItemProduct - GetPaymentInfoByLevel - levelNum exceed range");
			return null;
		}
		paymentInfo info = new paymentInfo();
		var itemLevelInfo = itemLevels[levelNum-1];
		info.currency = itemLevelInfo.androidPayInfo.currency;
        info.cost = itemLevelInfo.androidPayInfo.cost;
        info.discount = itemLevelInfo.androidPayInfo.discount;
		if(info.discount <= 0 || info.discount > 1)
		{
			info.discount = 1f;
		}
		return info;
	}
    /// <summary>
    /// Returns the level's skill array itself, not a copy, so callers that edit it change the
    /// configured data.
    /// </summary>
    public skillInfo[] GetSkillInfoByLevel(int levelNum)
	{
		if(levelNum <= 0 || levelNum > itemLevels.Length)
		{
			print("Error - KItemProduct - GetSkillInfoByLevel - levelNum exceed range");
			return null;
		}
		return itemLevels[levelNum-1].levelSkillInfo;
	}
	/// <summary>
	/// Same 1-based pet-level lookup as GetPaymentInfoBuyPetLevel, returning that pet level's skill
	/// list.
	/// </summary>
	public skillInfo[] GetPetSkillInfo(int levelNum)
	{
		if(levelNum <= 0 || levelNum > itemLevels[_currentItemLevel-1].petlevelInfo.Length)
		{
			print("Error - KItemProduct - GetSkillInfoByLevel - levelNum exceed range");
			return null;
		}
		return itemLevels[_currentItemLevel-1].petlevelInfo[levelNum-1].petlevelskillInfo;
	}
    public PetLevelFullInfo GetPetFullInfoByLevel(int levelNum)
    {
        if (levelNum <= 0 || levelNum > itemLevels.Length)
        {
            print("Error - KItemProduct - GetLevelInfoByLevel - levelNum exceed range");
            return null;
        }
        return itemLevels[levelNum - 1].petLevelFullInfo[0];
    }
    
    public PetLevelInfo GetPetLevelInfoByLevel(int levelNum)
    {
        if (levelNum <= 0 || levelNum > itemLevels[_currentItemLevel - 1].petlevelInfo.Length)
        {
            print("Error - KItemProduct - GetLevelInfoByLevel - levelNum exceed range");
            return null;
        }
        return itemLevels[_currentItemLevel - 1].petlevelInfo[levelNum - 1];
    }
    public LevelInfo GetLevelInfoByLevel(int levelNum)
	{
		if(levelNum <= 0 || levelNum > itemLevels.Length)
		{
			print("Error - KItemProduct - GetLevelInfoByLevel - levelNum exceed range");
			return null;
		}
		return itemLevels[levelNum-1];
	}
    /// <summary>
    /// Jumps straight to the last pet level of the current item level, e.g. 4 pet levels give
    /// _currentPetLevel 4, then saves; it always returns true.
    /// </summary>
    public virtual bool BuyPetFullLevel()
    {
        _currentPetLevel = itemLevels[_currentItemLevel - 1].petlevelInfo.Length;
        Save();
        return true;
    }
    /// <summary>
    /// Raises the pet level by one, capped at the current item level's pet count; at the cap it
    /// still saves and returns true.
    /// </summary>
    public virtual bool BuyPetLevel()
    {
        if (_currentPetLevel < itemLevels[_currentItemLevel - 1].petlevelInfo.Length)
        {
            _currentPetLevel++;
        }
        Save();
        return true;
    }
    /// <summary>
    /// Each item-level step resets the pet level to 1, e.g. level 2 of 3 becomes level 3 with pet
    /// 1; at the top nothing changes but Save still runs.
    /// </summary>
    public virtual bool BuyLevel()
    {
        if (_currentItemLevel < itemLevels.Length)
        {
            _currentItemLevel++;
            _currentPetLevel = 1;
        }
        Save();
        return true;
    }
    /// <summary>
    /// Sets the top item level without touching _currentPetLevel, then saves.
    /// </summary>
    public void upgradeToFullLevel()
    {
        _currentItemLevel = itemLevels.Length;
        Save();
    }
	
	
    /// <summary>
    /// Incremented once by every Buy call, whatever amount was added.
    /// </summary>
    private int _boughtCount = 0;

    /// <summary>
    /// Units held; -1 means owned for good, which purchased and UseItem treat specially.
    /// </summary>
    private int _currentCount;

    private int _giveCount = 0;

    private int _packCount = 0;

    private float _packCost = 0;

    private Currency _currentCurrency;

    private string _currentRmbCost;

    private float _discount = 0;
	
	private int _activityGemCount = 0;
	
	public int activityGemCount{get{return _activityGemCount;}}

    /// <summary>
    /// True only for unlocked items that are not yet permanently owned.
    /// </summary>
    public bool purchasable
    {
        get { return unLocked && !(_currentCount < 0); }
    }

    public bool purchased
    {
        get { return _currentCount < 0; }
    }

    public int giveCount
    {
        get { return _giveCount; }
    }

    public int packCount
    {
        get { return _packCount; }
    }
	
	/// <summary>
	/// The discounted cost truncated to a whole number, e.g. packCost 99 with discount 0.8 gives
	/// 79.2, returned as 79.
	/// </summary>
	public float currentCost
	{
		get {
				float tempcost = _packCost * _discount;
				return (int)tempcost;
		}
	}

    public float currentDiscount
    {
        get { return _discount; }
        set { _discount = value; }
    }

    /// <summary>
    /// With no explicit string set, formats _packCost to two decimals, e.g. 6 gives "6.00".
    /// </summary>
    public string currentRmbCost
    {
        get {
			return string.IsNullOrEmpty(_currentRmbCost)? string.Format("{0:0.00}",_packCost) : _currentRmbCost;
        }
        set
        {
            _currentRmbCost = value;
        }
    }

    public Currency currentCurrency
    {
        get { return _currentCurrency; }
    }

    public int currentCount
    {
        get { return _currentCount; }
        set { _currentCount = value; }
    }

    public int boughtCount
    {
        get { return _boughtCount; }
        set { _boughtCount = value; }
    }

    /// <summary>
    /// Save key used by Load and Save; subclasses override it so their records stay apart.
    /// </summary>
    public virtual string propID
    {
        get { return "ItemProduct"; }
    }

    /// <summary>
    /// Adds one pack, e.g. count 3 with packCount 5 gives 8; a negative packCount or an already
    /// negative count sets -1, making the item owned for good, and -1 then stays.
    /// </summary>
    public virtual bool Buy()
    {
        if (_currentCount >= 0 && _packCount >= 0)
        {
            _currentCount += _packCount;
        }
        else
        {
            _currentCount = -1;
        }
        _boughtCount++;
        Save();
        return true;
    }

    /// <summary>
    /// Like Buy(), but adds the given count instead of packCount; a negative packCount still
    /// switches to permanent ownership.
    /// </summary>
    public virtual bool Buy(int count)
    {
        if (_packCount >= 0 && _currentCount >= 0)
        {
            _currentCount += count;
        }
        else
        {
            _currentCount = -1;
        }
        _boughtCount++;
        Save();
        return true;
    }

    /// <summary>
    /// Consumes one unit and saves when stock is positive; a permanent item returns true with no
    /// change or save, and zero stock returns false.
    /// </summary>
    public override bool UseItem()
    {
        if (_currentCount > 0)
        {
            _currentCount--;
            Save();
            return true;
        }
        else if (_currentCount < 0)
        {
            return true;
        }
        return false;
    }

    public void RefreshCost()
    {
    }

    public override void Load()
    {
        base.Load();

        _giveCount = androidProductInfo.giveCount;
        _packCount = androidProductInfo.packCount;
        _packCost = androidProductInfo.packCost;
        _discount = androidProductInfo.discount;
        _currentCurrency = androidProductInfo.currency;
		_activityGemCount = androidProductInfo.activityGemCount;

        // Any discount outside (0,1], including an unset 0, is treated as no discount, e.g. 0
        // becomes 1.
        if (_discount <= 0 || _discount > 1)
        {
            _discount = 1f;
        }

        // Saved records have the form "count,bought,itemLevel,petLevel", as written by Save.
        string saveStr = KGameState.GetString(propID);
        if (!string.IsNullOrEmpty(saveStr))
        {
            // Any saved record marks the item unlocked.
            unLocked = true;

            string[] sub = saveStr.Split(',');
            // int.TryParse leaves 0 when a field does not parse; sub[1] requires at least two
            // fields.
            int.TryParse(sub[0], out _currentCount);
            int.TryParse(sub[1], out _boughtCount);
			// A two-field record sets both levels to 0.
			if(sub.Length < 3)
			{
				// NORMAL count,bought count
				
				_currentItemLevel = 0;
                _currentPetLevel = 0;
			}
			else 
			{
				// LEVEL 
				int.TryParse(sub[2], out _currentItemLevel);
				// A three-field record gets pet level 1, matching the start value used when no
				// record exists.
				if (sub.Length < 4)
                {
					_currentPetLevel = 1;
                }
                else
                {
                    int.TryParse(sub[3], out _currentPetLevel);
                }
            }
        }
        else
        {
            // With no saved record the stock starts at giveCount, except that giveCount 2 starts
            // at 0.
            if (_giveCount == 2)
            {
                _currentCount = 0;
            }
            else
            {
                _currentCount = _giveCount;
            }
            _boughtCount = 0;

            _currentItemLevel = 0;
            _currentPetLevel = 1;
        }
    }

    /// <summary>
    /// Always writes all four fields, so the next Load takes the four-field branch.
    /// </summary>
    public override void Save()
    {
        base.Save();
        string saveStr = string.Format("{0},{1},{2},{3}", _currentCount, _boughtCount, _currentItemLevel,_currentPetLevel);
        KGameState.SetString(propID, saveStr);
    }
}
