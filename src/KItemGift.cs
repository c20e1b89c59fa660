/*
 * Bundle product whose Buy hands out the items in giveProducts and currency, depending on its id,
 * before the base purchase.
 */
using UnityEngine;

public class KItemGift : KItemProduct
{
    public KItemProduct[] giveProducts;

    public string remainTime
    {
        // Read fresh from KGameState on every access.
        get { return KGameState.GetString("ItemGT"); }
    }

    // Each gift is saved apart: the new-player gift and the value pack are bought once each.
    public override string propID { get { return "ItemGift" + itemName; } }

    public override bool Buy()
    {
        if (id == "100027")
        {
            // The first product is given only if the player has none.
            if (giveProducts[0].currentCount == 0)
            {
                giveProducts[0].Buy();
            }

            KGameState.Coin += 8888;
            KGameState.Stone += 20;
            if (KPlatform.Instance)
            {
                KPlatform.Instance.coinGet("newPlayerGift", 1, 8888);
            }
        }

        if (id == "100028")
        {
            foreach (KItemProduct item in giveProducts)
            {
                // Life items add ten lives; "cindy_4" is bought only if still purchasable; "cindy"
                // is upgraded to full level; anything else is bought with 2.
                if (item.itemName.Contains("life"))
                {
                    KLife.Life += 10;
                }
                else if (item.itemName.Equals("cindy_4"))
                {
                    if (item.purchasable)
                    {
                        item.Buy();
                    }
                }
                else if (item.itemName.Equals("cindy"))
                {
                    item.upgradeToFullLevel();
                }
                else
                {
                    item.Buy(2);
                }
            }
        }
        // Runs for every id, including ids matching neither branch.
        return base.Buy();
    }

    public override void Load()
    {
        base.Load();
    }
}
