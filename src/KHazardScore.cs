/*
 * Hazard that, on player contact within the squared radius, replaces the base reaction: it spawns
 * the hit effect, plays the swan camera effect, adds 1000 score and sets the animator's action to
 * 1. The collider is disabled on contact, so it scores once per enable and is not despawned here.
 */
using UnityEngine;

public class KHazardScore : KHazard
{
    Animator _animator;

    protected override void Awake()
    {
        base.Awake();

        _animator = GetComponentInChildren<Animator>();
    }

    protected override void FixedUpdate()
    {
        if (KPlayerMajor.Instance && _collider && _collider.enabled)
        {
            Vector3 v = KPlayerMajor.Instance.position;
            v -= _collider.ClosestPointOnBounds(v);

            if (v.sqrMagnitude <= KPlayerMajor.Instance.sqrRadius)
            {
                if (hitFxPrefab)
                    KSpawnPool.Spawn(hitFxPrefab, _transform.position, _transform.rotation);

                _collider.enabled = false;

                KGameCamera.Instance.PlayCameraFx("swanHitFx");
                KGameManager.Instance.AddScore(1000f, 1f, null);

                _animator.SetInteger("action", 1);
            }
        }
    }
}
