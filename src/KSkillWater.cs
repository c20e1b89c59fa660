/*
 * Shows a water effect at the player's look position while the player is in water, lagging by
 * fxDelay both on entry and on exit. KWater.InWater and OutWater set _used and restart the delay.
 * FixedUpdate counts the delay down, then shows the effect and makes it follow the player, or
 * hides it. Enabling sets KWater.g_maxSpeed to 30, and disabling sets it to 0.
 */
using UnityEngine;

public class KSkillWater : KSkill
{
    public float fxDelay = 0.5f;

    public GameObject waterFxPrefab;

    bool _used = false;

    float _delayTimer;

    GameObject _waterFxObj;

    public override void Load()
    {
        active = true;
    }

    /// <summary>
    /// Entering water restarts the delay, so a quick in-out-in sequence always waits a full fxDelay
    /// again.
    /// </summary>
    void InWater()
    {
        _used = true;
        _delayTimer = fxDelay;
    }

    void OutWater()
    {
        _used = false;
        _delayTimer = fxDelay;
    }

    void Start()
    {
        if (waterFxPrefab)
        {
            // Created once in Start as a child of this skill, and only shown or hidden afterwards.
            _waterFxObj = TransformUtils.Instantiate(waterFxPrefab, transform);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        KWater.InWater += InWater;
        KWater.OutWater += OutWater;
        KWater.g_maxSpeed = 30f;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        KWater.InWater -= InWater;
        KWater.OutWater -= OutWater;
        KWater.g_maxSpeed = 0;
    }

    void FixedUpdate()
    {
        if (_used)
        {
            // With fxDelay 0.5 and a 0.02 s fixed step, the effect appears after about 25 steps in
            // water and then moves to the player every step.
            if (_delayTimer <= 0)
            {
                if (_waterFxObj)
                {
                    _waterFxObj.SetActive(true);
                    if (KPlayerMajor.Instance)
                    {
                        var pos = KPlayerMajor.Instance.lookPosition;
                        _waterFxObj.transform.position = pos;
                    }
                }
            }
            else
            {
                _delayTimer -= Time.deltaTime;
            }
        }
        else
        {
            // After leaving water the effect stays visible for fxDelay seconds before it is
            // hidden.
            if (_delayTimer <= 0)
            {
                if (_waterFxObj)
                {
                    _waterFxObj.SetActive(false);
                }
            }
            else
            {
                _delayTimer -= Time.deltaTime;
            }
        }
    }
}
