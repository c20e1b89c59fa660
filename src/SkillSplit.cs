/*
 * Shows a mask that follows the player, launches createNum pooled splits from it one per
 * createInverval, and removes each split after liveDuration or when it touches a monster or
 * hazard. EnableSkill sets up the arrays and mask once per activation. Update drives launching,
 * lifetimes and collisions, and DisableSkill despawns the mask and any remaining splits. The last
 * launch despawns the mask, and the skill ends itself once every split is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillSplit : Skill {
	public GameObject maskPrefab;
	public Vector3 maskOffset = Vector3.zero;
	public Vector3 launchOffset; // split flies off from this position
	public ParticleSystem appearAndDisappearEffect;
	
	private ParticleSystem skillSFXEffect;
	private ParticleSystem effect;
	
	public float speedScaleLow;
	public float speedScaleHigh;
	public float speedHigh;
		
	public float angelLow;
	public float angelHigh;
		
	public int createNum;	
	public float createInverval;
	public float liveDuration;
	public GameObject prefab;
	
	private bool createFlag = false;
	private float createTS;
	
	private int createIndex;
	
	private bool flag = false;
	
	private GameObject currMask = null;
	
	private GameObject[] prefabArray;
	
	private float[] liveTSArray;
	
	public override void EnableSkill()
	{
		base.EnableSkill();
		if (!flag)
		{
			flag = true;
			prefabArray = new GameObject[createNum];
			liveTSArray = new float[createNum];
			// Backdating createTS by one interval lets the first split launch on the next Update.
			createTS = Time.time - createInverval;
			createIndex = 0;
			// With createNum zero nothing launches, and Update's empty-array branch ends the skill
			// at once.
			createFlag = createNum > 0;
			currMask = KSpawnPool.Spawn(maskPrefab, KPlayerMajor.Instance.position + maskOffset, Quaternion.identity);
			// The mask prefab needs children named SFX and effect, or these lookups throw.
			GameObject sfx = currMask.transform.Find("SFX").gameObject;
			GameObject ef = currMask.transform.Find("effect").gameObject;
			skillSFXEffect = sfx.GetComponent<ParticleSystem>();
			effect = ef.GetComponent<ParticleSystem>();
			skillSFXEffect.Play();
			effect.Play();
			KSpawnPool.Spawn<ParticleSystem>(appearAndDisappearEffect, currMask.transform.position, Quaternion.identity);
			if(KGameCamera.Instance)
			{
				KGameCamera.Instance.PlayCameraFx("skillFont01");
			}
		}
	}
	
	public override void DisableSkill()
	{
		base.DisableSkill();
		if (currMask)
		{
			KSpawnPool.Despawn(currMask);
			currMask = null;
		}
		if (prefabArray.Length > 0)
		{
			for (int i=0; i<prefabArray.Length; i++)
			{
				DisablePrefab(i);
			}
		}
		// Cleared only after the loop, since DisablePrefab despawns nothing once flag is false.
		flag = false;
	}
	
	private void DisablePrefab(int index)
	{
		// A slot not launched yet, or already gone, holds nothing to despawn.
		if (flag && prefabArray[index]) {
			KSpawnPool.Despawn(prefabArray[index]);
			prefabArray[index] = null;
		}
	}
	
	private void CreateSplit()
	{
		Vector3 launchPosition = currMask.transform.position + launchOffset;
		prefabArray[createIndex] = KSpawnPool.Spawn(prefab, launchPosition, Quaternion.identity);
		// The angle is in degrees and sets a direction in the XY plane.
		float angel = Random.Range(angelLow, angelHigh) * Mathf.Deg2Rad;
		Vector3 dir = new Vector3(Mathf.Cos(angel), Mathf.Sin(angel), 0);
		float playerSpeed = KPlayerMajor.Instance.velocity.magnitude;
		// Each end of the speed range is player speed times its scale, capped at speedHigh; speed
		// 10, scales 0.5 and 2 and speedHigh 15 give 5 to 15.
		float tempLow = playerSpeed * speedScaleLow < speedHigh ? playerSpeed * speedScaleLow : speedHigh;
		float tempHigh = playerSpeed * speedScaleHigh < speedHigh ? playerSpeed * speedScaleHigh : speedHigh;
		prefabArray[createIndex].GetComponent<KPlayerControllerRunner>().velocity = dir * Random.Range(tempLow, tempHigh);	
		
		liveTSArray[createIndex] = Time.time;
		createTS = Time.time;
		createIndex++;
		// After the final launch, the mask vanishes with the effect and launching stops.
		if (createIndex == createNum)
		{
			KSpawnPool.Spawn<ParticleSystem>(appearAndDisappearEffect, currMask.transform.position, Quaternion.identity);
			KSpawnPool.Despawn(currMask);
			currMask = null;
			createFlag = false;
		}
	}
	
	private void Update()
	{
		if (flag)
		{
			if (createFlag && Time.time - createTS >= createInverval)
			{
				CreateSplit();
			}
			if (currMask)
			{
				currMask.transform.position = KPlayerMajor.Instance.position + maskOffset;
			}
			if (prefabArray.Length > 0)
			{
				for (int i=0; i<prefabArray.Length; i++)
				{
					if (prefabArray[i] != null)
					{
						// The break leaves the loop, so at most one expired split is removed per
						// frame.
						if (Time.time - liveTSArray[i] >= liveDuration)
						{
							DisablePrefab(i);
							break;
						}
						else
						{
							// Iterating a copy keeps the loop valid if the static list changes
							// during it.
							List<KGoblin> tempMonsters = new List<KGoblin>(KGoblin.allMonsters);
							foreach (KGoblin monster in tempMonsters)
							{
								if (monster.ContainPoint(prefabArray[i].transform.position,
									prefabArray[i].GetComponent<KPlayerControllerRunner>().radius))
								{
									monster.died = true;
									DisablePrefab(i);
									break;
								}
							}
							List<KHazard> tempHazards = new List<KHazard>(KHazard.allHazards);
							foreach (KHazard hazard in tempHazards)
							{
								// A monster hit above may already have removed this split, so it
								// is checked again.
								if (hazard && prefabArray[i] && hazard.ContainPoint(prefabArray[i].transform.position,
									prefabArray[i].GetComponent<KPlayerControllerRunner>().radius))
								{
									hazard.Despawn();
									DisablePrefab(i);
									break;
								}
							}
						}
					}
				}
				// Once every split is launched and gone, the skill ends, so collecting it again
				// starts it anew.
				if (!createFlag && System.Array.TrueForAll(prefabArray, p => !p))
				{
					DisableSkill();
				}
			}
			else
			{
				DisableSkill();
			}
		}
	}
}
