/*
 * A KItemProduct that keeps its state under the save key "SkillLinZhiYing".
 */
using UnityEngine;

public class KSkillLinZhiYing : KItemProduct
{
    public override string propID
    {
        get { return "SkillLinZhiYing"; }
    }
}
