/*
 * Product stored under the fixed propID "continueKey".
 */
using UnityEngine;

public class KItemContinueKey : KItemProduct
{
    public override string propID { get { return "continueKey"; } }
}
