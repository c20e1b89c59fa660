/*
 * Pulls queued world pickups toward the player each frame and collects them once they come close.
 * A second queue flies UI pickups to one of three viewport quest slots. The attract radius is the
 * base radius from KItemMagnet plus the character skill's collectRad.
 */
using UnityEngine;
using System.Collections.Generic;

public class KFuncMagnet : KFunction {
    public static KFuncMagnet Instance;
    public float collectRadius = 1;
    public float attractSpeed = 40;
    public float attractSpeedUi = 50;

    private float _attractRadius;

    private float _normalAttractRadius;

    private Vector3[] _questPositions = new Vector3[3];

    private List<KCollection> _collectObjs = new List<KCollection>();
    private List<KCollection> _collectUiObjs = new List<KCollection>();

    /// <summary>
    /// The setter never goes below the base radius. RaplaceAttractRadius writes the raw value
    /// without that floor.
    /// </summary>
    public float attractRadius
    {
        set
        {
            _attractRadius = Mathf.Max(value, _normalAttractRadius);
        }
        get
        {
            return _attractRadius;
        }
    }

    /// <summary>
    /// Copies into the fixed three-slot array. An input longer than three throws
    /// IndexOutOfRangeException.
    /// </summary>
    public Vector3[] questPositions
    {
        set
        {
            for(int i=0; i<value.Length; ++i)
            {
                _questPositions[i] = value[i];
            }
        }
    }

    /// <summary>
    /// Duplicates are skipped here, but AttractUi has no such check.
    /// </summary>
    public void Attract(KCollection collection)
    {
        if (!_collectObjs.Contains(collection))
        {
            _collectObjs.Add(collection);
        }
    }

    public void AttractUi(KCollection collection)
    {
        _collectUiObjs.Add(collection);
    }

    /// <summary>
    /// Grows the base radius and recomputes the active one including the character bonus. This
    /// drops any value set by RaplaceAttractRadius.
    /// </summary>
    public void AddAttractRadius(float radius)
    {
        _normalAttractRadius += radius;
        _attractRadius = _normalAttractRadius+KFuncCharacterSkill.Instance.collectRad;
    }

    public void RaplaceAttractRadius(float radius)
    {
        _attractRadius = radius;
    }

    public void ResetAttractRaidus()
    {
        _attractRadius = _normalAttractRadius + KFuncCharacterSkill.Instance.collectRad;
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (KItemMagnet.Instance)
        {
            _normalAttractRadius = KItemMagnet.Instance.attractRadius;
            _attractRadius = _normalAttractRadius;
        }
            // The skill bonus is added even without a KItemMagnet, and this relies on
            // KFuncCharacterSkill.Instance already existing.
            _attractRadius = _attractRadius+ KFuncCharacterSkill.Instance.collectRad;
    }

    void Update()
    {
        if (KPlayerMajor.Instance)
        {
            Vector3 majorPosition = KPlayerMajor.Instance.position;
            Vector3 majorVelocity = KPlayerMajor.Instance.velocity;
            int i = 0;
            while (i < _collectObjs.Count)
            {
                Transform tf = _collectObjs[i].transform;
                Vector3 offset = majorPosition - tf.position;
                float distance = offset.magnitude;
                // A collected item is removed without advancing i, so the next item slides into
                // the same index.
                if (distance < collectRadius)
                {
                    _collectObjs[i].Collected();
                    _collectObjs.RemoveAt(i);
                }
                else
                {
                    Vector3 direction = offset * (1.0f / distance);
                    // Speed grows with the player's velocity along the offset. Example:
                    // attractSpeed 40 and a dot product of 12 give 52. A negative dot product adds
                    // only 0.01.
                    float speed = attractSpeed + Mathf.Max(0.01f, Vector3.Dot(offset, majorVelocity));
                    tf.position += direction * (speed * Time.deltaTime);
                    ++i;
                }
            }
        }
        else
        {
            _collectObjs.Clear();
        }
    }

    void LateUpdate()
    {
        Camera gameCamera = KGameCamera.GameCamera;
        // Viewport z means depth from the camera, so the target lands at the camera's distance
        // from z = 0.
        float distance = -gameCamera.transform.position.z;
        float speed = attractSpeedUi;
        int i = 0;
        while (i < _collectUiObjs.Count)
        {
            Vector3 position = _questPositions[_collectUiObjs[i].questIndex];
            position.z = distance;
            position = gameCamera.ViewportToWorldPoint(position);
            Transform tf = _collectUiObjs[i].transform;
            // Parenting to the camera makes the item move with the camera while it flies to its
            // slot.
            tf.transform.parent = gameCamera.transform;
            Vector3 offset = position - tf.position;
            float targetDistance = offset.magnitude;
            if (targetDistance < 0.5f)
            {
                _collectUiObjs[i].SecondCollected();
                _collectUiObjs.RemoveAt(i);
            }
            else
            {
                Vector3 direction = offset * (1.0f / targetDistance);
                tf.position += direction * (speed * Time.deltaTime);
                ++i;
            }
        }
    }
}
