/*
 * A KItemProduct saved under "ItemSecKill" that also declares lists of items with counts, currency
 * amounts and a life count to give; no logic in this class reads them.
 */
using UnityEngine;

public class KItemSecKill : KItemProduct
{
    [System.Serializable]
    public class giveItem
    {
        public KItemProduct item;
        public int giveCount;
    }
    //curr type
    public enum curren
    {
        coin,gem,feather,
    }
    
    [System.Serializable]
    public class giveCurrency
    {
        public curren curr;
        public int giveCount;
    }

    public giveItem[] giveItems;
    public giveCurrency[] giveCost;
    public int giveLife;

    public override string propID
    {
        get { return "ItemSecKill"; }
    }
}
