/*
 * While the main player overlaps its bounds, it clamps the player's velocity each physics step. It
 * raises InWater on each entry and OutWater on each exit, and spawns the splash only on the first
 * entry per enable.
 */
using UnityEngine;

public class KWater : MonoBehaviour
{
    public Vector3 waterFxOffset;
    public GameObject waterFxPrefab;

    bool _firstIn;
    bool _lastIn;

    /// <summary>
    /// A positive value overrides every zone's maxSpeed and the skill bonus.
    /// </summary>
    public static float g_maxSpeed = 0;
    public float maxSpeed = 10;

    public static event System.Action InWater;
    public static event System.Action OutWater;

    void OnEnable()
    {
        _firstIn = true;
        _lastIn = false;
    }

    void OnDisable()
    {
    }

    void FixedUpdate()
    {
        if (collider && KPlayerMajor.Instance)
        {
            Vector3 p = KPlayerMajor.Instance.transform.position;
            Vector3 v = p - collider.ClosestPointOnBounds(p);

            if (v.sqrMagnitude <= KPlayerMajor.Instance.sqrRadius)
            {
                // For example, with g_maxSpeed 0, maxSpeed 10 and extraSpeed 2, speed is capped at
                // 12 and the direction is kept.
                Vector3 vlimit = Vector3.ClampMagnitude(KPlayerMajor.Instance.velocity, g_maxSpeed > 0 ? g_maxSpeed : maxSpeed + KFuncCharacterSkill.Instance.extraSpeed);
                KPlayerMajor.Instance.velocity = vlimit;

                if (_firstIn)
                {
                    _firstIn = false;

                    if (waterFxPrefab)
                        KSpawnPool.Spawn(waterFxPrefab, p + waterFxOffset, Quaternion.identity);
                }

                if (!_lastIn)
                {
                    if (KFuncCharacterSkill.Instance.extraSpeed > 0)
                        skillIconList.Instance.skillsIconBoom("tianliang");

                    if (InWater != null)
                        InWater();
                }

                _lastIn = true;
            }

            else
            {
                if(_lastIn && OutWater!=null)
                    OutWater();

                _lastIn = false;
            }
        }
    }
}
