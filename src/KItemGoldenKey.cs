/*
 * Product stored under the fixed propID "goldenKey".
 */
using UnityEngine;

public class KItemGoldenKey : KItemProduct
{
    public override string propID { get { return "goldenKey"; } }
}
