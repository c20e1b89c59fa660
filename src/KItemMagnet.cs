/*
 * Product that registers itself as Instance at Start and carries an attractRadius setting.
 */
using UnityEngine;

public class KItemMagnet : KItemProduct
{
    public static KItemMagnet Instance;

    public float attractRadius = 6.0f;

    public override string propID { get { return "ItemMagnet"; } }

    void Start()
    {
        Instance = this;
    }
}
