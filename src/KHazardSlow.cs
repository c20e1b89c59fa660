/*
 * Hazard that behaves like the base class until the static SlowActived flag is set. After that,
 * touching it passes maxSpeed, duration and slowFxPrefab to KPlayerHelper's SetPlayerSpeed, when
 * KPlayerHelper exists, and then despawns.
 */
using UnityEngine;

public class KHazardSlow : KHazard
{
    public float maxSpeed=1f;
    public float duration = 10f;
    public GameObject slowFxPrefab;

    /// <summary>
    /// Because the flag is static, it switches every slow hazard at once.
    /// </summary>
    public static bool SlowActived = false;
    static GameObject FXSlow;
    
    protected override void FixedUpdate()
    {
        if (!SlowActived)
        {
            base.FixedUpdate();
            return;
        }
        if (KPlayerMajor.Instance && _collider && _collider.enabled)
        {
            Vector3 v = KPlayerMajor.Instance.position;
            v -= _collider.ClosestPointOnBounds(v);
            if (v.sqrMagnitude <= KPlayerMajor.Instance.sqrRadius)
            {
                if (hitFxPrefab)
                    KSpawnPool.Spawn(hitFxPrefab, _transform.position, _transform.rotation);
                
                _collider.enabled = false;

                if (KPlayerHelper.Instence)
                    KPlayerHelper.Instence.SetPlayerSpeed(maxSpeed, duration, slowFxPrefab);

                Despawn();
            }
        }
    }
}
