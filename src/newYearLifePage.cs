/*
 * Shows a gem-pack promotion and grants its bundle when a purchase of "gemPack 2" succeeds. The
 * grant calls BuyLevel on every character skill still at level 0 and buys each skill's matching
 * "_4" clothes item if it is not yet purchased. Start loads the gem-pack products and fills in the
 * button and notice; OnEnable and OnDisable attach BuyResponse to KItemManager's purchase event.
 * KConfig.hasGotplayerPack marks the bundle as granted and puts the button in its bought state.
 */
using UnityEngine;

public class newYearLifePage : NGUIBuyWidget
{
    public static newYearLifePage instance;

    private KItem[] IIArr;
    private KItemProduct[] product;
    private string[] clothNames;

    public UIButton buyButton;
    private UISprite _buyBtnSprite;
    private UILabel _buyBtnLabel;

    public UILabel noticeLabel;

    // Use this for initialization
    void Start()
    {
        // OnEnable runs before Start, so the event may already be attached while IPArr is still
        // null; BuyResponse checks for that.
        instance = this;
        itemGroup = "gemPack";
        IArr = KItemManager.Instance.GetItemGroup(itemGroup).items;
        IPArr = new KItemProduct[IArr.Length];

        for (int i = 0; i < IArr.Length; i++)
        {
            IPArr[i] = IArr[i] as KItemProduct;
        }

        if (buyButton != null)
        {
            // Expects children named Background and Label under the button.
            _buyBtnSprite = buyButton.transform.Find("Background").GetComponent<UISprite>();
            _buyBtnLabel = buyButton.transform.Find("Label").GetComponent<UILabel>();

            ButtonRefresh();
        }

        if (noticeLabel != null)
        {
            // The price shown is the current cost of "gemPack 2", the product whose purchase
            // grants the bundle.
            string money = KItemManager.Instance.GetProduct("gemPack 2").currentCost.ToString();

            noticeLabel.text = "活动期间在商店购买价值" + money + "元的宝石包，即可解锁所有人物技能，并赠送所有人物精品时装一套！";
        }
    }

    void ButtonRefresh()
    {
        if (KConfig.Instance.hasGotplayerPack)
        {
            _buyBtnSprite.spriteName = "UnlockerstarButton";
            _buyBtnLabel.text = "已购买";
        }
    }

    /// <summary>
    /// Shows a message instead of buying once the bundle flag is set; otherwise it starts the
    /// purchase through the base class's Buy(1).
    /// </summary>
    public void ClickBuy()
    {
        if (KConfig.Instance.hasGotplayerPack)
        {
            InfoWidget.instance.Open("你已经购买了哦！");
        }
        else
        {
            Buy(1);
        }
    }


    /// <summary>
    /// Outfit names come from skill names: a skill item named X pairs with the clothes item X_4.
    /// For example, skill "A" leads to buying clothes "A_4" if such an item exists and is not
    /// purchased; names with no match buy nothing.
    /// </summary>
    public void playerBuyResponse()
    {
        IIArr = KItemManager.Instance.GetItemGroup("characterSkill").items;
        product = new KItemProduct[IIArr.Length];
        KItem[] IIArr2 = KItemManager.Instance.GetItemGroup("clothes").items;
        KItemProduct[] product2 = new KItemProduct[IIArr2.Length];

        for (int i = 0; i < IIArr2.Length; i++)
        {
            product2[i] = IIArr2[i] as KItemProduct;
        }


        clothNames = new string[IIArr.Length];





        for (int i = 0; i < IIArr.Length; i++)
        {
            product[i] = IIArr[i] as KItemProduct;
        }

        for (int i = 0; i < product.Length; i++)
        {
            if (product[i].currentItemLevel == 0)
            {
                product[i].BuyLevel();
            }
            clothNames[i] = product[i].itemName + "_4";
        }

        for (int k = 0; k < clothNames.Length; k++)
        {
            for (int i = 0; i < product2.Length; i++)
            {
                if (product2[i] != null && product2[i].itemName == clothNames[k] && !product2[i].purchased)
                {
                    product2[i].Buy();
                }
            }
        }

        KConfig.Instance.hasGotplayerPack = true;
    }


    /// <summary>
    /// The base handler runs first for every response. The bundle is granted only for a successful
    /// "gemPack 2" response while playerPackRateValue is nonzero; if the promotion widget is open,
    /// it is closed and a success message shown.
    /// </summary>
    public override void BuyResponse(KItemProduct ip, bool flag, string info)
    {
        base.BuyResponse(ip, flag, info);
        if (IPArr != null && IPArr.Length > 0)
        {
            foreach (KItemProduct product in IPArr)
            {
                if (product.itemName == ip.itemName
                    && product.itemName.Equals("gemPack 2")
                    && KConfig.Instance.playerPackRateValue != 0
                    && flag)
                {
                    playerBuyResponse();

                    if (buyButton != null)
                    {
                        ButtonRefresh();
                    }

                    if (OpenActivityWidget.instance.widget.activeSelf)
                    {
                        OpenActivityWidget.instance.Close();
                        InfoWidget.instance.Open("购买成功！");
                    }

                }
            }
        }
    }

    private void OnEnable()
    {
        KItemManager.OnBuyProductResponse += this.BuyResponse;
    }

    private void OnDisable()
    {
        KItemManager.OnBuyProductResponse -= this.BuyResponse;
    }

}
