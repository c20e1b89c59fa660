/*
 * A KItemProduct that keeps its state under the save key "SkillWangYueLun".
 */
using UnityEngine;

public class KSkillWangYueLun : KItemProduct
{
    public override string propID
    {
        get { return "SkillWangYueLun"; }
    }
}
