/*
 * A KItemProduct that keeps its state under the save key "SkillTianTian".
 */
using UnityEngine;

public class KSkillTianTian : KItemProduct
{
   public override string propID
    {
       get { return "SkillTianTian"; }
    }
}
