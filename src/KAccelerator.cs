/*
 * Holds two optional lookup tables of speed bonuses, one keyed by level and one by a count, and
 * sums the matching entries from whichever tables are switched on.
 */
using UnityEngine;

public class KAccelerator : KFunction {

	[System.Serializable]
	public class LevelAccelerator {
		public int level;
		public float speedIncrease;
	}

	[System.Serializable]
	public class PlayerAccelerator {
		public int count;
		public float speedIncrease;
	}

	void Awake () {

	}
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (KPlayerMajor.Instance && KEnergyFocuser.Instance) {
			KPlayerMajor player = KPlayerMajor.Instance;
		}
	}

	/// <summary>
	/// Adds at most one bonus per table, from the first entry whose key matches, so later
	/// duplicates are ignored; a disabled table or no match adds 0. Example: level 2 matching 0.5
	/// plus count 3 matching 0.25 returns 0.75.
	/// </summary>
	float GetSpeedIncrease (int level, int count) {
		float value = 0.0f;

		if (levelAcceleratorSwitch) {
			foreach (LevelAccelerator accelerator in levelAccelerators) {
				if (accelerator.level == level) {
					value += accelerator.speedIncrease;
					break;
				}
			}
		}

		if (playerAcceleratorSwitch) {
			foreach (PlayerAccelerator accelerator in playerAccelerators) {
				if (accelerator.count == count) {
					value += accelerator.speedIncrease;
					break;
				}
			}
		}

		return value;
	}

	public bool levelAcceleratorSwitch;
	public LevelAccelerator[] levelAccelerators;
	
	public bool playerAcceleratorSwitch;
	public PlayerAccelerator[] playerAccelerators;

}
