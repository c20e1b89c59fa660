/*
 * Clothing product that puts on suit suitNumber for the player who owns the linked KClothes.
 */
using UnityEngine;

public class KItemClothes : KItemProduct
{
    public int suitNumber;

    public KClothes clothes;

    public override string propID
    {
        // For example, playerName "A" with suit 2 gives "ICA2".
        get { return string.Format("IC{0}{1}", playerName, suitNumber); }
    }

    public string clothesDescription;
    public string playerName { get { return clothes.playerName; } }
    public GameObject suitGameObj { get { return clothes ? clothes.GetSuitGameObj(suitNumber) : null; } }

    public override bool unUsed
    {
        // Counts as unused unless this suit is the one being worn; with no clothes linked, suit 0
        // counts as worn.
        get { return suitNumber != (clothes ? clothes.suitNumber : 0); }
    }

    public override bool UseItem()
    {
        if (base.UseItem())
        {
            // Only reached when base UseItem succeeds, so a locked suit is never put on.
            clothes.suitNumber = suitNumber;
            return true;
        }
        return false;
    }
}
