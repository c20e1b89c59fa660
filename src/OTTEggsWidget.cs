/*
 * Shows a scrollable shop panel of eggs and handles buying them. Start calls Init, which builds
 * one row per egg from KItemManager data into the grid; each row's BuyButton calls Buy with the
 * row index, read back from the row's name. Buy checks the daily remaining count and the balance
 * in the egg's currency, then opens a top-up or tip widget or asks KItemManager to buy. The result
 * arrives through KItemManager.OnBuyProductResponse, subscribed only while enabled, which lowers
 * the count for the index stored by Buy, refreshes that row and opens the egg-opening widget.
 */
using System;
using UnityEngine;

public class OTTEggsWidget : NGUIWidget {

    /// <summary>
    /// Assigned in Awake, so it points at the last awakened instance.
    /// </summary>
    public static OTTEggsWidget instance;

    public KItemUltraEgg[] eggArr;

    public UIScrollView scrollView;

    public Transform grid;

    /// <summary>
    /// 组合包控件
    /// </summary>
    public GameObject itemPrefab;

    /// <summary>
    /// Egg index most recently passed to Buy; BuyResponse changes this egg's counter, so Buy must
    /// run before the purchase result arrives.
    /// </summary>
    private int _index;

    /// <summary>
    /// Row objects parallel to eggArr, so row i shows eggArr[i]; stays null when there are no eggs.
    /// </summary>
    private GameObject[] _items;

    /// <summary>
    /// Item group name passed to KItemManager.GetItemGroup in Init.
    /// </summary>
    public static string GemGroup = "gemPack";

    /// <summary>
    /// Filled in Init by casting each item of the gem group; an item that is not a KItemProduct
    /// becomes a null entry, since the as-cast yields null.
    /// </summary>
    private KItemProduct[] _gemArr;

    /// <summary>
    /// Captured in Start after Init; Open and Close reset the widget to it before tweening, so an
    /// interrupted tween does not leave the panel shrunken.
    /// </summary>
    private Vector3 _standardScale;

    #region method
    /// <summary>
    /// 打开面板
    /// </summary>
    public override void Open() {
        // When the controller's lockFlag is set, the panel does not open at all, and base.Open is
        // skipped too.
        if (NGUIController.instance.lockFlag) {
            return;
        }
        base.Open();
        // The string read here is sent back to the platform prefixed with "hasPurchase:".
        var value = KPlatform.Instance.GetOnlineConfig("hasPurchase:true");
        KPlatform.Instance.OnConfigOnlineParameters("hasPurchase:" + value);
        widget.SetActive(true);
        // ScaleFrom tweens from 0.01 up to the current scale, so the full scale has to be restored
        // first or the panel would grow only to whatever size it had.
        widget.transform.localScale = _standardScale;
        iTween.ScaleFrom(widget, iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.4f, "easetype",
                                iTween.EaseType.easeOutBack)
        );
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public override void Close() {
        base.Close();
        widget.transform.localScale = _standardScale;
        // When the shrink finishes, iTween sends OnClose to this gameObject, which hides the
        // widget.
        iTween.ScaleTo(widget,iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.4f, "easetype", 
                                iTween.EaseType.easeInBack,"oncomplete", "OnClose", "oncompletetarget", gameObject)
        );
    }

    /// <summary>
    /// Public because iTween calls it by name through the oncomplete message.
    /// </summary>
    public void OnClose() {
        widget.SetActive(false);
    }

    /// <summary>
    /// Rebuilds every row from scratch: reloads the eggs and gem products, removes all old grid
    /// children, then creates and fills one row per egg.
    /// </summary>
    private void Init() {
        eggArr = KItemManager.Instance.GetUltraEggs();
        var gems = KItemManager.Instance.GetItemGroup(GemGroup);
        _gemArr = new KItemProduct[gems.items.Length];
        for (int i = 0; i < gems.items.Length; i++) {
            _gemArr[i] = gems.items[i] as KItemProduct;
        }
        
        if (grid.childCount > 0) {
            // Runs backwards because each immediate destroy removes a child and shifts the later
            // indices; destroying immediately clears the old rows before the new ones are added.
            for (int i = grid.childCount - 1; i >= 0; i--) {
                NGUITools.DestroyImmediate(grid.GetChild(i).gameObject);
            }
        }
        _items = null;
        if (eggArr != null && eggArr.Length > 0) {
            _items = new GameObject[eggArr.Length];
            for (int i = 0; i < eggArr.Length; i++) {
                
                GameObject item = TransformUtils.Instantiate(itemPrefab, grid);
                item.name = i.ToString();
                // The handler parses the parent's name, so row i must stay named "i"; renaming the
                // row would send clicks to the wrong egg.
                UIEventListener.Get(item.transform.Find("BuyButton").gameObject).onClick += (go) => Buy(KConfig.MyParse(go.transform.parent.name));
                // Lets a drag that starts on a row scroll the list.
                UIDragScrollView view = item.AddComponent<UIDragScrollView>();
                view.scrollView = scrollView;
                
                // Only rows 0, 1 and 2 each turn on their own name label; from row 3 on no name
                // label is shown.
                if (i == 0) {
                    UILabel nameLabel = item.transform.Find("NameLabel1").GetComponent<UILabel>();
                    nameLabel.gameObject.SetActive(true);
                    nameLabel.text = eggArr[i].displayName;
                }
                if (i == 1) {
                    UILabel nameLabel = item.transform.Find("NameLabel2").GetComponent<UILabel>();
                    nameLabel.gameObject.SetActive(true);
                    nameLabel.text = eggArr[i].displayName;
                }
                if (i == 2) {
                    UILabel nameLabel = item.transform.Find("NameLabel3").GetComponent<UILabel>();
                    nameLabel.gameObject.SetActive(true);
                    nameLabel.text = eggArr[i].displayName;
                }
                
                UISprite iconSprite = item.transform.Find("IconSprite").GetComponent<UISprite>();
                iconSprite.spriteName = eggArr[i].iconName;
                iconSprite.MakePixelPerfect();
                
                UISprite adSprite = item.transform.Find("ADSprite").GetComponent<UISprite>();
                adSprite.gameObject.SetActive(false);
                // The ad sprite shows only for a non-empty ultraEggDescription, and that text is
                // used as the sprite name.
                if (eggArr[i].ultraEggDescription != string.Empty) {
                    adSprite.gameObject.SetActive(true);
                    adSprite.spriteName = eggArr[i].ultraEggDescription;
                    adSprite.MakePixelPerfect();
                }

                GameObject Bg1Sprite = item.transform.Find("Bg1Sprite").gameObject;
                // The extra background shows only when the egg's count is above 1.
                if (eggArr[i].count > 1) {
                    Bg1Sprite.SetActive(true);
                } else {
                    Bg1Sprite.SetActive(false);
                }

                Transform discountSprite = item.transform.Find("DiscountSprite");
                // A discount of exactly 1 hides the badge; otherwise it shows the value times ten,
                // rounded to one decimal, e.g. 0.75 → 7.5 and 0.8 → 8.
                if (eggArr[i].currentDiscount == 1f) {
                    discountSprite.gameObject.SetActive(false);
                } else {
                    discountSprite.gameObject.SetActive(true);
                    UILabel discountLabel = item.transform.Find("DiscountSprite/discountLabel").GetComponent<UILabel>();
                    var str = Math.Round(eggArr[i].currentDiscount*10, 1);
                    discountLabel.text = str.ToString();
                }
                
                UISprite currencySprite = item.transform.Find("BuyButton/CurrencySprite").GetComponent<UISprite>();
                UILabel priceLabel = item.transform.Find("BuyButton/PriceLabel").GetComponent<UILabel>();
                // Both are turned on before the switch because the Rmb case hides the currency
                // icon and replaces the numeric cost with the currentRmbCost text.
                currencySprite.gameObject.SetActive(true);
                priceLabel.gameObject.SetActive(true);
                priceLabel.text = eggArr[i].currentCost.ToString();
                switch (eggArr[i].currentCurrency) {
                        case KItemProduct.Currency.Coin:
                            currencySprite.spriteName = "coin";
                            break;
                        case KItemProduct.Currency.Gem:
                            currencySprite.spriteName = "gem";
                            break;
                        case KItemProduct.Currency.Rmb:
                            currencySprite.gameObject.SetActive(false);
                            priceLabel.text = eggArr[i].currentRmbCost;
                            break;
                            
                }
                
                UILabel descLabel = item.transform.Find("DescLabel").GetComponent<UILabel>();
                // Description text is black on rows 0 and 1 and white from row 2 on.
                if (i >= 2 ) {
                    descLabel.color = Color.white;
                } else {
                    descLabel.color = Color.black;
                }
                descLabel.text = eggArr[i].description;
                
                _items[i] = item;
                // Called after the row is stored in _items, because RefreshData reads _items[i].
                RefreshData(i);
            }
        }
    }

    /// <summary>
    /// Updates a row's "remaining today" label, but only while KConfig.hasPurchase is false; index
    /// must be valid in both _items and eggArr.
    /// </summary>
    public void RefreshData(int index) {
        if (!KConfig.hasPurchase) {
             if (_items != null && _items.Length > 0) {
                UILabel timeLabel = _items[index].transform.Find("lastCountLabel").GetComponent<UILabel>();
                if (timeLabel != null) {
                    // Shows the egg's lastExtractCount inside the Chinese "can still open today N
                    // times" text.
                    timeLabel.text = "今日还可开启" + eggArr[index].lastExtractCount.ToString() + "次";
                }
             }
        }
    }

    /// <summary>
    /// The index is stored first so BuyResponse can find the egg. With no openings left and
    /// hasPurchase false it only shows a message. Otherwise coin eggs are checked against
    /// KGameState.Coin and gem eggs against KGameState.Stone; a shortfall opens the matching
    /// widget, and Rmb eggs go straight to BuyProduct. Any other currency does nothing.
    /// </summary>
    public void Buy(int index) {
        _index = index;
        if (eggArr[index].lastExtractCount <= 0 && !KConfig.hasPurchase) {
            InfoWidget.instance.Open("今天已经没有更多奥特蛋了，明天再来吧~");
        } else {
            //购买
            switch (eggArr[index].currentCurrency) {
                case KItemProduct.Currency.Coin:
                    if (KGameState.Coin < eggArr[index].currentCost) {
                        BuyCoinWidget.instance.Open();
                    } else {
                        KItemManager.Instance.BuyProduct(eggArr[index]);
                    }
                    break;
                case KItemProduct.Currency.Gem:
                    if (KGameState.Stone < eggArr[index].currentCost) {
                        GemTipWidget.instance.Open();
                    } else {
                        KItemManager.Instance.BuyProduct(eggArr[index]);
                    }
                    break;
                case KItemProduct.Currency.Rmb:
                    KItemManager.Instance.BuyProduct(eggArr[index]);
                    break;
            }
        }
    }

    /// <summary>
    /// Same currency and balance check for any product array, without the daily limit and without
    /// setting _index.
    /// </summary>
    private void Buy(int index, KItemProduct[] itemArr) {
        switch (itemArr[index].currentCurrency) {
            case KItemProduct.Currency.Coin:
                if (KGameState.Coin < itemArr[index].currentCost) {
                    BuyCoinWidget.instance.Open();
                } else {
                    KItemManager.Instance.BuyProduct(itemArr[index]);
                }
                break;
            case KItemProduct.Currency.Gem:
                if (KGameState.Stone < itemArr[index].currentCost) {
                    GemTipWidget.instance.Open();
                } else {
                    KItemManager.Instance.BuyProduct(itemArr[index]);
                }
                break;
            case KItemProduct.Currency.Rmb:
                KItemManager.Instance.BuyProduct(itemArr[index]);
                break;
        }
    }

    /// <summary>
    /// 购买结果
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="flag"></param>
    /// <param name="info"></param>
    private void BuyResponse(KItemProduct ip, bool flag, string info) {
        // For each egg whose itemName matches the purchased product, and only when flag reports
        // success, the egg-opening widget opens with that egg. The counter update is applied to
        // eggArr[_index], the egg last passed to Buy.
        if (eggArr != null && eggArr.Length > 0) {
            foreach (KItemUltraEgg item in eggArr) {
                if (item.itemName == ip.itemName && flag) {
                    if (!KConfig.hasPurchase) {
                        // Records the time of the opening and uses up one of today's openings, but
                        // only while hasPurchase is false.
                        eggArr[_index].lastExtractTime = DateTime.Now;
                        eggArr[_index].lastExtractCount--;
                        RefreshData(_index);
                    }
                    
                    OTTEggsOpenWidget.instance.Open(item);
                }
            }
        }
    }

    #endregion

    #region Unity lifecircle
    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Responses are handled only while the component is enabled; OnDisable removes the same
    /// handler.
    /// </summary>
    void OnEnable() {
        KItemManager.OnBuyProductResponse += BuyResponse;
    }

    // Use this for initialization
    void Start() {
        // Rows are built before the scale is captured, so Open and Close use the scale the widget
        // has at startup.
        Init();
        _standardScale = widget.transform.localScale;
    }
    void OnDisable() {
        KItemManager.OnBuyProductResponse -= BuyResponse;
    }
    #endregion
}
