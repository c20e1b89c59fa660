/*
 * Shop product that registers itself as the static Instance when it starts.
 */
using UnityEngine;

public class KItemAccelerator : KItemProduct
{

    public static KItemAccelerator Instance;

    public override string propID { get { return "ItemAccelerator"; } }

    void Start()
    {
        Instance = this;
    }
}
