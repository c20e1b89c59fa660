/*
 * A KItemProduct whose save key is "ItemUnlockLevel" plus itemName, so each instance keeps its own
 * record.
 */
using UnityEngine;

public class KItemUnlockLevel : KItemProduct
{
    public float requiredStars;
    public KLevel unlockLevel;

    public override string propID
    {
        get { return "ItemUnlockLevel" + itemName; }
    }
}
