/*
 * While enabled, this skill answers KPlayerMajor.ThunderstrokeHandler by returning true with
 * probability skillChance, and it spawns its effect on the player when it does.
 */
using UnityEngine;

public class KSkillAvoid : KSkill
{
    public float skillChance;

    public GameObject skillFxPrefab;

    public override void Load()
    {
        active = true;
    }

    private bool OnThunderstroke()
    {
       // Random.value lies in [0,1], so a skillChance of 0.3 succeeds about 30% of the time.
       if (Random.value < skillChance)
        {
            if (skillFxPrefab)
            {
				TransformUtils.Instantiate(skillFxPrefab, KPlayerMajor.Instance.transform);
            }
            return true;
        }
        return false;
    }

    protected override void OnEnable()
    {
        KPlayerMajor.ThunderstrokeHandler += OnThunderstroke;
    }

    protected override void OnDisable()
    {
        KPlayerMajor.ThunderstrokeHandler -= OnThunderstroke;

    }
}
