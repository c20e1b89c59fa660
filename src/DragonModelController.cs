/*
 * Animates a chain of transforms as a swaying body that bends with the vertical speed of a parent
 * KPlayerControllerFlyman. Awake records each segment's starting local x. Each Update reads and
 * clamps the parent's y velocity, shrinks the sway as that speed grows, then places and rotates
 * every segment with a phase offset by its index.
 */
using UnityEngine;

public class DragonModelController : MonoBehaviour
{

    private float[] initX;

    public Transform[] trans;

    public float swingRange = 2f;

    public float swingRate = 5f;

    public float AngleRange = 60f;

    public float YSpeedFactor = 0.3f;

    public float YAngleSpeedFactor = 10f;

    public float XPosFactor = 0.1f;

    public float parentYSpeed;

    public float parentYSpeedLL;

    public float parentYSpeedHL;

    void Awake()
    {
        initX = new float[trans.Length];
        for (int i = 0; i < trans.Length; ++i)
        {
            initX[i] = trans[i].localPosition.x;
        }
    }

    void Update()
    {
        if (transform.parent)
        {
            KPlayerControllerFlyman parentController = transform.parent.gameObject.GetComponent<KPlayerControllerFlyman>();
            if (parentController)
            {
                parentYSpeed = parentController.velocity.y;
            }
        }

        // Clamps to the range parentYSpeedLL to parentYSpeedHL; without a flyman parent, the last
        // stored or inspector value is used.
        if (parentYSpeed > parentYSpeedHL)
        {
            parentYSpeed = parentYSpeedHL;
        }
        else if (parentYSpeed < parentYSpeedLL)
        {
            parentYSpeed = parentYSpeedLL;
        }

        float py = Mathf.Abs(parentYSpeed);
        float _swingRange = swingRange;
        float _angleRange = AngleRange;
        // Above 1 the sway is divided by the speed, e.g. speed 4 gives swingRange 2/4 = 0.5 and
        // AngleRange 60/4 = 15.
        if (py > 1)
        {
            _swingRange = _swingRange / py;
            _angleRange = _angleRange / py;
        }

        for (int i = 0; i < trans.Length; ++i)
        {
            // Adding i offsets each segment's phase by one radian, so the wave travels along the
            // chain.
            float _t = Time.time * swingRate + i;
            float _y = Mathf.Sin(_t) * _swingRange - parentYSpeed * (trans.Length - i) * YSpeedFactor;
            // Lower indices get larger offsets, e.g. 5 segments, speed 2 and factor 0.1 shift
            // segment 0 by 2*0.1*4 = 0.8 and the last segment by 0.
            float _x = py * XPosFactor * (trans.Length - i - 1);
            float _angle = Mathf.Cos(_t) * _angleRange + parentYSpeed * YAngleSpeedFactor;
            trans[i].localPosition = new Vector3(initX[i] + _x, _y, trans[i].localPosition.z);
            // Sets the world rotation about the z axis only, not the local rotation.
            trans[i].rotation = Quaternion.Euler(Vector3.forward * _angle);
        }

    }
}
