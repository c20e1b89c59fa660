/*
 * A KItemProduct that keeps its state under the save key "SkillTianLiang".
 */
using UnityEngine;

public class KSkillTianLiang : KItemProduct
{
    public override string propID
    {
        get { return "SkillTianLiang"; }
    }
}
