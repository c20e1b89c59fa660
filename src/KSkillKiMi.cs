/*
 * A KItemProduct that keeps its state under the save key "SkillKiMi".
 */
using UnityEngine;

public class KSkillKiMi : KItemProduct
{
    public override string propID
    {
        get { return "SkillKiMi"; }
    }
}
