/*
 * Mounts the player on a separately instantiated character for liveDuration seconds, during which
 * nearby goblins are turned into bananas. EnableSkill creates the mount once, places it at the
 * player, calls TryMount and caches landing effects found on the player, while RepeatSkill only
 * refills liveTimer. Update counts liveTimer down, and the skill ends when it runs out or when the
 * mount is no longer KPlayerMajor.Instance. The land event arms a delayed camera shake and effect
 * that Update plays. DisableSkill stops the music, deals the mount zero damage and marks
 * banana-named monsters as died.
 */
using UnityEngine;
using System.Collections.Generic;
public class SkillKingKang : Skill
{
    public float liveDuration;
    public float bananaRange;
    public GameObject skillPrefab;
    public KPlayerMajor kingKangPrefab;
    public GameObject bananaPrefab;
    public GameObject bigBananaPrefab;
    public GameObject changeBananaPrefab;

    //special effect
    ParticleSystem landEffect;
    ParticleSystem landSFX;
    GameObject speedFX;
    public float landEffectDelay;
    float landEffectTS;
    /// <summary>
    /// Set by OnLand and cleared by Update after landEffectDelay, so each landing plays at most one
    /// effect.
    /// </summary>
    bool landEffectFlag;
    bool landSFXFlag;
    
    public GameObject speedFXPrefab;

    public AudioClip clip;

    KPlayerMajor currPlayer;
    float liveTimer;

    private void OnLand(KPlayerMajor sender, PlayerEventArgs args)
    {
        //如果技能有效且玩家自己落地时
        if (liveTimer > 0 && sender == KPlayerMajor.Instance)
        {
            landEffectTS = Time.time;
            landEffectFlag = true;

            // Only a hard landing, falling faster than 10 units per second, also plays the sound
            // effect; a y velocity of -12 qualifies and -8 does not.
            if (KPlayerMajor.Instance.velocity.y < -10f)
            {
                landSFXFlag = true;
            }
            else
            {
                landSFXFlag = false;
            }
        }
    }

    public override void EnableSkill()
    {
        base.EnableSkill();

        speedFX = TransformUtils.Instantiate(speedFXPrefab, KGameCamera.Instance.gameObject.transform, true, false);
        liveTimer = liveDuration;
        if (KPlayerMajor.Instance && skillPrefab)
        {
            KSoundManager.PlayInterlude(clip, true);

            // The mount is created once and kept inactive, and later enables reuse it.
            if (!currPlayer)
            {
                currPlayer = Instantiate(kingKangPrefab) as KPlayerMajor;
                currPlayer.gameObject.SetActive(false);
            }
            if (currPlayer)
            {
                currPlayer.transform.position = KPlayerMajor.Instance.transform.position;
                KPlayerMajor.Instance.TryMount(currPlayer);
            }

            // Looked up again on every enable, on whatever KPlayerMajor.Instance is after
            // TryMount.
            GameObject landEffect = (GameObject)KPlayerMajor.Instance.transform.Find("landEffect").gameObject;
            GameObject landSFX = (GameObject)KPlayerMajor.Instance.transform.Find("landSFX").gameObject;
            this.landEffect = landEffect.GetComponent<ParticleSystem>();
            this.landSFX = landSFX.GetComponent<ParticleSystem>();
        }
    }

    public override void DisableSkill()
    {
        base.DisableSkill();
        Destroy(speedFX);
        if (currPlayer)
        {
            KSoundManager.StopInterlude();
            // The timer is zeroed here so Update stops counting down.
            liveTimer = 0;
            currPlayer.TakeDamage(0f, KPlayer.DamageFlags.None);

            List<KGoblin> allMonster = new List<KGoblin>(KGoblin.allMonsters);
            foreach (KGoblin item in allMonster)
            {
                // Both capitalisations are checked because string.Contains is case-sensitive.
                if (item.name.Contains("banana") || item.name.Contains("Banana"))
                {
                    item.died = true;
                }
            }
        }
    }

    public override void RepeatSkill()
    {
        liveTimer = liveDuration;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        KPlayerMajor.PlayerLandEvent += OnLand;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        KPlayerMajor.PlayerLandEvent -= OnLand;
    }

    void Update()
    {
        if (liveTimer > 0)
        {
            liveTimer -= Time.deltaTime;
            if (liveTimer <= 0)
            {
                DisableSkill();
                return;
            }

            // If the mount is no longer the active player, the skill ends at once.
            if (currPlayer == KPlayerMajor.Instance)
            {
                List<KGoblin> allMonster = new List<KGoblin>(KGoblin.allMonsters);
                foreach (KGoblin item in allMonster)
                {
                    if (item.ContainPoint(KPlayerMajor.Instance.transform.position, bananaRange))
                    {
                        // The match is case-sensitive: a name such as bigGoblin contains "Goblin"
                        // but not "goblin", so it falls to the next branch.
                        if (item.name.Contains("goblin"))
                        {
                            KSpawnPool.Spawn(bananaPrefab, item.transform.position, Quaternion.identity);
                            item.Despawn();
                            // The change effect is spawned at the same spot after the goblin is
                            // despawned.
                            KSpawnPool.Spawn(changeBananaPrefab, item.transform.position, Quaternion.identity);
                        }
						else if (item.name.Contains("bigGoblin"))
                        {
                            KSpawnPool.Spawn(bigBananaPrefab, item.transform.position, Quaternion.identity);
                            item.Despawn();
                            KSpawnPool.Spawn(changeBananaPrefab, item.transform.position, Quaternion.identity);
                        }
                    }
                }

                if (landEffectFlag && Time.time - landEffectTS >= landEffectDelay)
                {
                    KGameCamera.Instance.Shake(0.3f, 1f);
                    landEffect.Play();					

                    if (landSFXFlag)
                    {
                        landSFX.Play();
                    }

                    landEffectFlag = false;
                }
            }
            else
            {
                DisableSkill();
            }
        }

        
    }

}
