/*
 * A KItemProduct that keeps its state under the save key "SkillShiTou".
 */
using UnityEngine;

public class KSkillShiTou : KItemProduct
{
    public override string propID
    {
        get { return "SkillShiTou"; }
    }
}
