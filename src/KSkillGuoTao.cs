/*
 * A KItemProduct that keeps its state under the save key "SkillGuoTao".
 */
using UnityEngine;

public class KSkillGuoTao : KItemProduct
{
    public override string propID
    {
        get { return "SkillGuoTao"; }
    }
}
