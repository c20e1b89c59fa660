/*
 * Mounts the player on an mkb character for duration seconds and kills every goblin within
 * damageRadius of the player on each frame. The mount is created once and reused, and RepeatSkill
 * refills the timer. The mount's radius is taken from radiusArray, indexed by how many players are
 * attached.
 */
using UnityEngine;

public class SkillMkb : Skill
{


    public KPlayerMajor mkbPrefab;
    public float damageRadius;
    public float duration;

    public float[] radiusArray;

    float m_durationTimer;
    KPlayerMajor m_mkbPlayer;

    public override void EnableSkill()
    {
        base.EnableSkill();
        m_durationTimer = duration;
        if (mkbPrefab && KPlayerMajor.Instance)
        {
            if (!m_mkbPlayer)
            {
                m_mkbPlayer = Instantiate(mkbPrefab) as KPlayerMajor;
                m_mkbPlayer.gameObject.SetActive(false);
            }
            if (m_mkbPlayer)
            {
                m_mkbPlayer.transform.position = KPlayerMajor.Instance.transform.position;
                KPlayerMajor.Instance.TryMount(m_mkbPlayer);
            }
        }
    }

    public override void DisableSkill()
    {
        base.DisableSkill();
        if (m_mkbPlayer)
        {
            // The timer is zeroed here so Update stops counting down.
            m_durationTimer = 0;
            m_mkbPlayer.TakeDamage(0f, KPlayer.DamageFlags.None);
        }
    }

    public override void RepeatSkill()
    {
        m_durationTimer = duration;
    }


    public void OnPlayerTakeDamage(KPlayerMajor sender, PlayerEventArgs args)
    {

    }

    void Awake()
    {
        
    }

    void Start()
    {
        
    }



    protected sealed override void OnEnable()
    {

        base.OnEnable();
    }

    protected sealed override void OnDisable()
    {
        base.OnDisable();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_durationTimer > 0)
        {
            m_durationTimer -= Time.deltaTime;
            if (m_durationTimer <= 0)
            {
                DisableSkill();
                return;
            }

            if (m_mkbPlayer == KPlayerMajor.Instance )
            {
                int attachPlayerCount = m_mkbPlayer.attachPlayers.Length;
                // With 2 attached players and a radiusArray of length 4, the radius becomes
                // radiusArray[2]; with 4 or more attached players it is left unchanged.
                if (attachPlayerCount < radiusArray.Length)
                {
                    m_mkbPlayer.radius = radiusArray[attachPlayerCount];
                }
                Vector3 pPosition = KPlayerMajor.Instance.transform.position;
                foreach (KGoblin ms in KGoblin.allMonsters)
                {
                    Vector3 mPosition = ms.transform.position;


                    // Converted to Vector2, so depth is ignored; for a delta of (3, 4) and a
                    // damageRadius of 6 the magnitude is 5 and the monster dies, while the x test
                    // rejects distant monsters before the magnitude is computed.
                    Vector2 deltaM = mPosition - pPosition;
                    if (Mathf.Abs(deltaM.x) < damageRadius && deltaM.magnitude < damageRadius)
                    {
                        ms.died = true;
                    }
                }
            }
            else
            {
                // When the mount is no longer the active player, this stops the countdown without
                // calling DisableSkill.
                m_durationTimer = 0;
            }
        }
    }
}
