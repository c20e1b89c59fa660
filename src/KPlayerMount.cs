/*
 * Major-player variant used as a mount with a limited number of hits and a limited duration.
 * Enabling while active plays its interlude, widens the magnet attract radius and starts a camera
 * effect. It also resets the lives, and sets the timer to its own duration plus the character
 * skill bonus. Hits and elapsed time both advance the life index through SetLife, and running out
 * of either lives or time detaches it as a mount.
 */
using UnityEngine;

public class KPlayerMount : KPlayerMajor
{
    public int lifeCount;
    public float lifeDuration;
    public float attractRadius = 30;    // 增加吸引范围
    public GameObject lifeFxPrefab;
    public GameObject mountFxPrefab;
    public GameObject detachFxPrefab;
    public AudioClip interludeClip;

    private int _lifeIndex;
    private float _lifeTimer;

    /// <summary>
    /// Records the index and spawns the life effect on every call, so each life change shows it.
    /// </summary>
    public void SetLife(int value)
    {
        _lifeIndex = value;
        if (animatorObj)
        {
        }
        if (lifeFxPrefab)
        {
            TransformUtils.Instantiate(lifeFxPrefab, _transform);
        }
    }

    /// <summary>
    /// Never reports itself as the leader.
    /// </summary>
    public override bool IsLeader()
    {
        return false;
    }

    public override void TakeDamage(float speedImpact, DamageFlags damageFlags)
    {
        if (!active) return;

        // Damage with no flags detaches at once without using a life.
        if (damageFlags == 0)
        {
            TryDetachAsMount();
        }
        else if (!invulnerability)
        {
            // Each hit uses a life: with lifeCount 3, hits take the index from 0 to 1, then 1 to
            // 2, then 2 to 3, which detaches. Once the index is at or past lifeCount, damage goes
            // to the base handling.
            if (_lifeIndex < lifeCount)
            {
                ++_lifeIndex;
                if (_lifeIndex == lifeCount)
                    TryDetachAsMount();
                else SetLife(_lifeIndex);
            }
            else
            {
                base.TakeDamage(speedImpact, damageFlags);
            }
        }
    }

    protected override void OnMount()
    {
        TransformUtils.Instantiate(mountFxPrefab, _transform, false, true);
    }

    protected override void OnAttach()
    {
    }

    protected override void OnDetach()
    {
        TransformUtils.Instantiate(detachFxPrefab, _transform, false, true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (active)
        {
            if (interludeClip)
            {
                KSoundManager.PlayInterlude(interludeClip, true);
            }
            if (KFuncMagnet.Instance)
            {
                KFuncMagnet.Instance.RaplaceAttractRadius(attractRadius);
            }
            if (KGameCamera.Instance)
            {
                KGameCamera.Instance.PlayCameraFx("speedLineFx");
            }
            _lifeIndex = 0;
            // The skill bonus extends the timer beyond lifeDuration.
            _lifeTimer = lifeDuration + KFuncCharacterSkill.Instance.lifeDuration;

            SetLife(_lifeIndex);

            if (KFuncCharacterSkill.Instance.lifeDuration > 0)
            {
                skillIconList.Instance.skillsIconBoom("linzhiying");
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();        
        // The timer is frozen once a timed game has run out.
        if (KGameMode.Instance.remainTime <= 0 && 
            KGameMode.Instance.modeType == KGameMode.ModeType.Timer)
            return;

        if (_lifeTimer > 0)
        {
            _lifeTimer -= Time.deltaTime;
            if (_lifeTimer <= 0)
            {
                // On expiry the magnet radius and music are restored and the mount detaches. The
                // pet leaves mount mode and goes back to following unless its first skill is
                // active.
                if ( KFuncMagnet.Instance )
                {
                    KFuncMagnet.Instance.ResetAttractRaidus();
                }
                KSoundManager.StopInterlude();
                TryDetachAsMount();
                if (KPet.Instance)
                {
                    KPet.Instance.isInMounts = false;
                    if (!KGameMode.Instance.pet1SkillActive)
                    {
                        KPet.Instance.setPosType(KPet.PosType.Follow, false);
                    }
                }
            }
            // Lives used are at least the elapsed-time share, truncated. With lifeDuration 10, lifeCount 3 and 5
            // seconds left: (1 - 0.5) * 3 = 1.5, so 1.
            int newLife = (int) ((1 - _lifeTimer / lifeDuration) * lifeCount);
            if (newLife > _lifeIndex) SetLife(newLife);
        }
    }
}
