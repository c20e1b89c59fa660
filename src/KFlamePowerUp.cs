/*
 * Gives a player controller a tiered speed boost with a flame effect. Ignite picks a level, raises
 * the controller's speed and lateral drag limits above captured baselines, and enforces a minimum
 * launch speed. FixedUpdate counts the boost down only once the player is on the ground or the
 * flame is doused, fading the active Flame's particles and sound through SetRatio, and restores
 * the baselines when the timer runs out. PreIgnite previews the next tier while charging. Update
 * turns the effect pivot to follow the velocity. The playerController setter must run before the
 * component is enabled or ignited.
 */
using UnityEngine;

public class KFlamePowerUp : MonoBehaviour
{
	public enum Level
	{
		L0,
		L1,
		L2,
		L3,
		L4
	}

	/// <summary>
	/// One flame tier: its particle effect, ignite sound, duration and the boosts it adds. Init
	/// must run before the flame is used, since the other methods work on the particles it spawns.
	/// </summary>
	[System.Serializable]
	public class Flame
	{
		public ParticleSystem fireParticlesPrefab;

		public AudioClip igniteSound;

		public bool enabled = true;

		public float duration = 2f;

		public float speedIncrease = 6f;

		public float lateralDragIncrease = 1f;

		public float minSpeedRatioOnIgnite = 0.65f;

		private bool _igniting;

		private float _flameEmissionRate;

		private float[] _flameChildEmissionRate;

		private AudioSource _audioSource;

		private ParticleSystem _flameParticles;

		private ParticleSystem[] _flameChildParticles;

		public bool isIgniting => _igniting;

		/// <summary>
		/// Spawns the effect under the pivot and caches the base emission rate of it and each
		/// child, so later fades scale from the originals instead of compounding.
		/// </summary>
		public void Init(Transform pivot, Vector3 offset)
		{
			if (enabled)
			{
				_flameParticles = TransformUtils.Instantiate(fireParticlesPrefab, pivot);
				_flameParticles.transform.localPosition = offset;
				_flameEmissionRate = _flameParticles.emissionRate;
				_flameChildParticles = _flameParticles.GetComponentsInChildren<ParticleSystem>();
				_flameChildEmissionRate = new float[_flameChildParticles.Length];
				for (int i = 0; i < _flameChildParticles.Length; i++)
				{
					_flameChildEmissionRate[i] = _flameChildParticles[i].emissionRate;
				}
				_audioSource = pivot.audio;
			}
		}

		public void Reset()
		{
			if (enabled)
			{
				_igniting = false;
				_flameParticles.Stop(withChildren: true);
				_flameParticles.Clear();
			}
		}

		/// <summary>
		/// A ratio of 1 or more lights the flame once; a lower ratio only fades a flame that is
		/// already burning and never starts one.
		/// </summary>
		public void SetRatio(float ratio)
		{
			if (ratio >= 1f)
			{
				if (!_igniting)
				{
					Ignite();
				}
			}
			else if (_igniting)
			{
				UpdateIgnite(ratio);
			}
		}

		private void Ignite()
		{
			_igniting = true;
			_flameParticles.Play(withChildren: true);
			UpdateIgnite(1f);
			if (KSoundManager.AudioEnable && _audioSource != null && igniteSound)
			{
				_audioSource.PlayOneShot(igniteSound);
			}
		}

		private void UpdateIgnite(float ratio)
		{
			if (ratio > 0f)
			{
				// Eases the fade as scale = 1 - (1 - ratio)^2, so ratio 0.5 gives 0.75 and ratio
				// 0.1 gives 0.19, keeping the fire strong until near the end.
				float emissionScale = 1f - ratio;
				emissionScale = 1f - emissionScale * emissionScale;
				_flameParticles.emissionRate = _flameEmissionRate * emissionScale;
				for (int i = 0; i < _flameChildParticles.Length; i++)
				{
					_flameChildParticles[i].emissionRate = _flameChildEmissionRate[i] * emissionScale;
				}
				if (_audioSource != null)
				{
					_audioSource.volume = ratio;
				}
			}
			else
			{
				// A ratio of 0 or less puts the flame out and stops the pivot's audio.
				_igniting = false;
				_flameParticles.Stop(withChildren: true);
				if (_audioSource != null)
				{
					_audioSource.Stop();
				}
			}
		}
	}

	public float dirFilter;

	public ParticleSystem stage1FxPrefab;

	public ParticleSystem stage2FxPrefab;

	public float stage1Ratio = 0.33f;

	public float stage2Ratio = 0.66f;

	public Flame flameLevel1;

	public Flame flameLevel2;

	public Flame flameLevel3;

	private bool _dwindling;

	private bool _emitting;

	private float _flameTimer;

	private float _lastRatio;

	/// <summary>
	/// Baseline limits captured when playerController is set; ReactivateLevel adds to them and
	/// RevertToNormal restores them.
	/// </summary>
	private float _normalSpeedMax;

	private float _normalLateralDragMin;

	private float _normalLateralDragMax;

	private Flame _activeFlame;

	private Flame _nextFlame;

	private Level _activeLevel;

	private Vector3 _filterDir;

	private Transform _pivotTrans;

	private ParticleSystem _stage1FxObj;

	private ParticleSystem _stage2FxObj;

	private KPlayerController _playerController;

	public KPlayerController playerController
	{
		set
		{
			_playerController = value;
			_normalSpeedMax = _playerController.initialSpeedMax;
			_normalLateralDragMin = _playerController.lateralDragMin;
			_normalLateralDragMax = _playerController.lateralDragMax;
		}
	}

	public bool isIgnited => _flameTimer > 0f;

	public bool isEmitting => false;

	public bool isDwindling => _dwindling;

	public Level ignitionLevel => _activeLevel;

	/// <summary>
	/// True when the current level is fading out and can be refreshed, or when the requested level
	/// has an enabled flame.
	/// </summary>
	public bool CanIgnite(Level level)
	{
		if (_activeLevel == level && _dwindling)
		{
			return true;
		}
		if (GetFlame(level) != null)
		{
			return true;
		}
		return false;
	}

	private Flame GetFlame(Level level)
	{
		if (level == Level.L1 && flameLevel1 != null)
		{
			return flameLevel1.enabled ? flameLevel1 : null;
		}
		if (level == Level.L2 && flameLevel2 != null)
		{
			return flameLevel2.enabled ? flameLevel2 : null;
		}
		if (level == Level.L3 && flameLevel3 != null)
		{
			return flameLevel3.enabled ? flameLevel3 : null;
		}
		return null;
	}

	public void PreIgnite(float ratio)
	{
		// Shows the charge on the next tier's flame: it lights when the ratio reaches 1 and fades
		// as the ratio drops back.
		if (_nextFlame != null)
		{
			_nextFlame.SetRatio(ratio);
		}
		if (ratio > stage1Ratio)
		{
			if (_lastRatio <= stage1Ratio)
			{
			}
		}
		else if (_lastRatio > stage1Ratio)
		{
		}
		if (ratio > stage2Ratio)
		{
			if (_lastRatio <= stage2Ratio)
			{
			}
		}
		else if (_lastRatio > stage2Ratio)
		{
		}
		_lastRatio = ratio;
	}

	public bool Ignite(Level minLevel)
	{
		return Ignite(minLevel, 0f);
	}

	public bool Ignite(Level minLevel, float duration)
	{
		// Once the requested level is reached, each further ignite steps one level up, capped at
		// L3: active L1 with minLevel L1 gives L2, while active L3 gives L3 again and only
		// refreshes it.
		Level level = minLevel;
		if (_activeLevel >= minLevel)
		{
			level = (Level)(_activeLevel + 1);
			level = ((level < Level.L4) ? level : Level.L3);
		}
		if (_activeLevel == level)
		{
			ReactivateLevel(duration);
			return true;
		}
		// Puts out the old tier and activates the new one; the next tier is the one PreIgnite
		// previews, and it is null above L3 because GetFlame has no L4.
		if (GetFlame(level) != null)
		{
			if (_activeFlame != null)
			{
				_activeFlame.SetRatio(0f);
			}
			_activeLevel = level;
			_activeFlame = GetFlame(level);
			_nextFlame = GetFlame((Level)(level + 1));
			ReactivateLevel(duration);
			return true;
		}
		// The chosen level is unavailable but a flame is burning, so its timer and boosts are
		// refreshed instead.
		if (_activeFlame != null)
		{
			ReactivateLevel(duration);
			return true;
		}
		return false;
	}

	public void Douse()
	{
		// Lets FixedUpdate count the timer down even while airborne.
		_dwindling = true;
	}

	private void ReactivateLevel(float duration)
	{
		_lastRatio = 1f;
		_activeFlame.SetRatio(1f);
		// A duration of 0 means the flame's own duration.
		if (duration == 0f)
		{
			_flameTimer = _activeFlame.duration;
		}
		else
		{
			_flameTimer = duration;
		}
		_dwindling = false;
		_playerController.speedMax = _normalSpeedMax + _activeFlame.speedIncrease;
		_playerController.lateralDragMin = _normalLateralDragMin + _activeFlame.lateralDragIncrease;
		_playerController.lateralDragMax = _normalLateralDragMax + _activeFlame.lateralDragIncrease;
		// Guarantees a launch speed: with speedMax 20 and ratio 0.65, any speed below 13 is raised
		// to 13.
		float minSpeed = _playerController.speedMax * _activeFlame.minSpeedRatioOnIgnite;
		if (_playerController.onGround)
		{
			// On the ground the velocity is replaced by pure motion along the slope's right-hand
			// tangent.
			Vector3 groundRight = KGeometryUtils.RightNormal(_playerController.groundContactNormal);
			float groundSpeed = Vector3.Dot(_playerController.velocity, groundRight);
			if (groundSpeed < minSpeed)
			{
				_playerController.velocity = groundRight * minSpeed;
			}
		}
		else if (Vector3.Dot(_playerController.velocity, Vector3.right) > 0f)
		{
			// Airborne and heading right: scales the velocity up while keeping its direction; the
			// magnitude is above 0 here because the dot product was positive.
			float magnitude = _playerController.velocity.magnitude;
			if (magnitude < minSpeed)
			{
				_playerController.velocity *= minSpeed / magnitude;
			}
		}
		else
		{
			// Otherwise, if the body faces right, only the shortfall along its right axis is
			// added; if not, the velocity is set to point right.
			Vector3 right = _playerController.transform.right;
			if (Vector3.Dot(right, Vector3.right) > 0f)
			{
				float rightSpeed = Vector3.Dot(_playerController.velocity, right);
				if (rightSpeed < minSpeed)
				{
					_playerController.velocity += right * (minSpeed - rightSpeed);
				}
			}
			else
			{
				_playerController.velocity = Vector3.right * minSpeed;
			}
		}
	}

	private void RevertToNormal()
	{
		_playerController.speedMax = _normalSpeedMax;
		_playerController.lateralDragMin = _normalLateralDragMin;
		_playerController.lateralDragMax = _normalLateralDragMax;
	}

	private void Awake()
	{
		_pivotTrans = base.transform.FindChild("pivot");
		flameLevel1.Init(_pivotTrans, Vector3.zero);
		flameLevel2.Init(_pivotTrans, Vector3.zero);
		flameLevel3.Init(_pivotTrans, Vector3.zero);
	}

	private void OnEnable()
	{
		if (_playerController)
		{
			_activeLevel = Level.L0;
			_activeFlame = null;
			_nextFlame = GetFlame(Level.L1);
			_dwindling = false;
			_emitting = false;
			_flameTimer = 0f;
			_lastRatio = 0f;
			_filterDir = Vector3.left;
			flameLevel1.Reset();
			flameLevel2.Reset();
			flameLevel3.Reset();
			RevertToNormal();
		}
	}

	private void FixedUpdate()
	{
		// The countdown waits until the player lands or the flame is doused, so while airborne and
		// not dwindling the boost keeps going.
		if (!(_flameTimer > 0f) || (!_dwindling && !_playerController.onGround))
		{
			return;
		}
		if (!_dwindling)
		{
			// The first counted tick cancels the next tier's preview and switches to dwindling, so
			// later ticks run even in the air.
			if (_nextFlame != null)
			{
				_nextFlame.SetRatio(0f);
			}
			_dwindling = true;
		}
		_flameTimer -= Time.deltaTime;
		if (_flameTimer <= 0f)
		{
			// Timer expired: restore the limits, put out the flame and return to L0 with L1 as the
			// next tier.
			_flameTimer = 0f;
			RevertToNormal();
			_activeFlame.SetRatio(0f);
			_activeLevel = Level.L0;
			_activeFlame = null;
			if (_nextFlame != null)
			{
				_nextFlame.SetRatio(0f);
			}
			_nextFlame = GetFlame(Level.L1);
		}
		else
		{
			// Fades by the remaining fraction; a custom duration longer than the flame's own gives
			// ratios of 1 or more, which leave the flame at full strength until the timer drops
			// below that duration.
			_activeFlame.SetRatio(_flameTimer / _activeFlame.duration);
		}
	}

	private void Update()
	{
		if (!_playerController.onGround && isEmitting)
		{
			if (!_emitting)
			{
				_filterDir = _playerController.velocity;
			}
			else
			{
				_filterDir = Vector3.Lerp(_filterDir, _playerController.velocity, dirFilter * Time.deltaTime);
			}
			_emitting = true;
		}
		else
		{
			_filterDir = _playerController.velocity;
			_emitting = false;
		}
		// up = forward × direction, so moving right (1,0,0) gives up (0,1,0) and the pivot's right
		// axis follows the velocity in the XY plane.
		Vector3 up = Vector3.Cross(Vector3.forward, _filterDir);
		Quaternion rotation = Quaternion.LookRotation(Vector3.forward, up);
		_pivotTrans.rotation = rotation;
	}
}
