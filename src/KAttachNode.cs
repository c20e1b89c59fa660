/*
 * A mount point that holds at most one KPlayerMinor. TryAttach parents a free attacher here at
 * zero local offset, marks it active, passes the attach type as its mountType and optionally
 * spawns an effect. TryDetach and Pop both release it, but only TryDetach calls the attacher's
 * OnDetach.
 */
using UnityEngine;

public class KAttachNode : MonoBehaviour {

	/// <summary>
	/// Values are distinct bits, so they can be combined as a mask.
	/// </summary>
	public enum AttachLayerMask {
		None = 0,
		S1 = 1,
		S2 = 2,
		S3 = 4,
		S4 = 8,
	};

	public enum AttachType {
        Normal = 0,
        Clamber = 1,
    };

	public AttachLayerMask attachLayerMask;

    public AttachType attachType;

    public GameObject attachFxPrefab;

    private KPlayerMinor _attacher;
    public KPlayerMinor attacher {
        get {
            return _attacher;
        }
        set {
            _attacher = value;
        }
    }

    public bool TryAttach(KPlayerMinor attacher) {
        // An occupied node returns false and changes nothing.
        if(_attacher == null) {
            _attacher = attacher;

			_attacher.active = true;

            _attacher.transform.parent = transform;
            _attacher.transform.localPosition = Vector3.zero;
            _attacher.transform.localRotation = Quaternion.identity;
            _attacher.transform.localScale = Vector3.one;

            _attacher.mountType = (int)attachType;
            if (attachFxPrefab)
            {
                TransformUtils.Instantiate(attachFxPrefab, transform);
            }
            return true;
        } else {
            return false;
		}
	}

    public bool TryDetach()
    {
		// Unparents every child of the node before the attacher check, not only the attacher.
		transform.DetachChildren();

		if(_attacher) {
            _attacher.OnDetach(KPlayerMajor.Instance);
            _attacher = null;
            return true;
		} else {
			return false;
        }
    }

    /// <summary>
    /// Clears the slot without calling OnDetach.
    /// </summary>
    public void Pop()
    {
        _attacher = null;
        transform.DetachChildren();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Update()
    {
    }
}
