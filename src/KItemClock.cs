/*
 * Product that registers itself at Start and, if a game mode exists, adds timeIncrease to its
 * extra time.
 */
using UnityEngine;

public class KItemClock : KItemProduct
{
    public static KItemClock Instance; 
    public int timeIncrease;
    public override string propID { get { return "ItemClock"; } }

    void Start()
    {
        Instance = this;
        if (KGameMode.Instance)
        {
            KGameMode.Instance.AddExtraTime(timeIncrease);
        }
    }
}
