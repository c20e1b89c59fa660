/*
 * Base component for a player character. Awake spawns the clothes and weapon prefabs as children
 * and takes the Animator from the clothes. The state setters cache numeric states and push them to
 * the animator through the precomputed parameter hashes. The major states use the PlayerState
 * numbers. Setting active registers or unregisters the player with KPlayerManager. The typed
 * player lookups go through the manager by playerName.
 */
using UnityEngine;

public class KPlayer : MonoBehaviour
{
	public enum Category
	{
		Player = -1,
		PlayerMajor = 0,
		PlayerMinor = 1,
		PlayerTumble = 2,
		PlayerPiledrive = 3
	}

	public enum PlayerName
	{
		Cindy = 0,
		Tianliang = 1,
		Kimi = 2,
		Linzhiying = 3,
		Shitou = 4,
		Guotao = 5,
		Tiantian = 6,
		Zhangliang = 7,
		Shiling = 8,
		Wangyuelun = 9
	}

	public enum PlayerState
	{
		Idle = 0,
		Walk = 1,
		Mount = 2,
		Glide = 3,
		Land = 5,
		Tumble = 4,
		Attack = 6,
		Tap = 7,
		Opening = 8,
		Ending = 9,
		Onplane = 10,
		Onland = 11
	}

	public enum SubState
	{
		Landing,
		HardLanding,
		Attack
	}

	public enum DamageFlags
	{
		None = 0x0,
		Piledrive = 0x1,
		HitHazard = 0x2,
		SpeedOnly = 0x4
	}

	public string playerName;

	public GameObject clothesPrefab;

	public GameObject weaponPrefab;

	[HideInInspector]
	public static KPlayer Instance;

	private bool _active;

	private int _majorState;

	private int _minorState;

	private int _subState;

	private KClothes _clothesObj;

	private KWeapon _weaponObj;

	private Animator _animatorObj;

	protected Transform _transform;

	public static int majorStateHash = Animator.StringToHash("MajorState");

	public static int minorStateHash = Animator.StringToHash("MinorState");

	public static int subStateHash = Animator.StringToHash("SubState");

	public KClothes playerCloth => _clothesObj;

	public bool active
	{
		get
		{
			return _active;
		}
		// Registers or unregisters with KPlayerManager only when the value actually changes.
		set
		{
			if (value != _active)
			{
				_active = value;
				if (value)
				{
					KPlayerManager.EnablePlayer(this);
				}
				else
				{
					KPlayerManager.DisablePlayer(this);
				}
			}
		}
	}

	public Animator animatorObj => _animatorObj;

	public virtual Category category => Category.Player;

	public KPlayerMajor majorPlayer => KPlayerManager.GetMajorPlayerByName(playerName);

	public KPlayerMinor minorPlayer => KPlayerManager.GetMinorPlayerByName(playerName);

	public KPlayerPiledrive piledrivePlayer => KPlayerManager.GetPiledrivePlayerByName(playerName);

	public KPlayerTumble tumblePlayer => KPlayerManager.GetTumblePlayerByName(playerName);

	public bool attack
	{
		set
		{
			// Attack uses minor state 6 and flips subState between 0 and 1 on each attack, 0 → 1 →
			// 0, so consecutive attacks alternate; clearing resets both to 0.
			minorState = (value ? 6 : 0);
			subState = (value ? ((_subState + 1) % 2) : 0);
		}
	}

	public bool tap
	{
		set
		{
			if (value)
			{
				majorState = 7;
			}
		}
	}

	/// <summary>
	/// The glide, idle and tumble setters ignore their value; only land, mount and walk pass it on
	/// as the subState.
	/// </summary>
	public int glide
	{
		set
		{
			majorState = 3;
		}
	}

	public int land
	{
		set
		{
			majorState = 5;
			subState = value;
		}
	}

	public int mount
	{
		set
		{
			majorState = 2;
			subState = value;
		}
	}

	public int tumble
	{
		set
		{
			majorState = 4;
			subState = 0;
		}
	}

	public int walk
	{
		set
		{
			majorState = 1;
			subState = value;
		}
	}

	public int idle
	{
		set
		{
			majorState = 0;
		}
	}

	public int majorState
	{
		set
		{
			_majorState = value;
			// Writes made before an animator exists are only cached; they are not replayed later.
			if (_animatorObj)
			{
				_animatorObj.SetInteger(majorStateHash, value);
			}
		}
	}

	public int minorState
	{
		set
		{
			_minorState = value;
			if (_animatorObj)
			{
				_animatorObj.SetInteger(minorStateHash, value);
			}
		}
	}

	public int subState
	{
		set
		{
			_subState = value;
			if (_animatorObj)
			{
				// subState is sent as a float parameter, unlike the integer major and minor
				// states.
				_animatorObj.SetFloat(subStateHash, value);
			}
		}
	}

	protected virtual void Awake()
	{
		_transform = base.transform;
		// The animator comes from the spawned clothes, so without clothesPrefab every state setter
		// only updates the cached fields.
		if (clothesPrefab)
		{
			_clothesObj = TransformUtils.Instantiate(clothesPrefab, _transform).GetComponent<KClothes>();
			_animatorObj = _clothesObj.animatorObj;
		}
		if (weaponPrefab)
		{
			_weaponObj = TransformUtils.Instantiate(weaponPrefab, _transform).GetComponent<KWeapon>();
		}
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}
}
