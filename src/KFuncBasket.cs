/*
 * Reacts to the local major player tumbling. Remaining avoid charges are used up first, and each
 * use announces the new count. After that, a random roll against a skill probability shows a skill
 * icon; otherwise a random number of extra items is removed and a loss effect spawns at the
 * player.
 */
using UnityEngine;
using System;

public class KFuncBasket : KFunction {
	
	private void OnPlayerTumble(KPlayerMajor player, PlayerEventArgs args) {
		if (player != KPlayerMajor.Instance) {
			return;
		}

		if (_avoidCount > 0) {

			_avoidCount--;

			if(AvoidEvent != null) {
				AvoidEvent(_avoidCount);
			}
		} else {
			// Turns a 0–1 probability into a percentage: 0.25 becomes 25, and a roll of 0 to 99
			// below 25 succeeds 25% of the time.
			_probabilityWangYueLun = (int)(KFuncCharacterSkill.Instance.probabilityWangYueLun * 100);
			_randomNumWangYueLun = UnityEngine.Random.Range(0, 100);

			if (_randomNumWangYueLun < _probabilityWangYueLun){
				//icon音效特效
				skillIconList.Instance.skillsIconBoom("wangyuelun");
			} else {
				// The integer Random.Range excludes maxLoseCount, so the loss runs from
				// minLoseCount to maxLoseCount − 1.
				KGameMode.Instance.AddExtraItem(-UnityEngine.Random.Range(minLoseCount, maxLoseCount));
				KSpawnPool.Spawn(loseFxPrefab, KPlayerMajor.Instance.position, Quaternion.identity);
			}
		}
	}
	
	private int _avoidCount;
	public static event Action<int> AvoidEvent;

	public int minLoseCount;
	public int maxLoseCount;
	public GameObject loseFxPrefab;

	private int _probabilityWangYueLun;
	private int _randomNumWangYueLun;
	void Start () {
		// Takes the starting avoid count from the basket item when one exists, and announces it.
		if(KItemBasket.Instance) {
			_avoidCount = KItemBasket.Instance.avoidCount;
			if(AvoidEvent != null) {
				AvoidEvent(_avoidCount);
			}
		}
	}
	
	void OnEnable () {
		KPlayerMajor.PlayerTumbleEvent += OnPlayerTumble;
	}
	
	void OnDisable() {
		KPlayerMajor.PlayerTumbleEvent -= OnPlayerTumble;
	}
}
