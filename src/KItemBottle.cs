/*
 * Product that, when UseItem succeeds at Load, raises KLife.MaxLife to lifeMax, six by default.
 */
using UnityEngine;

public class KItemBottle : KItemProduct
{
    public int lifeMax = 6;

    public override string propID { get { return "ItemBottle"; } }

    public override void Load()
    {
        base.Load();
        if (UseItem())
        {
            KLife.MaxLife = lifeMax;
        }
    }
}
