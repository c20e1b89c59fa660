/*
 * Shows one pop-up panel that is reused for many kinds of notice: a plain announcement, a lover
 * code, a new-clothes reward, endless-mode hints, a vote, feathers, free-trial clothes, a seckill
 * pack, box treasure and a change result. Each public Open or Show method hides every other
 * sub-panel, shows its own, fills its labels, binds one click handler to the shared button, and
 * then calls showAnnouncement to scale the panel in. Close slides the panel down, and the iTween
 * callbacks OnOpened and OnClose finish each animation. Purchases started from the panel go
 * through KItemManager, and the result returns through the BuyResponse event handler. That handler
 * is subscribed only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Single widget whose contents change with the Open method that was called last; the shared button
/// keeps only the handler that method bound.
/// </summary>
public class AnnouncementWidget : NGUIBuyWidget
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened widget; other widgets and
    /// controllers call the notice methods through it.
    /// </summary>
    public static AnnouncementWidget instance;

    public UILabel announcementLabel;
    public GameObject OpenOTTGetFeather;
    public UILabel feathrtNeedNumLabel;
    public GameObject theButton;
    public UILabel buttonLabel;
    public GameObject scrollview;
    public GameObject loverNoticeLabel;
    public UILabel codeLabel;
    public UILabel clothesLabel;
    public UILabel skillLabel;
    public GameObject level;
    public UISprite clothesIcon;
    public UISprite skillIcon;
    public GameObject EndlessNotice;
    public GameObject loverHintLabel;
    public GameObject voteNoticeLabel;
    public GameObject freeClothLabel;
    public GameObject freeClothEndLabel;
    public GameObject seckillPackLabel;
    public UILabel[] giveItemCountLabel;
    public UILabel[] giveCostLabel;
    public UISprite[] giveItemSprite;
    public UISprite[] giveCostSprite;
    public UILabel giveLifeLabel;
    public UILabel freeClothNameLabel;
    public UILabel labelEndless;
    public UILabel freeclothEndNameLabel;
    public UISprite freeClothSprite;
    public UISprite priceSprite;
    public UILabel priceLabel;
    public UILabel buyClothLabel;
    public UISprite bubbleSprite;
    public UISprite discountSprite;
    public UILabel discountLabel;
    public GameObject getBoxLabel;
    public UILabel[] getTreasureCountLabel;
    public UISprite getTreasureItemSprite;
    public GameObject changeLabel;

    /// <summary>
    /// Stays -1 until OpenChangeSuccess stores the caller's index.
    /// </summary>
    private int _index = -1;
    /// <summary>
    /// Level passed to OpenEndlessNotice and read later by GoEndlessPosition and CloseEndless,
    /// which therefore need that method to have run first.
    /// </summary>
    private KLevel l;
    /// <summary>
    /// Product shown by the free-cloth end notice or used by the try-on flow; Close checks it to
    /// restore its unlock state.
    /// </summary>
    private KItemProduct item;
    private KItemProduct[] _gem;
    private Vector3 _standardScale;
    private Vector3 _originalPostion;
    /// <summary>
    /// Seckill contents (items, currencies, lives) read from the first entry of the "seckillPack"
    /// group.
    /// </summary>
    private KItemSecKill giveItem;
    /// <summary>
    /// The same first seckill entry, read as a product so that it can be bought and matched in
    /// BuyResponse.
    /// </summary>
    private KItemProduct giveProduct;
    /// <summary>
    /// unLocked value of item from before the free-cloth end notice, restored by Close if no
    /// purchase completed.
    /// </summary>
    private bool lockFlag;
    /// <summary>
    /// Set once the free-cloth end notice has shown an unpurchased item, which lets Close restore
    /// lockFlag.
    /// </summary>
    private bool flag;
    /// <summary>
    /// Item discount saved before the notice overwrites it with 0.5.
    /// </summary>
    private float discount;
    private string strS = "placeholdercallsample";
    private string[] strUrl ={"_1110112032_dad", "_364719384_dad", "_789684375_dad", "_9032985723_dad" };


    /// <summary>
    /// Registers the static instance before any Start runs, so other objects can reach the widget
    /// during their own Start.
    /// </summary>
    void Awake()
    {
        instance = this;
    }
    
    // Use this for initialization
    void Start()
    {
        // Caches the resting scale and position. showAnnouncement and Close animate around these
        // values, so an Open call made before Start would scale the panel to a zero vector.
        _standardScale = widget.transform.localScale;
        _originalPostion = widget.transform.localPosition;
        // Each entry of the gem group is cast to KItemProduct. An entry of another type becomes
        // null in _gem.
        KItem[] temp = KItemManager.Instance.GetItemGroup(GemGroup).items;
        _gem = new KItemProduct[temp.Length];
        for (int i = 0; i < temp.Length; i++)
        {
            _gem[i] = temp[i] as KItemProduct;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    

    /// <summary>
    /// Shared final step of every Open method: it writes both texts, hides the body label while the
    /// panel grows, opens the base widget and resets the scale to the cached one. ScaleFrom with x
    /// and y at 0 then grows the panel from nothing to that scale in 0.5 s, overshooting slightly
    /// with easeOutBack, and calls OnOpened on this object when done.
    /// </summary>
    void showAnnouncement(string announcementText, string buttonText)
    {
        announcementLabel.text = announcementText;
        buttonLabel.text = buttonText;
        // just to get the label dimensions so they'll be correct for the width/height assignments below
        announcementLabel.gameObject.SetActive(false);
        base.Open();
        widget.SetActive(true);
        widget.transform.localScale = _standardScale;
        iTween.ScaleFrom(
            widget,
            iTween.Hash(
            "x", 0f,
            "y", 0f,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutBack,
            "oncomplete", "OnOpened",
            "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Plain text announcement: only the scroll view stays visible among the panels toggled here,
    /// and the button just closes the widget.
    /// </summary>
    public void Open(string announcementText, string buttonText)
    {
        scrollview.SetActive(true);
        loverHintLabel.SetActive(false);
        loverNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        labelEndless.gameObject.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(false);
        freeClothEndLabel.SetActive(false);
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);
        // Assigning onClick replaces whatever handler an earlier notice bound to the same button.
        UIEventListener.Get(theButton).onClick = CloseSelf;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// Lover-code notice: the text goes to codeLabel and to the shared announcement label, and the
    /// button only closes.
    /// </summary>
    public void OpenLoverNotice(string announcementText, string buttonText)
    {
        codeLabel.text = announcementText;
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(true);
        loverHintLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        labelEndless.gameObject.SetActive(false);
        freeClothLabel.SetActive(false);
        freeClothEndLabel.SetActive(false);
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);
        UIEventListener.Get(theButton).onClick = CloseSelf;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// New-clothes reward: the clothes and skill icons take their sprite names straight from the
    /// arguments, and the description fills skillLabel.
    /// </summary>
    public void GetClothesNotice(string announcementText, string buttonText, string clothesName, string skillName,string skillDescription)
    {
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(true);
        clothesLabel.text = announcementText;
        EndlessNotice.SetActive(false);
        labelEndless.gameObject.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(false);
        freeClothEndLabel.SetActive(false);
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);

        clothesIcon.spriteName = clothesName;
        skillIcon.spriteName = skillName;
        skillLabel.text = skillDescription;

        UIEventListener.Get(theButton).onClick = CloseSelf;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// Endless-mode hint: stores the level so that the button can later move the map to that
    /// level's endless position.
    /// </summary>
    public void OpenEndlessNotice(string announcementText, string buttonText, KLevel level)
    {
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(true);
        labelEndless.gameObject.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(false);
        freeClothEndLabel.SetActive(false);
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);

        l = level;

        UIEventListener.Get(theButton).onClick = GoEndlessPosition;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// Used when endless mode needs an earlier level finished. levelName is stored as the button's
    /// GameObject name, because jumpMap receives only the button and picks the map position from
    /// its name; the name stays changed until another call sets it.
    /// </summary>
    public void OpenEndlessNeedLevelCompleted(string announcementText, string buttonText, string levelName)
    {
        labelEndless.gameObject.SetActive(true);
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(false);
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);

        labelEndless.text = announcementText;
        theButton.name = levelName;

        UIEventListener.Get(theButton).onClick = jumpMap;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// Vote notice: the button closes this widget and hands over to the scene switcher's vote
    /// action.
    /// </summary>
    public void OpenVoteNotice(string announcementText, string buttonText)
    {
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(true);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        labelEndless.gameObject.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(false);
        freeClothEndLabel.SetActive(false);
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);
        UIEventListener.Get(theButton).onClick = OpenVoteScene;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// Feather notice: the text also goes to the feather-needed label, and the button opens the OTT
    /// eggs widget.
    /// </summary>
    public void OpenGetFeatherNotice(string announcementText, string buttonText)
    {
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        labelEndless.gameObject.SetActive(false);
        freeClothLabel.SetActive(false);
        OpenOTTGetFeather.SetActive(true);
        freeClothEndLabel.SetActive(false);
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);
        feathrtNeedNumLabel.text = announcementText;

        UIEventListener.Get(theButton).onClick = OpenOTT;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// Free-trial offer for a piece of clothing. Marking the notice as shown in KConfig happens
    /// here, at display time, before the player presses anything.
    /// </summary>
    public void ShowFreeClothNotice(string announcementText, string buttonText)
    {
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        labelEndless.gameObject.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(true);
        freeClothEndLabel.SetActive(false);

		KConfig.Instance.hasShowClothNotice = true;
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);

        freeClothNameLabel.text = announcementText;
        UIEventListener.Get(theButton).onClick = OpenClothSence;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// Offer shown when a free trial ends. It looks up the rolled item and either just closes if
    /// the item is owned, or shows it at half price with a buy button.
    /// </summary>
    public void ShowFreeClothEndNotice(string announcementText, string buttonText)
    {
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        labelEndless.gameObject.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(false);
        freeClothEndLabel.SetActive(true);
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);

        freeclothEndNameLabel.text = announcementText;
        KItemProduct[] products;
        // Category 0 takes the rolled player's clothes and any other value takes accessories.
        // rollClothNum indexes into that list, so it must be below its length.
        if (KConfig.Instance.rollClothCategory == 0)
        {
            products = KItemManager.Instance.GetClothesByPlayer(KConfig.Instance.rollClothPlayer);
            itemGroup = "clothes";
            item = products[KConfig.Instance.rollClothNum];
        }
        else
        {
            products = KItemManager.Instance.GetAccessorys();
            itemGroup = "accessory";
            item = products[KConfig.Instance.rollClothNum];
        }

        // After the base Init, each entry of IArr is cast into IPArr at the same index.
        // BuyResponse walks IPArr to recognise a purchase made from this group.
        Init();
        for (int i = 0; i < IArr.Length; i++)
        {
            IPArr[i] = IArr[i] as KItemProduct;
        }

        freeClothSprite.spriteName = item.iconName;

        // An owned item needs no offer: the price, bubble and discount sprites are hidden, the
        // button text is replaced by a fixed reply, and the button only closes.
        if (item.purchased)
        {
            buttonText = "好的";
            priceSprite.gameObject.SetActive(false);
            bubbleSprite.gameObject.SetActive(false);
            discountSprite.gameObject.SetActive(false);
            buyClothLabel.text = "继续闯关会获得更多其他物品的免费试用机会哦!";
            UIEventListener.Get(theButton).onClick = CloseSelf;
        }
        else
        {
			// Saves the unlock state and discount before they change, and sets flag so that Close
			// can put unLocked back if the player leaves without buying.
			flag = true;
            lockFlag = item.unLocked;
            discount = item.currentDiscount;
            priceSprite.gameObject.SetActive(true);
            bubbleSprite.gameObject.SetActive(true);
            discountSprite.gameObject.SetActive(true);
            buyClothLabel.text = "购买继续使用可获5折优惠哦!";
            // The price is forced to half. The label shows the discount times ten, so 0.5 appears
            // as "5".
            item.currentDiscount = 0.5f;
            discountLabel.text = (item.currentDiscount * 10f).ToString();

            // Coin, gem and feather prices show currentCost as a number, while the Rmb case shows
            // the ready-made currentRmbCost string. Each case also selects a matching currency
            // sprite.
            switch (item.currentCurrency)
            {
                case KItemProduct.Currency.Coin:
                    priceSprite.spriteName = "coin";
                    priceLabel.text = item.currentCost.ToString();
                    break;
                case KItemProduct.Currency.Gem:
                    priceSprite.spriteName = "gem";
                    priceLabel.text = item.currentCost.ToString();
                    break;
                case KItemProduct.Currency.Feather:
                    priceSprite.spriteName = "feather";
                    priceLabel.text = item.currentCost.ToString();
                    break;
                case KItemProduct.Currency.Rmb:
                    priceSprite.spriteName = "rmb";
                    priceLabel.text = item.currentRmbCost;
                    break;
            }

            UIEventListener.Get(theButton).onClick = BuyFreeCloth;
        }
        showAnnouncement(announcementText, buttonText);
    }


    /// <summary>
    /// Seckill pack offer: fills the item and currency rows from the first "seckillPack" entry and
    /// sets the shown flags in KConfig, so the offer counts as seen as soon as it opens.
    /// </summary>
    public void OpenSeckillActivity(string announcementText, string buttonText)
    {
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        labelEndless.gameObject.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(false);
        freeClothEndLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);

        // The same group entry is fetched twice with different casts. If it is not of the cast
        // type, that field becomes null.
        giveItem = KItemManager.Instance.GetItemGroup("seckillPack").items[0] as KItemSecKill;
        giveProduct = KItemManager.Instance.GetItemGroup("seckillPack").items[0] as KItemProduct;

        // The label and sprite arrays are walked by their own lengths, so giveItems and giveCost
        // must hold at least as many entries as the labels do.
        for (int i = 0; i < giveItemCountLabel.Length; i++)
        {
            giveItemCountLabel[i].text = "x" + giveItem.giveItems[i].giveCount;
            giveItemSprite[i].spriteName = giveItem.giveItems[i].item.iconName;
        }
        for (int i = 0; i < giveCostLabel.Length; i++)
        {
            switch (giveItem.giveCost[i].curr)
            {
                case KItemSecKill.curren.coin:
                    giveCostSprite[i].spriteName = "coinPack1";
                    break;
                case KItemSecKill.curren.gem:
                    giveCostSprite[i].spriteName = "gemPack1";
                    break;
                case KItemSecKill.curren.feather:
                    giveCostSprite[i].spriteName = "feather";
                    break;
            }
            // Only the first currency row gets an "x" prefix, so a count of 100 shows "x100" in
            // row 0 and "100" in the other rows.
            if (i == 0)
            {
                giveCostLabel[i].text = "x" + giveItem.giveCost[i].giveCount;
            }
            else
            {
                giveCostLabel[i].text = giveItem.giveCost[i].giveCount.ToString();
            }
        }

        // The life label is shown only for a positive life bonus; zero or less hides it.
        if (giveItem.giveLife > 0)
        {
            giveLifeLabel.gameObject.SetActive(true);
        }
        else
        {
            giveLifeLabel.gameObject.SetActive(false);
        }

        seckillPackLabel.SetActive(true);

        KConfig.Instance.showSecKill = false;
        KConfig.Instance.hasShowSecKill = true;

        UIEventListener.Get(theButton).onClick = BuySeckillPack;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// Stars-reward confirmation: it reuses the endless label to show a fixed success text, and the
    /// button only closes.
    /// </summary>
    public void GetStarsReward(string announcementText, string buttonText)
    {
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        labelEndless.gameObject.SetActive(true);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(false);
        freeClothEndLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(false);

        labelEndless.text = "领取成功";

        UIEventListener.Get(theButton).onClick = CloseSelf;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// Box-treasure result: getTreasureCountLabel needs at least three entries, which are filled
    /// with coins, gems and the named item's count. A coinCount of 50 shows as "+50", and name
    /// becomes the item sprite.
    /// </summary>
    public void GetBoxTreasure(string announcementText, string buttonText, int coinCount, int gemCount, string name, int count)
    {
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        labelEndless.gameObject.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(false);
        freeClothEndLabel.SetActive(false);
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(true);
        changeLabel.SetActive(false);

        getTreasureCountLabel[0].text = "+" + coinCount;
        getTreasureCountLabel[1].text = "+" + gemCount;
        getTreasureCountLabel[2].text = "+" + count;
        getTreasureItemSprite.spriteName = name;

        UIEventListener.Get(theButton).onClick = CloseSelf;
        showAnnouncement(announcementText, buttonText);
    }

    /// <summary>
    /// Change-success result: stores index in _index, and the button then only closes.
    /// </summary>
    public void OpenChangeSuccess(string announcementText, string buttonText, int index)
    {
        scrollview.SetActive(false);
        loverNoticeLabel.SetActive(false);
        voteNoticeLabel.SetActive(false);
        clothesLabel.gameObject.SetActive(false);
        EndlessNotice.SetActive(false);
        labelEndless.gameObject.SetActive(false);
        OpenOTTGetFeather.SetActive(false);
        freeClothLabel.SetActive(false);
        freeClothEndLabel.SetActive(false);
        seckillPackLabel.SetActive(false);
        getBoxLabel.SetActive(false);
        changeLabel.SetActive(true);
        _index = index;

        UIEventListener.Get(theButton).onClick = GoDad2;
        showAnnouncement(announcementText, buttonText);
    }

    void GoDad2(GameObject button)
    {
        Close();
    }

    /// <summary>
    /// Does nothing unless OpenSeckillActivity found a product. The reward itself is granted in
    /// BuyResponse once the purchase reports success.
    /// </summary>
    void BuySeckillPack(GameObject button)
    {
        if (giveProduct != null)
        {
            Buy(giveProduct);
        }
    }

    /// <summary>
    /// Unlocks the free-trial item at half price before buying. If no successful purchase follows,
    /// Close restores unLocked from lockFlag.
    /// </summary>
    void BuyItem(KItemProduct product)
    {
        item.unLocked = true;
        item.currentDiscount = 0.5f;
        Buy(product);
    }

    /// <summary>
    /// Checks the balance before asking KItemManager to buy. A shortfall opens the coin or gem
    /// top-up widget instead, and Rmb goes straight to the purchase. Only these three currencies
    /// are handled here.
    /// </summary>
    void Buy(KItemProduct product)
    {
        switch (product.currentCurrency)
        {
            case KItemProduct.Currency.Coin:
                if (KGameState.Coin < product.currentCost)
                {
                    BuyCoinWidget.instance.Open();
                }
                else
                {
                    KItemManager.Instance.BuyProduct(product);
                }
                break;
            case KItemProduct.Currency.Gem:
                if (KGameState.Stone < product.currentCost)
                {
                    GemTipWidget.instance.Open();
                }
                else
                {
                    KItemManager.Instance.BuyProduct(product);
                }
                break;
            case KItemProduct.Currency.Rmb:
                KItemManager.Instance.BuyProduct(product);
                break;
        }
    }

    void BuyFreeCloth(GameObject button)
    {
        BuyItem(item);
    }


    /// <summary>
    /// Starts the free try-on from the free-cloth offer: it closes the panel, sets the KConfig
    /// try-on flags and resolves the rolled item the same way ShowFreeClothEndNotice does.
    /// </summary>
    void OpenClothSence(GameObject button)
    {
        Close();
		KConfig.Instance.onTryonCloth = true;
        KConfig.Instance.startFreeCloth = true;
        KConfig.Instance.onRollClothTimes = 1;

        KItemProduct[] products;
        if (KConfig.Instance.rollClothCategory == 0)
        {
            products = KItemManager.Instance.GetClothesByPlayer(KConfig.Instance.rollClothPlayer);
            item = products[KConfig.Instance.rollClothNum];
        }
        else
        {
            products = KItemManager.Instance.GetAccessorys();
            item = products[KConfig.Instance.rollClothNum];
        }
        // An item with a count of 0 is given -1 and unlocked, and that state is saved under its
        // propID as "count,1,level". An item at level 3 is stored as "-1,1,3", and
        // returnCurrentCount is set in KConfig.
        if(item.currentCount == 0)
        {
            item.currentCount = -1;
            item.unLocked = true;
            string store = string.Format("{0},{1},{2}",item.currentCount,1,item.currentItemLevel);
            KGameState.SetString(item.propID,store);
            KConfig.Instance.returnCurrentCount = true;
        }

        // After the item is put into use, the map controller's clothes screen is opened. This
        // relies on the active NGUIController being a MapUIController.
        item.UseItem();
        
        MapUIController controller = NGUIController.instance as MapUIController;
        controller.Clothes();
    }
    
    void OpenOTT(GameObject button)
    {
        Close();
        OTTEggsWidget.instance.Open();
    }
    
    void CloseSelf(GameObject button)
    {
        Close();
    }

    /// <summary>
    /// The button's name, set by OpenEndlessNeedLevelCompleted, chooses where the map scrolls. For
    /// example "level 2002" goes to levels[30] and "level 2008" goes to levels[190]. Each case
    /// closes this widget and any open endless selector first. Only these seven names cause any
    /// action.
    /// </summary>
    void jumpMap(GameObject button)
    {
        switch (button.name)
        {
            case "level 2001":
                Close();

                if (EndlessSelectWidget.instance.widget.activeSelf == true)
                {
                    EndlessSelectWidget.instance.Close();
                }

                MapUIController controller1 = NGUIController.instance as MapUIController;
                DragController.instance.SwipeMap(controller1.levels[0]);
                break;
            case "level 2002":
                Close();

                if (EndlessSelectWidget.instance.widget.activeSelf == true)
                {
                    EndlessSelectWidget.instance.Close();
                }

                MapUIController controller2 = NGUIController.instance as MapUIController;
                DragController.instance.SwipeMap(controller2.levels[30]);
                break;
            case "level 2004":
                Close();

                if (EndlessSelectWidget.instance.widget.activeSelf == true)
                {
                    EndlessSelectWidget.instance.Close();
                }

                MapUIController controller3 = NGUIController.instance as MapUIController;
                DragController.instance.SwipeMap(controller3.levels[60]);
                break;
            case "level 2005":
                Close();

                if (EndlessSelectWidget.instance.widget.activeSelf == true)
                {
                    EndlessSelectWidget.instance.Close();
                }

                MapUIController controller4 = NGUIController.instance as MapUIController;
                DragController.instance.SwipeMap(controller4.levels[90]);
                break;
            case "level 2006":
                Close();

                if (EndlessSelectWidget.instance.widget.activeSelf == true)
                {
                    EndlessSelectWidget.instance.Close();
                }

                MapUIController controller5 = NGUIController.instance as MapUIController;
                DragController.instance.SwipeMap(controller5.levels[126]);
                break;
            case "level 2007":
                Close();

                if (EndlessSelectWidget.instance.widget.activeSelf == true)
                {
                    EndlessSelectWidget.instance.Close();
                }

                MapUIController controller6 = NGUIController.instance as MapUIController;
                DragController.instance.SwipeMap(controller6.levels[150]);
                break;
            case "level 2008":
                Close();

                if (EndlessSelectWidget.instance.widget.activeSelf == true)
                {
                    EndlessSelectWidget.instance.Close();
                }

                MapUIController controller7 = NGUIController.instance as MapUIController;
                DragController.instance.SwipeMap(controller7.levels[190]);
                break;
        }
    }

    #region Unity static function

    // When open button is touched
    public override void Open()
    {
        // With no arguments, a plain announcement with fixed default texts is shown.
        Open("No information now", "OK");
    }

    // When close button is touched
    public override void Close()
    {
        // get rid of label so it doesn't interfere when this widget is animating
        announcementLabel.gameObject.SetActive(false);
        base.Close();
        //reset flag
        if(item != null && !item.purchased && flag){
			// Undoes the unlock made by BuyItem when the free-trial item is still not owned after
			// the offer.
			item.unLocked = lockFlag;
		}

        // move the widget out of view and then actually close it
        widget.transform.localScale = _standardScale;
        // Slides the panel 800 units below its resting spot in 0.4 s; from a resting y of 0 it
        // ends at -800. OnClose then hides it and moves it back, so the next open starts from the
        // cached position.
        iTween.MoveTo(
            widget,
            iTween.Hash(
            "x", _originalPostion.x,
            "y", _originalPostion.y - 800,
            "time", 0.4f,
            "islocal", true,
            "easetype", iTween.EaseType.easeInBack,
            "oncomplete", "OnClose",
            "oncompletetarget", gameObject));
    }

    // Called by iTween after the widget has animated open
    public void OnOpened()
    {
        // show the result
        announcementLabel.gameObject.SetActive(true);
        // Clears both notice flags in KConfig only after the opening animation ends, not when the
        // Open method is called.
        KConfig.Instance.needToShowNoticeText = false;
		KConfig.Instance.hasNewNoticeText = false;
    }

    // Called by iTween after the animation has closed the widget
    public void OnClose()
    {
        // show the label again so it's ready to be seen next time this widget opens
        announcementLabel.gameObject.SetActive(true);
        widget.SetActive(false);
        // After closing, any active treasure-box, score-box or stars-reward page refreshes itself,
        // since a reward or purchase made through this panel may have changed its data.
        if(TreasureBoxActivity.instance)
        {
            TreasureBoxActivity.instance.UpdateLevelData();
        }
        if(ScoreBoxActivity.instance)
            ScoreBoxActivity.instance.UpdateLevelData();
        if(starsRewardPage.Instance)
        {
            starsRewardPage.Instance.RefreshRewards();
        }
        widget.transform.localPosition = _originalPostion;
    }

    /// <summary>
    /// Valentine notice with fixed text. It shows the lover hint label but toggles no other panel,
    /// and it stops before binding or opening if the button is missing.
    /// </summary>
    public void OpenForValentineDay()
    {
        string conText = "浪漫情人节活动来啦！\n\n爱TA送TA[ff0000]“浪漫情人伞”[-]！";
        string btnText = "去看看";

        scrollview.SetActive(false);
        loverHintLabel.SetActive(true);
        if(theButton==null)
        {
            return;
        }
        UIEventListener.Get(theButton).onClick = ValentineDayActivity;
        showAnnouncement(conText, btnText);
    }

    public void CloseEndless()
    {
        // Closes, and for the six endless entry levels runs the map unlock check for the prepared
        // level once. Clearing endlessNext keeps a second call from repeating the check.
        Close();

        if (l.levelName=="level 3" || l.levelName=="level 33" || l.levelName=="level 63" || l.levelName=="level 93" || l.levelName=="level 128" || l.levelName=="level 153")
        {
            if (KConfig.endlessNext)
            {
                MapUIController controller = NGUIController.instance as MapUIController;
                controller.UnlockJudge(KLaunch.prepareLevelName);

                KConfig.endlessNext = false;
            }
        }
    }


    /// <summary>
    /// Moves the shared level marker to the endless position for the stored level and scrolls the
    /// map to it. For example "level 63" uses endlessPosArr[2]; any other name leaves the marker
    /// where it is but still scrolls.
    /// </summary>
    void GoEndlessPosition(GameObject button)
    {
        Close();

        MapUIController controller = NGUIController.instance as MapUIController;

        if (l.levelName == "level 3")
        {
            level.transform.localPosition = controller.endlessPosArr[0];
        }
        if (l.levelName == "level 33")
        {
            level.transform.localPosition = controller.endlessPosArr[1];
        }
        if (l.levelName == "level 63")
        {
            level.transform.localPosition = controller.endlessPosArr[2];
        }
        if (l.levelName == "level 93")
        {
            level.transform.localPosition = controller.endlessPosArr[3];
        }
        if (l.levelName == "level 128")
        {
            level.transform.localPosition = controller.endlessPosArr[4];
        }
        if (l.levelName == "level 153")
        {
            level.transform.localPosition = controller.endlessPosArr[5];
        }
                
        DragController.instance.SwipeMap(level);
    }

    void OpenVoteScene(GameObject button)
    {
        Close();
        SceneSwitchWidget.instance.VoteButton();
    }
    /// <summary>
    /// Marks the lover announcement as shown, opens the activity widget on its fifth tab and
    /// scrolls its list by 145 units on y.
    /// </summary>
    void ValentineDayActivity(GameObject button)
    {
        KConfig.Instance.bAlreadyShowLoverAnnouncement=true;
        Close();
        ActivityWidget.instance.Open();
        ActivityWidget.instance.buttonTouched_5();
        UIScrollView scrollView = ActivityWidget.instance.theScrollView.GetComponent<UIScrollView>();
        if (scrollView != null)
        {
            Vector3 posi = new Vector3(0,145,0);
            scrollView.MoveRelative(posi);
        }
    }

    /// <summary>
    /// Handles every purchase result reported by KItemManager while this widget is enabled. The
    /// flag parameter hides the field of the same name and is the purchase outcome. A successful
    /// buy of an IPArr product calls BuySuccess with its index and closes.
    /// </summary>
    void BuyResponse(KItemProduct ip, bool flag, string info)
    {
        if (IPArr != null && IPArr.Length > 0)
        {
            for (int i = 0; i < IPArr.Length; i++)
            {
                if (IPArr[i].itemName == ip.itemName && flag)
                {
                    BuySuccess(i);
                    Close();
                }
            }
        }
        // When the seckill pack is bought, each bundled item is unlocked and granted in its count,
        // the lives are added, and each currency entry adds its count to coins, gems or feathers
        // according to its type.
        if(giveProduct != null && giveProduct.itemName == ip.itemName && flag && giveItem!=null)
        {
            for (int i = 0; i < giveItem.giveItems.Length; i++)
            {
                giveItem.giveItems[i].item.unLocked = true;
                giveItem.giveItems[i].item.Buy(giveItem.giveItems[i].giveCount);
            }
            KLife.Life += giveItem.giveLife;

            for (int i = 0; i < giveItem.giveCost.Length; i++)
            {
                switch (giveItem.giveCost[i].curr)
                {
                    case KItemSecKill.curren.coin:
                        KGameState.Coin += giveItem.giveCost[i].giveCount;
                        break;
                    case KItemSecKill.curren.gem:
                        KGameState.Stone += giveItem.giveCost[i].giveCount;
                        break;
                    case KItemSecKill.curren.feather:
                        KGameState.Feather += giveItem.giveCost[i].giveCount;
                        break;
                }
            }
            Close();
        }
    }

    #endregion

    #region MonoBehaviour Functions

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps the static event from calling
    /// this widget while it is disabled, and from holding it after it is destroyed.
    /// </summary>
    void OnEnable()
    {
        KItemManager.OnBuyProductResponse += BuyResponse;
    }

    void OnDisable()
    {
        KItemManager.OnBuyProductResponse -= BuyResponse;
    }

    #endregion
}
