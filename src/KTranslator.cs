/*
 * Moves the object back and forth between startPoint and endPoint, which are local offsets turned
 * into world points on each enable. The interpolation parameter reverses its sign once it leaves
 * 0..1.
 */
using UnityEngine;

public class KTranslator : MonoBehaviour
{
    public float speedFilter;
    public Vector3 startPoint;
    public Vector3 endPoint;

    float _speedFilter;
    float _positionFilter;

    Vector3 _startPoint;
    Vector3 _endPoint;

    void OnEnable()
    {
        _speedFilter = this.speedFilter;

        _startPoint = base.transform.TransformPoint(this.startPoint);
        _endPoint = base.transform.TransformPoint(this.endPoint);
    }

    void Update()
    {
        // The parameter can overshoot 0 or 1 by one frame's step before turning back, and Lerp
        // clamps it meanwhile.
        if(_positionFilter < 0)
        {
            _speedFilter = Mathf.Abs(this.speedFilter);
        }
        if(_positionFilter > 1)
        {
            _speedFilter = -Mathf.Abs(this.speedFilter);
        }

        _positionFilter += _speedFilter * Time.deltaTime;
        base.transform.position = Vector3.Lerp(_startPoint, _endPoint, _positionFilter);
    }
};
