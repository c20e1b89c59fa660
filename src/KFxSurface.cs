/*
 * Holds surface effects: active toggles the main effect, Jump and Land switch on one-shot effects,
 * and OnEnable hides all three.
 */
using UnityEngine;

public class KFxSurface : MonoBehaviour {
	public KSurfaceType surfaceType = KSurfaceType.None;

	public GameObject mainFxObj = null;
	public GameObject jumpFxObj = null;
	public GameObject landFxObj = null;
	
	private bool _active = false;

	private float _lastLandTime = 0.0f;

	public bool active {
		get {
			return _active;
		}
	
		set {
			if (value != _active) {
				_active = value;
				if (mainFxObj)
					mainFxObj.SetActive(value);
			}
		}
	}
	
	public float trailScale {
		set {
		}
	}
	
	public Vector3 position {
		get {
			return transform.position;
		}

		set {
			transform.position = value;
		}
	}

	public void Jump() {
		if (jumpFxObj)
			jumpFxObj.SetActive(true);
	}
	
	public void Land(float speedTowardsContact) {
		if (landFxObj) {
			// The land effect re-fires only if more than one second has passed since the last one.
			if ((Time.time - _lastLandTime) > 1.0f) {
				_lastLandTime = Time.time;
				landFxObj.SetActive(true);
			}
		}
	}

	void OnEnable() {
		_lastLandTime = 0.0f;
		
		if (mainFxObj)
			mainFxObj.SetActive(false);
		if (jumpFxObj)
			jumpFxObj.SetActive(false);
		if (landFxObj)
			landFxObj.SetActive(false);			
	}
	
	void OnDisable() {
		// Going through the property clears _active, so the next active = true after re-enable is
		// not skipped by the change check.
		active = false;
	}
}
