/*
 * Tracks combo, energy and energy level. Each kill adds one to the combo and adds its energy. When
 * the combo timer runs out, the combo is turned into bonus energy and reset. Reaching the current
 * level's maximum energy moves up one row of energyLevelTable, which sets the new maximum and
 * speed ratio. A hard landing zeroes energy and level. Each FixedUpdate also moves a smoothed
 * ratio toward the real one for display.
 */
using UnityEngine;
using System;

/// <summary>
/// 用来处理游戏中能量的收集、损失、数值大小，还有与此相关的系统逻辑
/// </summary>
public class KEnergyFocuser : KFunction {
	#region Events
	public static event Action<KEnergyFocuser, int> ComboChangedEvent;
	public static event Action<KEnergyFocuser, int> LevelChangedEvent;
	public static event Action<KEnergyFocuser, int> EnergyChangedEvent;
	public static event Action<KEnergyFocuser> EnergyRatioChangedEvent;
	
	private void RaiseEnergyChangedEvent (int changedValue) {
		if (EnergyChangedEvent != null) {
			EnergyChangedEvent(this, changedValue);
		}
	}
	
	private void RaiseEnergyRatioChangedEvent () {
		if (EnergyRatioChangedEvent != null) {
			EnergyRatioChangedEvent(this);
		}
	}
	
	private void RaiseLevelChangedEvent (int changedValue) {
		if (LevelChangedEvent != null) {
			LevelChangedEvent(this, changedValue);
		}
	}
	
	private void RaiseComboChangedEvent (int changedValue) {
		if (ComboChangedEvent != null) {
			ComboChangedEvent(this, changedValue);
		}
	}
	#endregion
	
	#region Nested Types
	[System.Serializable]
	public class EnergyLevel {
		public int		maxEnergy;
		public float	speedRatio;
	}
	#endregion
	
	#region Data
	/// <summary>
	/// 存储数值表
	/// </summary>
	public EnergyLevel[] energyLevelTable;
	/// <summary>
	/// 连击多长时间后会重置 单位 秒
	/// </summary>
	public float comboDuration = 3.0f;
	#endregion
	
	#region Fields
	#region Private
	/// <summary>
	/// 当前连击数量
	/// </summary>
	private float _combo;
	/// <summary>
	/// 当前连击经过的时间
	/// </summary>
	private float _comboTimer;
	/// <summary>
	/// 当前能量值
	/// </summary>
	private float _energy;
	/// <summary>
	/// 当前能量等级
	/// </summary>
	private float _energyLevel;
	/// <summary>
	/// 当前能量比
	/// </summary>
	private float _energyRatio;
	
	/// <summary>
	/// 当前等级最大能量值
	/// </summary>
	private float _maxEnergy;
	/// <summary>
	/// 当前等级的速度倍率
	/// </summary>
	private float _speedRatio;
	#endregion
	
	#region Public
	/// <summary>
	/// 单例
	/// </summary>
	public static KEnergyFocuser Instance;
	#endregion
	#endregion
	
	#region Properties
	#region Private
	private int comboEnergy {
		// Two energy per combo: a combo of 4 pays 8 energy when it times out.
		get { return (int) (_combo + _combo); }
	}
	#endregion
	#region Public
	public KFlamePowerUp.Level igniteLevel {
		// Reads the numeric level index as the enum value.
		get { return (KFlamePowerUp.Level)(int)_energyLevel; }
	}
	
	/// <summary>
	/// 当前连击数量
	/// </summary>
	public int combo {
		get {
			return (int)_combo;
		}
		// Every assignment restarts the combo timer, including the reset to 0 in OnEnable. The
		// event carries the difference, so going from 3 to 4 raises +1.
		private set {
			int changedValue = value - (int)_combo;
			_combo = value;
			_comboTimer = comboDuration;
			RaiseComboChangedEvent(changedValue);
		}
	}
	/// <summary>
	/// 当前能量值
	/// </summary>
	public int energy {
		get {
			return (int)_energy;
		}
		// Clamps at 0. Zero resets the level to 0, and reaching the maximum raises the level by
		// one without removing the excess; only the in-between case raises EnergyChangedEvent.
		// Example: with a maximum of 100, going from 95 to 105 moves to level 1 and keeps 105. At
		// the last table row the level setter ignores the increase, so energy stays above the
		// maximum.
		private set {
			int changedValue = value - (int)_energy;
			_energy = Mathf.Max(0, value);
			if (_energy <= 0) {
				energyLevel = 0;
			} else if (_energy >= _maxEnergy) {
				energyLevel++;
			} else {
				RaiseEnergyChangedEvent(changedValue);
			}
		}
	}
	
	/// <summary>
	/// 当前能量等级
	/// </summary>
	public int energyLevel {
		get {
			return (int)_energyLevel;
		}
		// Only indices below the table length are applied; a higher value leaves the level,
		// maximum and speed ratio unchanged, and no event is raised.
		private set {
			if (value < energyLevelTable.Length) {
				int changedValue = value - (int)_energyLevel;
				_energyLevel = value;
				_maxEnergy = energyLevelTable[value].maxEnergy;
				_speedRatio = energyLevelTable[value].speedRatio;
				RaiseLevelChangedEvent(changedValue);
			}
		}
	}
	
	public float energyRatio {
		get {
			return _energyRatio;
		}
	}
	
	/// <summary>
	/// Unclamped, so it can exceed 1 when energy passes the maximum at the top level.
	/// </summary>
	public float energyRealRatio {
		get {
			return _energy / _maxEnergy;
		}
	}
	
	/// <summary>
	/// 当前等级最大能量
	/// </summary>
	public int maxEnergy {
		get {
			return (int)_maxEnergy;
		}
	}
	
	/// <summary>
	/// 当前等级速度倍率
	/// </summary>
	public float speedRatio {
		get {
			return _speedRatio;
		}
	}
	#endregion
	#endregion
	
	#region Methods
	#region Public
	/// <summary>
	/// 怒气槽只减少，不会引起其他效果
	/// </summary>
	/// <param name="value">Value.</param>
	public void DecreaseEnery (float value) {
		// Clamps to the range 0 to maxEnergy and raises no events, so the level never changes
		// here.
		_energy = Mathf.Clamp(_energy - value, 0, _maxEnergy);
	}
	
	/// <summary>
	/// 怒气槽只增加，不会引起其他效果
	/// </summary>
	/// <param name="value">Value.</param>
	public void IncreaseEnergy (float value) {
		// Same clamp as DecreaseEnery; filling the bar this way does not level up.
		_energy = Mathf.Clamp(_energy + value, 0, _maxEnergy);
	}
	
	public void ReduceEneryInRank (int enery) {
		
	}

	#region ControllableEvent Method

	/// <summary>
	/// 哥布林被杀的回调，增加连击数并采集它提供的能量值
	/// </summary>
	/// <param name="sender">Sender.</param>
	public void OnGoblinDied (KGoblin sender, int energy) {
		// The combo increments before the energy is added; the energy setter may then change the
		// level.
		combo++;
		this.energy += energy;
	}

	/// <summary>
	/// 玩家击杀的回调，增加连击数并采集它提供的能量值
	/// </summary>
	/// <param name="sender">Sender.</param>
	public void OnPlayerKill (KPlayer sender, int energy) {
		combo++;
		this.energy += energy;
	}

	/// <summary>
	/// 玩家受到伤害的回调
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="args">Arguments.</param>
	public void OnPlayerTakeDamage (KPlayerMajor sender, PlayerEventArgs args) {
	}
	/// <summary>
	/// 玩家落地后回调，消除能量
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="args">Arguments.</param>
	public void OnPlayerHandland (KPlayerMajor sender, PlayerEventArgs args) {
		// Goes through the setter, so the level drops to 0 and LevelChangedEvent is raised.
		this.energy = 0;
	}
	#endregion
	#endregion
	#region MonoBehaviour
	void Awake() {
		Instance = this;
	}
	
	void OnEnable () {
		// Setting the combo also starts the timer, so after comboDuration FixedUpdate adds 0 combo
		// energy and raises a combo event of 0.
		combo = 0;
		// Loads row 0 first, so _maxEnergy is set before energy is given its starting value.
		energyLevel = 0;

		KGoblin.GoblinDiedEvent += OnGoblinDied;
		KPlayerMajor.PlayerHardLandEvent += OnPlayerHandland;

		// Written straight to the field, so no energy event or level check runs.
		_energy = 1;
	}
	
	void OnDisable() {
		KGoblin.GoblinDiedEvent -= OnGoblinDied;
		KPlayerMajor.PlayerHardLandEvent -= OnPlayerHandland;
	}
	
	void FixedUpdate () {
		if (_comboTimer > 0) {
			// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
			_comboTimer -= Time.deltaTime;
			if (_comboTimer <= 0) {
				// Bypasses the energy setter, so no level-up or energy event follows, even if this
				// pushes energy past the maximum.
				_energy += comboEnergy;
				_combo = 0;
				RaiseComboChangedEvent(0);
			}
		}		
		
		float ratio = energyRealRatio;
		if (_energyRatio != ratio) {
			// Closes 16 × deltaTime of the gap on each step; with a 0.02 s step that is 0.32 of
			// the remaining gap. It snaps to the real value once within 0.01, and the event fires
			// on every step until then.
			_energyRatio = Mathf.Lerp(_energyRatio, ratio, 16 * Time.deltaTime);
			if (Mathf.Abs(_energyRatio - ratio) < 0.01f) {
				_energyRatio = ratio;
			}
			RaiseEnergyRatioChangedEvent();
		}
	}
	#endregion
	#endregion
}
