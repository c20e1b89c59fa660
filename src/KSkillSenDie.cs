/*
 * A KItemProduct that keeps its state under the save key "SkillSenDie".
 */
using UnityEngine;

public class KSkillSenDie : KItemProduct
{
    public override string propID
    {
         get { return "SkillSenDie"; }
    }
}
