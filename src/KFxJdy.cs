/*
 * Boosts the parent KPlayerController while KFuncJdy.Instance.jdyValue is positive: raises
 * gravity, speed cap and lateral drag, enforces a minimum speed on activation, and shows effects
 * whose main one turns to follow a smoothed velocity. FixedUpdate decides on or off, the active
 * setter changes the controller, and Update aims the effect.
 */
using UnityEngine;

public class KFxJdy : MonoBehaviour {
	public float maxCos;
	public float minSpeed;
	public float gravityIncrease;
	public float speedMaxIncrease;
	public float lateralDragIncrease;

	public GameObject mainFxPrefab = null;
	public GameObject inputFxPrefab = null;

	public float dirFilter = 6.0f;

	private bool _active = false;
	private bool _emitting = false;

	/// <summary>
	/// Baselines read in Start; the setter always writes baseline plus increase or the baseline
	/// itself, so repeated toggles never stack.
	/// </summary>
	private float _normalGravity = 0.0f;
	private float _normalSpeedMax = 0.0f;
	private float _normalLateralDragMin = 0.0f;
	private float _normalLateralDragMax = 0.0f;

	private Vector3 _filterDir = Vector3.zero;

	private GameObject _mainFxObj = null;
	private GameObject _inputFxObj = null;

	private KPlayerController _playerController;

	/// <summary>
	/// Expects a parent with a KPlayerController, which Update and the active setter read.
	/// </summary>
	void Start() {
		if (transform.parent) {
			_playerController = transform.parent.GetComponent<KPlayerController>();
			_normalGravity = _playerController.initialGravity;
			_normalSpeedMax = _playerController.initialSpeedMax;
			_normalLateralDragMin = _playerController.lateralDragMin;
			_normalLateralDragMax = _playerController.lateralDragMax;
		}
	
		if (mainFxPrefab) {
			_mainFxObj = TransformUtils.Instantiate(mainFxPrefab, transform) as GameObject;
			_mainFxObj.SetActive(false);
		}

		if (inputFxPrefab) {
			_inputFxObj = TransformUtils.Instantiate(inputFxPrefab, transform) as GameObject;
			_inputFxObj.SetActive(false);
		}
	}
	
	void OnEnable() {
		// Goes through the property, so baselines left boosted by a disable are restored here.
		active = false;
	}
	
	void FixedUpdate() {
		// With no KFuncJdy instance, active and the effects keep their last state.
		if (KFuncJdy.Instance) {
			if (KFuncJdy.Instance.jdyValue > 0.0f) {
				active = true;
				
				if (_mainFxObj) {
					_mainFxObj.SetActive(true);
				}
				if (_inputFxObj) {
					_inputFxObj.SetActive(true);
				}
			}
			else {
				active = false;
				
				if (_mainFxObj) {
					_mainFxObj.SetActive(false);
				}
				if (_inputFxObj) {
					_inputFxObj.SetActive(false);
				}
			}
		}
	}

	void Update() {
		if (!_playerController.onGround && active) {
			// On the first airborne frame the filter starts at the raw velocity; later frames ease
			// toward it at dirFilter per second.
			if (!_emitting) {
				_filterDir = _playerController.velocity;
			}
			else {
				_filterDir = Vector3.Lerp(_filterDir, _playerController.velocity, dirFilter * Time.deltaTime);
			}
			_emitting = true;
		}
		else {
			_filterDir = _playerController.velocity;
			_emitting = false;
		}
		
		// Cross(forward, dir) is dir turned 90 degrees in the XY plane; used as up, it makes the
		// effect's right axis point along the filtered direction.
		Vector3 up = Vector3.Cross(Vector3.forward, _filterDir);
		Quaternion rotation = Quaternion.LookRotation(Vector3.forward, up);
		
		if (_mainFxObj)
			_mainFxObj.transform.rotation = rotation;
	}
	
	public bool active {
		get {
			return _active;
		}
		set {
			// Acts only on a change, so setting true every FixedUpdate applies the minimum speed
			// once per activation.
			if (_active != value) {
				_active = value;
				if (_active) {
					_playerController.gravity = _normalGravity + gravityIncrease;
					_playerController.speedMax = _normalSpeedMax + speedMaxIncrease;
					_playerController.lateralDragMin = _normalLateralDragMin + lateralDragIncrease;
					_playerController.lateralDragMax = _normalLateralDragMax + lateralDragIncrease;

					if (_playerController.onGround) {
						Vector3 rightNormal = KGeometryUtils.RightNormal(_playerController.groundContactNormal);
						float relativeVelocity = Vector3.Dot(_playerController.velocity, rightNormal);
						// On ground, a speed below minSpeed along the slope is replaced outright
						// by minSpeed along the slope.
						if (relativeVelocity < minSpeed) {
							_playerController.velocity = rightNormal * minSpeed;
						}
					}
					else if (Vector3.Dot(_playerController.velocity, Vector3.right) > 0.0f) {
						// A positive dot means velocity is nonzero, so s is above zero; e.g. speed
						// 10 with minSpeed 25 scales velocity by 2.5.
						float s = _playerController.speed;
						if (s < minSpeed) {
							_playerController.velocity *= (minSpeed / s);
						}
					}
					else {
						Vector3 r = _playerController.right;
						if (Vector3.Dot(r, Vector3.right) > 0.0f) {
							float relativeVelocity = Vector3.Dot(_playerController.velocity, r);
							if (relativeVelocity < minSpeed) {
								// Adds only the shortfall along the controller's right axis,
								// keeping the other components.
								_playerController.velocity += r * (minSpeed - relativeVelocity);
							}
						}
						else {
							// Airborne, not moving right, and right axis facing left: velocity is
							// set straight right at minSpeed.
							_playerController.velocity = Vector3.right * minSpeed;
						}
					}
				}
				else {
					_playerController.gravity = _normalGravity;
					_playerController.speedMax = _normalSpeedMax;
					_playerController.lateralDragMin = _normalLateralDragMin;
					_playerController.lateralDragMax = _normalLateralDragMax;
				}
			}
		}
	}
}
