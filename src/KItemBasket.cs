/*
 * Shop product with an avoidCount setting, reachable through the static Instance set at Start.
 */
using UnityEngine;

public class KItemBasket : KItemProduct
{
    public static KItemBasket Instance;
    public int avoidCount;  //免疫点和关卡的时间

    public override string propID { get { return "ItemBasket"; } }

    void Start()
    {
        Instance = this;
    }
}
