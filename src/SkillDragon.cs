/*
 * Timed skill: EnableSkill starts a liveDuration countdown, remembers the current KPlayerMajor and
 * plays the interlude clip when both a player and skillPrefab exist. Update disables the skill
 * when the time runs out or when KPlayerMajor.Instance no longer matches the remembered player.
 */
using UnityEngine;

public class SkillDragon : Skill
{

    public float liveDuration;

    public GameObject skillPrefab;

    public KPlayerMajor dragonPrefab;

	public AudioClip interlude;

    KPlayerMajor currPlayer;

    float liveTimer;

    public override void EnableSkill()
    {
        base.EnableSkill();
        liveTimer = liveDuration;
        currPlayer = KPlayerMajor.Instance;
		if(KPlayerMajor.Instance && skillPrefab)
		{
			KSoundManager.PlayInterlude(interlude,true);
		}
    }

    public override void DisableSkill()
    {
        base.DisableSkill();
    }


    public override void RepeatSkill()
    {
        base.RepeatSkill();
    }

    void Update()
    {
        // A timer at or below 0 means the skill is idle, and Update does nothing.
        if (liveTimer > 0)
        {
            liveTimer -= Time.deltaTime;
            if (liveTimer <= 0)
            {
                DisableSkill();
                return;
            }

            // A changed player instance ends the skill early; setting the timer to 0 keeps
            // DisableSkill from running again on later frames.
            if (currPlayer != KPlayerMajor.Instance)
            {
                liveTimer = 0;
                DisableSkill();
            }

        }

    }
}
