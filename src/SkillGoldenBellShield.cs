/*
 * Shields the player: enabling spawns a bell that tracks the player, makes the player always
 * invulnerable and plays four ball effects on the player and companions. The shield ends after
 * duration or on the first pre-damage event. Invulnerability then lingers for invulnerableDelay
 * seconds before Update clears it, and invulnerableFlag marks that grace period.
 */
using UnityEngine;

public class SkillGoldenBellShield : Skill
{
    public GameObject bellPrefab;
    public ParticleSystem ballPrefab;
    public Vector3 ballOffset;

    GameObject bellEffect;
    ParticleSystem[] ballList;

    public float duration;
    float TS;
    float invulnerableTS;
    bool invulnerableFlag;
    /// <summary>
    /// Length of the grace period after the bell goes, during which damage events no longer call
    /// DisableSkill.
    /// </summary>
    float invulnerableDelay = 2f;

    public override void EnableSkill()
    {
        base.EnableSkill();
        TS = Time.time;
        if (!bellEffect && bellPrefab)
        {
            bellEffect = KSpawnPool.Spawn(bellPrefab, KPlayerMajor.Instance.centerPosition, Quaternion.identity);

            KPlayerMajor.Instance.alwaysInvulnerable = true;
            // Cancels any grace period still pending from an earlier shield, so its timer cannot
            // clear the new invulnerability.
            invulnerableFlag = false;

            foreach (var item in ballList)
            {
                item.Play();
            }
        }
    }

    public override void DisableSkill()
    {
        base.DisableSkill();
        if (bellEffect)
        {
            // Starts the grace period; Update clears alwaysInvulnerable once invulnerableDelay has
            // elapsed.
            invulnerableTS = Time.time;
            invulnerableFlag = true;
            KSpawnPool.Despawn(bellEffect);
            bellEffect = null;

            foreach (var item in ballList)
            {
                item.Stop();
            }
        }
        
    }

    private void OnTakeDamage(KPlayerMajor previousPlayer, PlayerEventArgs playerArgs)
    {
        // Only the first hit while shielded ends the shield; hits during the grace period are
        // ignored here.
        if (!invulnerableFlag)
        {
            DisableSkill();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        KPlayerMajor.PlayerPreTakeDamageEvent += OnTakeDamage;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        KPlayerMajor.PlayerPreTakeDamageEvent -= OnTakeDamage;
    }

    void Awake()
    {
        // Four balls are spawned once and reused on every enable, with index 0 for the player and
        // the rest for companions.
        ballList = new ParticleSystem[4];
        for (int i = 0; i < ballList.Length; i++)
        {
            ballList[i] = KSpawnPool.Spawn(ballPrefab);
        }
    }

    void Update()
    {
        if (bellEffect != null)
        {
            bellEffect.transform.position = KPlayerMajor.Instance.centerPosition;
            bellEffect.transform.rotation = KPlayerMajor.Instance.transform.rotation;
            
            ballList[0].transform.position = KPlayerMajor.Instance.transform.position + ballOffset;
            if (KPlayerMajor.Instance.followPlayers.Length > 0)
            {
                for (int i = 0; i < KPlayerMajor.Instance.followPlayers.Length; i++)
                {
                    ballList[i + 1].transform.position = KPlayerMajor.Instance.followPlayers[i].transform.position + ballOffset;
                }
            }
            // Attached players also use indices from 1, so when both lists are filled their
            // positions replace those of the follow players.
            if (KPlayerMajor.Instance.attachPlayers.Length > 0)
            {
                for (int i = 0; i < KPlayerMajor.Instance.attachPlayers.Length; i++)
                {
                    ballList[i+1].transform.position = KPlayerMajor.Instance.attachPlayers[i].transform.position + ballOffset;
                }
            }

            if (Time.time - TS >= duration && !invulnerableFlag)
            {
                DisableSkill();
            }
        }

        if (invulnerableFlag && Time.time - invulnerableTS >= invulnerableDelay)
        {
            KPlayerMajor.Instance.alwaysInvulnerable = false;
            invulnerableFlag = false;

            if (bellEffect != null)
            {
                KSpawnPool.Despawn(bellEffect);
                bellEffect = null;
            }
        }
    }
}
