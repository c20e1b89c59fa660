/*
 * A KItemProduct that keeps its state under the save key "SkillZhangLiang".
 */
using UnityEngine;

public class KSkillZhangLiang : KItemProduct
{
    public override string propID
    {
       get { return "SkillZhangLiang"; }
    }
}
