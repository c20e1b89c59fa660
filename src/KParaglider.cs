/*
 * Applies a glide boost chosen by the saved suit number. Per-suit arrays give gravity, speed,
 * drag, minimum speed, linger time and smoothing. While gliding, lift input turns the boost on and
 * keeps it on. After the input is released it lasts for a minimum time. The active setter pushes
 * the boost onto the parent's KPlayerController or restores the baselines. Start spawns the suit's
 * main and trail effects hidden. FixedUpdate shows them while active, and Update turns the trail
 * along a smoothed velocity.
 */
using UnityEngine;

public class KParaglider : MonoBehaviour
{
	[SerializeField]
	public class ParagliderInfo
	{
		public float lateralDragIncrease;
	}

	public string category;

	public GameObject[] mainFxPrefabs;

	public GameObject[] trailFxPrefabs;

	/// <summary>
	/// Per-suit tuning arrays, indexed by the suit number saved under category; each needs an entry
	/// for every suit number in use.
	/// </summary>
	public ParagliderInfo[] paragliderInfos;

	public float[] minSpeed;

	public float[] minDuration;

	public float[] dirFilter;

	public float[] gravityIncrease;

	public float[] speedMaxIncrease;

	public float[] lateralDragIncrease;

	private bool _active;

	private bool _emitting;

	private float _currentValue;

	private float _durationTimer;

	private float _normalGravity;

	private float _normalSpeedMax;

	private float _normalLateralDragMin;

	private float _normalLateralDragMax;

	private Vector3 _filterDir;

	private KPlayerController _playerController;

	private int _suitNumber;

	private GameObject _mainFxObj;

	private GameObject _trailFxObj;

	private Transform _pivotChildTransform;

	private Transform _pivoteFatherTransform;

	/// <summary>
	/// Applies or removes the suit's boosts only when the value changes, so FixedUpdate can assign
	/// it every tick without stacking them.
	/// </summary>
	public bool active
	{
		get
		{
			return _active;
		}
		set
		{
			if (_active != value)
			{
				_active = value;
				int suitNumber = _suitNumber;
				if (_active)
				{
					_playerController.gravity = _normalGravity + gravityIncrease[suitNumber];
					_playerController.speedMax = _normalSpeedMax + speedMaxIncrease[suitNumber];
					_playerController.lateralDragMin = _normalLateralDragMin + lateralDragIncrease[suitNumber];
					_playerController.lateralDragMax = _normalLateralDragMax + lateralDragIncrease[suitNumber];
					// On the ground a slower velocity becomes the slope tangent at minSpeed;
					// airborne and heading right it is scaled up, so speed 5 with minSpeed 10 is
					// doubled.
					if (_playerController.onGround)
					{
						Vector3 groundRight = KGeometryUtils.RightNormal(_playerController.groundContactNormal);
						float groundSpeed = Vector3.Dot(_playerController.velocity, groundRight);
						if (groundSpeed < minSpeed[suitNumber])
						{
							_playerController.velocity = groundRight * minSpeed[suitNumber];
						}
					}
					else if (Vector3.Dot(_playerController.velocity, Vector3.right) > 0f)
					{
						float speed = _playerController.speed;
						if (speed < minSpeed[suitNumber])
						{
							_playerController.velocity *= minSpeed[suitNumber] / speed;
						}
					}
					else
					{
						// Not heading right: if facing right only the shortfall on the right axis
						// is added, otherwise the velocity is set to point right at minSpeed.
						Vector3 right = _playerController.right;
						if (Vector3.Dot(right, Vector3.right) > 0f)
						{
							float rightSpeed = Vector3.Dot(_playerController.velocity, right);
							if (rightSpeed < minSpeed[suitNumber])
							{
								_playerController.velocity += right * (minSpeed[suitNumber] - rightSpeed);
							}
						}
						else
						{
							_playerController.velocity = Vector3.right * minSpeed[suitNumber];
						}
					}
				}
				else
				{
					// Restores the baselines captured from the controller.
					_playerController.gravity = _normalGravity;
					_playerController.speedMax = _normalSpeedMax;
					_playerController.lateralDragMin = _normalLateralDragMin;
					_playerController.lateralDragMax = _normalLateralDragMax;
				}
			}
		}
	}

	public KPlayerController playerController
	{
		get
		{
			return _playerController;
		}
		set
		{
			_playerController = value;
			_normalGravity = value.initialGravity;
			_normalSpeedMax = value.initialSpeedMax;
			_normalLateralDragMin = value.lateralDragMin;
			_normalLateralDragMax = value.lateralDragMax;
		}
	}

	/// <summary>
	/// The getter reads the saved value; the setter also updates the cached index used by the
	/// arrays and prefabs, but does not respawn the effects built in Start.
	/// </summary>
	public int suitNumber
	{
		get
		{
			return KGameState.GetInt(category, 0);
		}
		set
		{
			_suitNumber = value;
			KGameState.SetInt(category, _suitNumber);
		}
	}

	public GameObject mainFxObj => _mainFxObj;

	public GameObject trailFxObj => _trailFxObj;

	public GameObject mainFxPrefab => mainFxPrefabs[_suitNumber];

	public GameObject trailFxPrefab => trailFxPrefabs[_suitNumber];

	public GameObject GetMainFxObj(int index)
	{
		return Object.Instantiate(mainFxPrefabs[index]) as GameObject;
	}

	public GameObject GetTrailFxObj(int index)
	{
		return Object.Instantiate(trailFxPrefabs[index]) as GameObject;
	}

	private void Awake()
	{
	}

	private void Start()
	{
		// Takes the controller and its baselines from the parent, as the playerController setter
		// does.
		if (base.transform.parent)
		{
			_playerController = base.transform.parent.GetComponent<KPlayerController>();
			_normalGravity = _playerController.initialGravity;
			_normalSpeedMax = _playerController.initialSpeedMax;
			_normalLateralDragMin = _playerController.lateralDragMin;
			_normalLateralDragMax = _playerController.lateralDragMax;
		}
		_suitNumber = KGameState.GetInt(category, 0);
		_pivotChildTransform = base.transform.FindChild("pivotChirld");
		_pivoteFatherTransform = base.transform.FindChild("pivotFather");
		int rollClothCategory = KGameState.GetInt("rollClothCategory");
		int rollClothNum = KGameState.GetInt("rollClothNum");
		// Maps suit numbers 4, 3 and 2 to cloth indices 2, 3 and 4, and any other suit to 0; the
		// roll-cloth flag is changed only when the roll category is 1.
		int clothIndex = 0;
		if (_suitNumber == 4)
		{
			clothIndex = 2;
		}
		if (_suitNumber == 3)
		{
			clothIndex = 3;
		}
		if (_suitNumber == 2)
		{
			clothIndex = 4;
		}
		if (rollClothCategory == 1)
		{
			if (KConfig.Instance.onTryonCloth && clothIndex == rollClothNum)
			{
				KConfig.Instance.isOnRollCloth = true;
			}
			else
			{
				KConfig.Instance.isOnRollCloth = false;
			}
		}
		// Effects are created hidden and only for suits that have a prefab; for the listed
		// character clones the main effect goes under the child pivot, otherwise under the father
		// pivot.
		if (_suitNumber < mainFxPrefabs.Length)
		{
			if (base.transform.parent.name == "kimi(Clone)" || base.transform.parent.name == "cindy(Clone)" || base.transform.parent.name == "shitou(Clone)" || base.transform.parent.name == "tiantian(Clone)" || base.transform.parent.name == "wangshiling(Clone)")
			{
				_mainFxObj = TransformUtils.Instantiate(mainFxPrefabs[_suitNumber], _pivotChildTransform);
			}
			else
			{
				_mainFxObj = TransformUtils.Instantiate(mainFxPrefabs[_suitNumber], _pivoteFatherTransform);
			}
			_mainFxObj.SetActive(value: false);
		}
		if (_suitNumber < trailFxPrefabs.Length)
		{
			_trailFxObj = TransformUtils.Instantiate(trailFxPrefabs[_suitNumber], base.transform);
			_trailFxObj.SetActive(value: false);
		}
	}

	private void OnEnable()
	{
	}

	/// <summary>
	/// Clears the flag and restores the controller's normal limits.
	/// </summary>
	private void OnDisable()
	{
		active = false;
	}

	private void FixedUpdate()
	{
		if (_playerController.gliding)
		{
			// Lift input holds the boost and restarts the timer; after release it lasts
			// minDuration, such as 0.5 s, and then ends, while leaving the glide ends it at once.
			if (_playerController.liftInput > float.Epsilon)
			{
				int suitNumber = _suitNumber;
				_currentValue = 1f;
				_durationTimer = minDuration[suitNumber];
			}
			else if (_durationTimer > 0f)
			{
				_durationTimer -= Time.deltaTime;
				if (_durationTimer <= 0f)
				{
					_currentValue = 0f;
				}
			}
		}
		else
		{
			_currentValue = 0f;
		}
		// Runs every tick; the active setter ignores repeats, but the effects are toggled each
		// time.
		if (_currentValue > float.Epsilon)
		{
			active = true;
			if (_trailFxObj)
			{
				_trailFxObj.SetActive(value: true);
			}
			if (_mainFxObj)
			{
				_mainFxObj.SetActive(value: true);
			}
		}
		else
		{
			active = false;
			if (_trailFxObj)
			{
				_trailFxObj.SetActive(value: false);
			}
			if (_mainFxObj)
			{
				_mainFxObj.SetActive(value: false);
			}
		}
	}

	private void Update()
	{
		if (_active && !_playerController.onGround)
		{
			if (!_emitting)
			{
				_filterDir = _playerController.velocity;
			}
			else
			{
				int suitNumber = _suitNumber;
				// Smooths the trail direction: with dirFilter 5 and a 0.02 s frame it moves 10% of
				// the way toward the current velocity.
				_filterDir = Vector3.Lerp(_filterDir, _playerController.velocity, dirFilter[suitNumber] * Time.deltaTime);
			}
			_emitting = true;
		}
		else
		{
			_filterDir = _playerController.velocity;
			_emitting = false;
		}
		// As with the flame pivot, the trail's right axis follows the filtered direction.
		Vector3 up = Vector3.Cross(Vector3.forward, _filterDir);
		Quaternion rotation = Quaternion.LookRotation(Vector3.forward, up);
		if (_trailFxObj)
		{
			_trailFxObj.transform.rotation = rotation;
		}
	}
}
