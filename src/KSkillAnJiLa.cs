/*
 * A KItemProduct that keeps its state under the save key "SkillAnJiLa".
 */
using UnityEngine;

public class KSkillAnJiLa : KItemProduct
{
    public override string propID
    {
        get {return "SkillAnJiLa"; }
    }
}
