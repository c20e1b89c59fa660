/*
 * On first contact per enable with the main player, it calls the player's Thunderstroke, shakes
 * its model's scale and spawns a buzz effect. The collider is disabled on contact and re-enabled
 * by OnEnable. When Thunderstroke returns false, it also spawns tmpFx and despawns, but still
 * shakes and buzzes.
 */
using UnityEngine;

public class KThunderCloud : MonoBehaviour
{
    public GameObject bzzFx;
    public GameObject model;
    public GameObject tmpFx;

    public float shakeTime = 0.3f;
    public float shakeFactor = 1.1f;

    public void Despawn()
    {
        KSpawnPool.Despawn(gameObject);
    }

    public void Shake()
    {
        iTween.ShakeScale(model, iTween.Hash("x", shakeFactor, "y", shakeFactor, "time", shakeTime));
    }

    void OnEnable()
    {
        if (collider)
            collider.enabled = true;
    }
 
    void FixedUpdate()
    {
        if (KPlayerMajor.Instance && collider && collider.enabled)
        {
            KPlayerMajor player = KPlayerMajor.Instance;
            Vector3 v = player.position;
            v -= collider.ClosestPointOnBounds(v);
            if (v.sqrMagnitude <= player.sqrRadius)
            {
                collider.enabled = false;

                if (!player.Thunderstroke())
                {
                    if (tmpFx)
                        TransformUtils.Instantiate(tmpFx, transform, false, true);

                    Despawn();
                }

                Shake();

                TransformUtils.Instantiate(bzzFx, transform, true, true);
            }
        }
    }
}
