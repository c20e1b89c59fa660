/*
 * Product whose Load caches the UseItem result in the static Used.
 */
using UnityEngine;

public class KItemInfinityLife : KItemProduct
{
    /// <summary>
    /// static接口
    /// </summary>
    public static bool Used;

    public override string propID { get { return "ItemInfinityLife"; } }
    public override void Load()
    {
        base.Load();
        Used = UseItem();
    }
}
