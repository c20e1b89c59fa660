/*
 * Detail panel for the pet in the static currenPet: name, rarity, level stars, current and next
 * skill text, prices and a 3D model under petAnchor. Open fills everything and adds the button
 * handlers, and Close removes them. The upgrade button evolves when the pet level has reached the
 * number of petlevelInfo entries for its current item level, and upgrades otherwise; each buy path
 * sets _payInfo and calls BuyPet. BuyResponse, subscribed while enabled, reacts to a successful
 * non-"Pack" purchase by advancing the outfit after an evolution, playing an effect and calling
 * Refresh.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 出战宠物详情UI
/// </summary>
public class PetDetailsWidget : NGUIBuyWidget {
    
    public static PetDetailsWidget Instance;
    
    /// <summary>
    /// Must be set by other code before Open, which reads it at once.
    /// </summary>
    public static KItemPet currenPet;

    #region variable
    /// <summary>
    ///购买结构体 
    /// </summary>
    private KItemProduct.paymentInfo _payInfo;

    /// <summary>
    /// 宠物名称
    /// </summary>
    public UILabel petNameLabel;

    /// <summary>
    /// 宠物技能icon
    /// </summary>
    public UISprite petSkillIcon;

    /// <summary>
    /// 宠物模型预设
    /// </summary>
    public Transform petAnchor;

    /// <summary>
    /// 描述技能名字
    /// </summary>
    public UILabel skillNameLabel;

    /// <summary>
    /// 当前宠物技能描述
    /// </summary>
    public UILabel[] nowSkillContentLabel;

    /// <summary>
    /// 还没解锁的宠物技能描述
    /// </summary>
    public UILabel[] nextSkillContentLabel;

    /// <summary>
    /// 当前宠物技能等级
    /// </summary>
    public UILabel skillClassLabel;

    /// <summary>
    /// 升级按钮
    /// </summary>
    public GameObject upgradeButton;

    /// <summary>
    /// 全部购买按钮
    /// </summary>
    public GameObject buyFullButton;

    /// <summary>
    /// 等级图标
    /// </summary>
    public UISprite[] skillSprite;

    /// <summary>
    /// 宠物Icon
    /// </summary>
    public UISprite[] petIcon;

    /// <summary>
    /// 宠物稀有度
    /// </summary>
    public UILabel rarityLabel;

    /// <summary>
    /// 宠物阶级说明
    /// </summary>
    public UILabel petclassDescriptionLabel;

    /// <summary>
    /// Element 1 holds the next-level skill section, hidden once the level cap is reached.
    /// </summary>
    public GameObject[] petSkillPart;
    
    /// <summary>
    /// 升级技能语言
    /// </summary>
    public UILabel upgradeLabel;

    /// <summary>
    /// 升级技能图标
    /// </summary>
    public UISprite upgradeSprite;

    /// <summary>
    /// 升级技能价格
    /// </summary>
    public UILabel upgradePriceLabel;
    
    /// <summary>
    /// 全部购买价格
    /// </summary>
    public UILabel buyFullPriceLabel;
    
    /// <summary>
    /// 全部购买图标
    /// </summary>
    public UISprite buyFullSprite;

    /// <summary>
    /// 宠物升阶特效
    /// </summary>
    public GameObject upSkillPlayerFX;
    
    public UISprite petR;

    /// <summary>
    /// Indexed together with clickSprite in InitClickPet, so clickSprite needs at least as many
    /// entries.
    /// </summary>
    public Transform[] ClickPetT;

    public UISprite[] clickSprite;
    #endregion
    
    /// <summary>
    /// 升阶描述
    /// </summary>
    private bool _isUp = false;

    /// <summary>
    /// 当前宠物关卡阶级
    /// </summary>
    private int _currentLevel = -1;

    /// <summary>
    /// 当前宠物等级阶级
    /// </summary>
    private int _currentPetLevel = -1;

    /// <summary>
    /// Clothes index, as text, of the model currently shown; SetPetModel skips the rebuild when
    /// asked for the same value.
    /// </summary>
    [HideInInspector]
    public string currentString = string.Empty;

    /// <summary>
    /// 宠物播放动画频率
    /// </summary>
    private bool isPlayUpgrade;
    private float animInterval;
    private float animTS;
    private Animator animator;

    /// <summary>
    /// 用于显示模型
    /// </summary>
    private KPetModel model;
    private GameObject itemModel;

    /// <summary>
    /// Last selection effect spawned by SetPetModel; destroyed before a new one is created.
    /// </summary>
    private GameObject playFx;
    public GameObject selectFX;

    private Vector3 _standardScale;

    /// <summary>
    /// Last upgrade effect spawned by BuyResponse; destroyed before a new one is created.
    /// </summary>
    private GameObject fx;
    
    #region override

    void Awake() {
        Instance = this;
    }

    void Start() {
        _standardScale = widget.transform.localScale;
    }

    void OnEnable() {
        KItemManager.OnBuyProductResponse += this.BuyResponse;
    }

    void OnDisable() {
        KItemManager.OnBuyProductResponse -= this.BuyResponse;
    }
    
    /// <summary>
    /// 打开宠物界面
    /// </summary>
    public override void Open() {
        // The base class's Open and Init run before the labels are filled and the widget is shown.
        base.Open();
        Init();
        InitClickPet(currenPet.itemName);
        Refresh();
        widget.SetActive(true);

        if (currenPet != null) {

            SetPetModel(currenPet.itemName, false, true);
        }

        // Handlers are added on every Open and removed in Close; the two must stay paired or one
        // click would fire several purchases.
        UIEventListener.Get(upgradeButton).onClick += ClickUpgrade;
        UIEventListener.Get(buyFullButton).onClick += ClickBuyFull;

        widget.transform.localScale = _standardScale;
        iTween.ScaleFrom(widget, iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));

    }

    /// <summary>
    /// 关闭宠物界面
    /// </summary>
    public override void Close() {
        base.Close();
        UIEventListener.Get(upgradeButton).onClick -= ClickUpgrade;
        UIEventListener.Get(buyFullButton).onClick -= ClickBuyFull;
        if (model != null) {
            // Reapplies the material for the model's own clothesIndex when the panel closes.
            model.changePetMateral(model.clothesIndex);
        }
        widget.transform.localScale = _standardScale;
        iTween.ScaleTo(widget, iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.25f, "easetype", iTween.EaseType.easeInBack,
                                "oncomplete", "OnClose", "oncompletetarget", gameObject));
    }
    
    public void OnClose() {
        widget.SetActive(false);
    }
    
    /// <summary>
    /// Indexes 0, 1 and 2 become the Chinese numerals one to three in front of "阶外观"; any other
    /// index leaves just "阶外观".
    /// </summary>
    public void RefreshClassDescription(int index) {
        string description = string.Empty;
        switch (index) {
            case 0: description = "一"; break;
            case 1: description = "二"; break;
            case 2: description = "三"; break;
        }
        petclassDescriptionLabel.text = description + "阶外观";
    }
    #endregion

    #region IButtonControl
    private void ClickUpgrade(GameObject button) {
        // currentItemLevel is 1-based, hence the -1. The level cap is the petlevelInfo length of
        // that item level: with 5 entries, pet level 5 evolves and levels below 5 upgrade.
        if (currenPet.currentPetLevel == currenPet.itemLevels[currenPet.currentItemLevel - 1].petlevelInfo.Length) {
            Evolve();
        } else {
            Upgrade();
        }
    }

    private void ClickBuyFull(GameObject button) {
        // At the level cap, buying all levels is refused with a message to evolve first.
        if (currenPet.currentPetLevel == currenPet.itemLevels[currenPet.currentItemLevel - 1].petlevelInfo.Length) {
            InfoWidget.instance.Open("等级已达上限，请进阶后再进行升级操作");
        } else {
            BuyFull();
        }
    }
    /// <summary>
    /// 购买结果
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="flag"></param>
    /// <param name="info"></param>
    public override void BuyResponse(KItemProduct ip, bool flag, string info) {
        // The base handler runs first, then this widget's own reaction.
        base.BuyResponse(ip, flag, info);
       
        // Products whose names contain "Pack" are ignored here.
        if (!ip.itemName.Contains("Pack")) {
            // Reacts only to a successful purchase while a pet is set and the panel is visible.
            if (flag && currenPet != null && widget.activeSelf) {
                if (_isUp) {
                    //升阶
                    model.clothesIndex++;
                    SetPetModel("" + model.clothesIndex, true, false);
                    RefreshClassDescription(model.clothesIndex);
                    if (PetListWidget.Instance) {
                        for (int i = 0; i < PetListWidget.Instance._items.Length; i++) {
                            if (PetListWidget.Instance._items[i].name.Equals(currenPet.itemName)) {
                                PetListWidget.Instance._items[i].SetModel(currenPet.itemName);
                                break;
                            }
                        }
                    }
                    _isUp = false;
                }
                if (fx != null) {
                    GameObject.Destroy(fx);
                }
                // Spawned under petAnchor, then given identity rotation and detached from its
                // parent so it no longer follows the anchor.
                fx = TransformUtils.Instantiate(upSkillPlayerFX, petAnchor);
                fx.transform.rotation = Quaternion.identity;
                fx.transform.parent = null;
                Refresh();
            }
        }
    }

    /// <summary>
    /// 设置价格图标和价格
    /// </summary>
    private void GetCurrency(KItemProduct.paymentInfo pay, UISprite sprite, UILabel label) {
        // Sets the price icon from the currency and the label from pay.cost; unlike the egg panel,
        // Rmb keeps an icon and a numeric cost.
        switch (pay.currency) {
            case KItemProduct.Currency.Coin:
                sprite.spriteName = "coin";
                break;
            case KItemProduct.Currency.Gem:
                sprite.spriteName = "gem";
                break;
            case KItemProduct.Currency.Rmb:
                sprite.spriteName = "rmb";
                break;
        }
        label.text = pay.cost.ToString();
    }


    private void InitClickPet(string petName)
    {
        for(int i = 0; i < ClickPetT.Length; i++)
        {
            ClickPetT[i].name = i.ToString();
            // Each slot is named by its index, and its icon name is the pet's iconName with that
            // index added, e.g. slot 2 uses iconName + "2".
            NGUIUtils.SetIcon(ref clickSprite[i], currenPet.iconName+i, false);
        }
    }

    /// <summary>
    /// Unless isStart is true, a request for the outfit already shown is skipped. With isStart the
    /// outfit text comes from the new model's clothesIndex, otherwise from currString; it is then
    /// parsed to set the material and the class description.
    /// </summary>
    public void SetPetModel(string currString, bool isPlayFx, bool isStart) {
        if (currentString.Equals(currString) && !isStart) {
            return;
        }
        if (itemModel != null) {
            GameObject.Destroy(itemModel);
        }
        // A new model instance is made on each call; the previous one was destroyed just before.
        itemModel = GameObject.Instantiate(KPetManager.Instance.GetPetModel(currenPet.itemName)) as GameObject;
        this.model = itemModel.GetComponent<KPetModel>();
        if (!isStart) {
            currentString = currString;
        } else {
            currentString = model.clothesIndex + "";
        }
        this.model.changePetMateral(KConfig.MyParse(currentString));
        RefreshClassDescription(KConfig.MyParse(currentString));

        itemModel.transform.parent = petAnchor;
        if (isPlayFx) {
            if (playFx != null) {
                GameObject.Destroy(playFx);
            }
            playFx = TransformUtils.Instantiate(selectFX, petAnchor);
            playFx.transform.rotation = Quaternion.identity;
            playFx.transform.parent = null;
        }
        var pV = itemModel.transform.localPosition;
        var sV = itemModel.transform.localScale;
        // "pet_3" is placed 100 units lower at scale 60; every other pet sits at the anchor origin
        // at scale 70.
        if (currenPet.itemName.Equals("pet_3")) {
            pV.y = -100;
            pV.x = 0;
            pV.z = 0;
            sV = new Vector3(60f, 60f, 60f);
        } else {
            pV = Vector3.zero;
            sV = new Vector3(70f, 70f, 70f);
        }
        itemModel.transform.localPosition = pV;
        itemModel.transform.localScale = sV;
        itemModel.transform.localRotation = Quaternion.identity;
        // The anchor is turned 180 degrees about Y on every call.
        petAnchor.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
    }

    #endregion

    #region private method
    /// <summary>
    /// Rebuilds every label, star, button and price from currenPet; with no pet it logs and
    /// returns.
    /// </summary>
    public void Refresh() {
        if (currenPet == null) {
            print("pet is null at (PetDetailsWidget)");
            return;
        }
        //刷新角色名
        petNameLabel.text = currenPet.displayName;
        skillNameLabel.text = currenPet.itemLevels[0].levelDescription;
       
        //icon
        NGUIUtils.SetIcon(ref petSkillIcon, currenPet.petSkillIcon, true);
        
        
        //刷新宠物稀有度
        NGUIUtils.SetIcon(ref petR, currenPet.rarityDescription, true);
        _currentLevel = currenPet.currentItemLevel;
        _currentPetLevel = currenPet.currentPetLevel;

        buyFullButton.SetActive(true);
        upgradeButton.SetActive(true);
        
        // At the level cap the label reads "full level" and the buy-all button is hidden.
        if (_currentPetLevel == currenPet.itemLevels[currenPet.currentItemLevel - 1].petlevelInfo.Length) {
            skillClassLabel.text = "等级.满级";
            buyFullButton.SetActive(false);
        } else {
            skillClassLabel.text = "等级." + _currentPetLevel;
        }


        //随宠物升级，星星的点亮
        for (int i = 0; i < skillSprite.Length; i++) {
            // Stars below the pet level are lit: level 3 lights stars 0, 1 and 2.
            if (i < _currentPetLevel) {
                NGUIUtils.SetSprite(ref skillSprite[i], "upgradeBg", true, NGUIUtils.instance.globalAtlas);
            } else {
                NGUIUtils.SetSprite(ref skillSprite[i], "unupgradeBg", true, NGUIUtils.instance.globalAtlas);
            }
        }
        
        //一次性花费
        GetCurrency(currenPet.GetPetFullPaymentInfo(_currentLevel), buyFullSprite, buyFullPriceLabel);
        //升级花费
        if (_currentLevel == currenPet.itemLevels.Length) {
            // On the last item level at its cap both buttons are hidden; below the cap the button
            // shows the price for the next pet level.
            if (_currentPetLevel == currenPet.itemLevels[currenPet.itemLevels.Length - 1].petlevelInfo.Length) {
                buyFullButton.SetActive(false);
                upgradeButton.SetActive(false);
            } else {
                upgradeLabel.text = "升级";
                GetCurrency(currenPet.GetPaymentInfoBuyPetLevel(_currentPetLevel + 1), upgradeSprite, upgradePriceLabel);
            }
                   
        } else if (_currentPetLevel == currenPet.itemLevels[currenPet.currentItemLevel - 1].petlevelInfo.Length) {
            // At the cap of a lower item level the button becomes "evolve", priced for the next
            // item level.
            upgradeLabel.text = "进阶";
            GetCurrency(currenPet.GetPaymentInfoByLevel(_currentLevel + 1), upgradeSprite, upgradePriceLabel);
        } else {
            upgradeLabel.text = "升级";
            GetCurrency(currenPet.GetPaymentInfoBuyPetLevel(_currentPetLevel + 1), upgradeSprite, upgradePriceLabel);
        }

        // At the cap the next-skill section is hidden and SetSkillContent skips the next-level
        // labels.
        if (_currentPetLevel == currenPet.itemLevels[currenPet.currentItemLevel - 1].petlevelInfo.Length) {
            petSkillPart[1].SetActive(false);
            SetSkillContent(true);
        } else {
            petSkillPart[1].SetActive(true);
            SetSkillContent(false);
        }
    }

    /// <summary>
    /// 设置技能的信息描述
    /// </summary>
    /// <param name="max"></param>
    private void SetSkillContent(bool max) {
        int pl = currenPet.currentPetLevel;
        // Reads the first skill entry for the current pet level; the second label shows its value
        // as cooldown seconds.
        nowSkillContentLabel[0].text = currenPet.GetPetSkillInfo(_currentPetLevel)[0].skillName;
        nowSkillContentLabel[1].text = "冷却时间：" + currenPet.GetPetSkillInfo(_currentPetLevel)[0].skillValue + "秒";
        if (!max) {
            // Only below the cap, the next level's skill name and cooldown come from level + 1.
            nextSkillContentLabel[0].text = currenPet.GetPetSkillInfo(_currentPetLevel + 1)[0].skillName;
            nextSkillContentLabel[1].text = "冷却时间：" + currenPet.GetPetSkillInfo(_currentPetLevel + 1)[0].skillValue + "秒";
        }
    }
    #endregion

    #region 宠物升级
    /// <summary>
    /// 宠物升级技能
    /// </summary>
    public void Upgrade() {
        // _isUp is cleared so a successful upgrade does not advance the outfit in BuyResponse.
        _isUp = false;
        int level = currenPet.currentPetLevel;
        _payInfo = currenPet.GetPaymentInfoBuyPetLevel(level + 1);
        BuyPet(currenPet, _payInfo, KItemPet.BuyPetType.BuyLevel);
    }

    /// <summary>
    /// 购买宠物升级到满级
    /// </summary>
    public void BuyFull() {
        _isUp = false;
        // The price for buying all levels is looked up by the current item level, not by the pet
        // level.
        int level = currenPet.currentItemLevel;
        _payInfo = currenPet.GetPetFullPaymentInfo(level);
        BuyPet(currenPet, _payInfo, KItemPet.BuyPetType.BuyFullLevel);
    }

    /// <summary>
    /// 宠物进化
    /// </summary>
    public void Evolve() {
        // _isUp tells BuyResponse to advance the outfit once the purchase succeeds.
        _isUp = true;
        int level = currenPet.currentItemLevel;
        // The price is that of the next item level.
        _payInfo = currenPet.GetPaymentInfoByLevel(level + 1);
        BuyPet(currenPet, _payInfo, KItemPet.BuyPetType.BuyEvolution);
    }
    #endregion
}
