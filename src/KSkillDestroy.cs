/*
 * On a hazard hit, with probability skillChance, starts a skillDuration timer during which every
 * hazard hit returns true. FixedUpdate sets the player scale to 2 while more than
 * skillReduceDuration remains, then blends it back toward 1.
 */
using UnityEngine;

public class KSkillDestroy : KSkill
{
    public float skillChance;

    public float skillDuration;

    public float skillReduceDuration;

    float _skillTimer;



    public override void Load()
    {
        active = true;
    }

    bool OnHitHazard()
    {
        // A running timer absorbs hits without a new roll and without extending the time.
        if (_skillTimer > 0)
        {
            return true;
        }
        if (Random.value < skillChance)
        {
            _skillTimer = skillDuration;
            return true;
        }
        return false;
    }

    protected override void OnEnable()
    {
        KPlayerMajor.HitHazardHandler += OnHitHazard;
    }

    protected override void OnDisable()
    {
        KPlayerMajor.HitHazardHandler -= OnHitHazard;
    }

    void FixedUpdate()
    {

        // With skillDuration 5 and skillReduceDuration 2, scale stays 2 for the first 3 seconds;
        // with 1 second left it is Lerp(1,2,0.5) = 1.5.
        if (_skillTimer > skillReduceDuration)
        {
            if (KPlayerMajor.Instance)
            {
                KPlayerMajor.Instance.playerScale = 2f;
            }
        }
        else if (_skillTimer > 0)
        {
            if (KPlayerMajor.Instance)
            {
                KPlayerMajor.Instance.playerScale = Mathf.Lerp(1f, 2f, _skillTimer / skillReduceDuration);
            }
        }
        // Runs every step, so the timer keeps falling below 0 until the next trigger resets it.
        _skillTimer -= Time.deltaTime;
    }
}
