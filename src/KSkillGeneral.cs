/*
 * A KItemProduct that keeps its state under the save key "SkillGeneral".
 */
using UnityEngine;

public class KSkillGeneral : KItemProduct
{
    public override string propID
    {
        get { return "SkillGeneral"; }
    }
}
