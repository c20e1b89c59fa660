/*
 * A KItemProduct saved under "ItemTent" that offers a random add count and registers its started
 * instance as the static Instance.
 */
using UnityEngine;

public class KItemTent : KItemProduct
{
    public int addItemMin = 10, addItemMax = 20;

    public override string propID
    {
        get { return "ItemTent"; }
    }
    public int addItemCount
    {
        // Random.Range with ints excludes the maximum, so the defaults give 10 to 19.
        get { return Random.Range(addItemMin, addItemMax); }
    }

    public static KItemTent Instance;

    void Start()
    {
        Instance = this;
    }
}
