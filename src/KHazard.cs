/*
 * Base obstacle. Each physics step it checks the main player against the closest point on its
 * collider bounds, and it checks the pet too while the pet skill is active. Every enabled hazard
 * sits in the shared static list exposed by allHazards. On contact the collider is disabled, so a
 * hazard reacts once per enable, and OnEnable turns it back on for pooled reuse. The reaction
 * spawns hit or smash effects, may raise HitEvent, and then removes the object as onHitBeHaviour
 * says: pool, destroy, fly-off arc, or nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class KHazard : MonoBehaviour
{
    public enum HitBehaviour
    {
        Nothing,
        Despawn,
        Destroy,
        GoAway,
    }

    static List<KHazard> g_allHazards = new List<KHazard>(64);
    public static event System.Action<KHazard> HitEvent;

    protected Collider _collider;
    protected Transform _transform;

    public string category;
    public HitBehaviour onHitBeHaviour = HitBehaviour.Despawn;
    public string[] smashPlayers;

    public float speedImpact;
    public Vector3 hitFxOffset;
    public GameObject hitFxPrefab;
    public GameObject smashFxPrefab;

    /// <summary>
    /// Squared distances avoid a square root. For example, radius 2 accepts a point whose offset
    /// from the nearest bounds point has squared length up to 4. Without a collider the result is
    /// false.
    /// </summary>
    public virtual bool ContainPoint(Vector3 point, float radius)
    {
        if (_collider)
        {
            if ((point - _collider.ClosestPointOnBounds(point)).sqrMagnitude <= (radius * radius))
                return true;
        }
        return false;
    }

    public void Despawn()
    {
        if (onHitBeHaviour == HitBehaviour.Despawn)
            KSpawnPool.Despawn(gameObject);
        else if (onHitBeHaviour == HitBehaviour.Destroy)
            GameObject.Destroy(gameObject);
        else if (onHitBeHaviour == HitBehaviour.GoAway)
        {
            // The waypoints start from localPosition and step 6 units left each time, with heights
            // +8, +12, +16, +12, +8 and +4.
            List<Vector3> path = new List<Vector3>();

            var pos = transform.localPosition;
            path.Add(new Vector3(pos.x - 6, pos.y + 8, pos.z));
            path.Add(new Vector3(pos.x - 12, pos.y + 12, pos.z));
            path.Add(new Vector3(pos.x - 18, pos.y + 16, pos.z));
            path.Add(new Vector3(pos.x - 24, pos.y + 12, pos.z));
            path.Add(new Vector3(pos.x - 30, pos.y + 8, pos.z));
            path.Add(new Vector3(pos.x - 36, pos.y + 4, pos.z));

            // The move takes 1 second and calls GoAwayMovingFinished at its end, while a
            // 720-degree z spin loops meanwhile.
            iTween.MoveTo(gameObject, iTween.Hash("path", path.ToArray(), "time", 1.0f, "oncomplete", "GoAwayMovingFinished", "easetype", iTween.EaseType.easeInOutCubic));
            iTween.RotateAdd(gameObject, iTween.Hash("z", 720f, "time", 2.0f, "looptype", iTween.LoopType.loop));
        }
    }

    void GoAwayMovingFinished()
    {
        // Stopping all tweens first ends the looping spin before the object returns to the pool.
        iTween.Stop(gameObject);
        KSpawnPool.Despawn(gameObject);
    }

    public virtual void OnHitByPlayer(KPlayer player)
    {
        // A smash needs both a smash effect and the player's name in smashPlayers. A smash
        // despawns to the pool directly and ignores onHitBeHaviour.
        if (smashFxPrefab && smashPlayers.Length > 0)
        {
            var majorName = player.playerName;

            if (System.Array.Exists<string>(smashPlayers, p => p == majorName))
            {
                KSpawnPool.Spawn(smashFxPrefab, _transform.position, _transform.rotation);
                KSpawnPool.Despawn(gameObject);

                return;
            }
        }

        if (hitFxPrefab)
            KSpawnPool.Spawn(hitFxPrefab, _transform.TransformPoint(hitFxOffset), _transform.rotation);

        Despawn();
    }
    public virtual void OnHitByPet()
    {
        if (smashFxPrefab)
        {
            KSpawnPool.Spawn(smashFxPrefab, _transform.position, _transform.rotation);
            KSpawnPool.Despawn(gameObject);
            return;
        }

        if (hitFxPrefab)
            KSpawnPool.Spawn(hitFxPrefab, _transform.TransformPoint(hitFxOffset), _transform.rotation);

        Despawn();
    }

    protected virtual void Awake()
    {
        _collider = collider;
        _transform = transform;
    }

    protected virtual void OnEnable()
    {
        if (_collider)
            _collider.enabled = true;

        g_allHazards.Add(this);
    }

    protected virtual void OnDisable()
    {
        g_allHazards.Remove(this);
    }

    protected virtual void FixedUpdate()
    {
        if (_collider && _collider.enabled && KPlayerMajor.Instance)
        {
            KPlayerMajor player = KPlayerMajor.Instance;
            Vector3 v = player.position;
            float r;
            v -= _collider.ClosestPointOnBounds(v);
            // The four-players skill widens this check to a squared radius of 3000 and clears the
            // flag. Only the first hazard to reach this point after the flag is set gets the wide
            // range.
            if (KPlayerManager.Instance.fourPlayersSkill == true) 
            { 
                r = 3000f;
                KPlayerManager.Instance.fourPlayersSkill = false;
            }
            else
            {
                r= player.sqrRadius;
            }
            if (v.sqrMagnitude <= r)
            {
                _collider.enabled = false;

                // If Hit returns false, the hazard still shows its hit effect and despawns, but
                // HitEvent is not raised.
                if (player.Hit(this))
                {
                    OnHitByPlayer(player);

                    if (HitEvent != null)
                        HitEvent(this);
                }
                else
                {
                    if (hitFxPrefab)
                        KSpawnPool.Spawn(hitFxPrefab, _transform.position, _transform.rotation);

                    Despawn();
                }
            }
        }
        // If the player check already disabled the collider this step, this block is skipped, so
        // one step never counts both hits.
        if (_collider && _collider.enabled && KPet.Instance && KGameMode.Instance.pet1SkillActive )
        {
            KPet pet = KPet.Instance;
            Vector3 v = pet.transform.position;
            v -= _collider.ClosestPointOnBounds(v);

            // A squared distance of 2 is about 1.41 units.
            if (v.sqrMagnitude <= 2)
            {
                _collider.enabled = false;

                OnHitByPet();

                if (HitEvent != null)
                    HitEvent(this);
            }
        }
    }

    public static List<KHazard> allHazards { get { return g_allHazards; } }
}
