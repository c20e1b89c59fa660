/*
 * Turns glide lift input into a 0-or-1 value, held at 1 for minDuration seconds after input stops.
 * Leaving the glide drops it to 0 at once.
 */
using UnityEngine;

public class KFuncJdy : KFunction {
    public static KFuncJdy Instance;

    public float minDuration = 0.5f;


    private float _currentValue;
    private float _durationTimer;

    void Awake()
    {
        Instance = this;
    }

    public float jdyValue
    {
        get
        {
            return _currentValue;
        }
    }

    void FixedUpdate()
    {
        if (KPlayerMajor.Instance && KPlayerMajor.Instance.isGliding)
        {
            if (KPlayerMajor.Instance.liftInput > 0)
            {
                _currentValue = 1;
                _durationTimer = minDuration;
            }
            else
            {
                // Counts down only after input stops. In FixedUpdate, deltaTime is the fixed step,
                // so 0.5 seconds at a 0.02 step is 25 steps.
                if (_durationTimer > 0)
                {
                    _durationTimer -= Time.deltaTime;
                    if (_durationTimer <= 0)
                    {
                        _currentValue = 0;
                    }
                }
            }
        }
        else
        {
            _currentValue = 0;
        }
    }
}
