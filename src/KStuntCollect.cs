/*
 * Scores collection events. A single pickup adds its descriptor's score plus the skill's general
 * bonus. A completed group can add score, extra time and a player ignite, each with its own camera
 * effect. Descriptors are matched by category, the first match is used, and unmatched categories
 * do nothing.
 */
using UnityEngine;
using System;

public class KStuntCollect : KStunt
{
	[Serializable]
	public class Descriptor
	{
		public string category;
		public string description;
		public float score = 100.0f;
		public float timeUp;
		public KFlamePowerUp.Level ignitLevel;
	}
	
	public Descriptor[] groupDescriptors;
	public Descriptor[] singleDescriptors;
	
	private void OnCollected(string category, int count, int collcetCount)
	{
		// Only the category picks the descriptor.
		var descriptor = Array.Find(singleDescriptors,t => t.category == category);
		
		if (descriptor != null)
			AddScore(descriptor.score+KFuncCharacterSkill.Instance.generalAddScore, descriptor.description);
	}
	
	private void OnGroupCompleted(string category, int count)
	{

        var descriptor = Array.Find(groupDescriptors, t => t.category == category);
		
		if (descriptor != null)
		{
			// Each effect below is checked separately, so one descriptor can trigger several.
			if (descriptor.score > 0.0f)
			{
				AddScore(descriptor.score, descriptor.description);
				
				if (KGameCamera.Instance)
					KGameCamera.Instance.PlayCameraFx("perfectCollectFx");
			}
			
			if (descriptor.timeUp > 0.0f)
			{
				if (KGameMode.Instance)
                {
                    // For example, timeUp 5 with a skill timeUp of 2 adds 7 seconds.
                    KGameMode.Instance.AddExtraTime(descriptor.timeUp+ KFuncCharacterSkill.Instance.timeUp);//技能加成
                    if (KFuncCharacterSkill.Instance.timeUp > 0)
                    {
                        skillIconList.Instance.skillsIconBoom("kimi");
                        if (TimeWidget.instance)
                        {
                            // Shows the skill's share of the time plus 0.5.
                            TimeWidget.instance.showExtraTime(KFuncCharacterSkill.Instance.timeUp + 0.5f);
                        }
                    }
                    if (TimeWidget.instance != null) {
                        TimeWidget.instance.Flash();
                    }
                }

				if (KGameCamera.Instance)
					KGameCamera.Instance.PlayCameraFx("perfectCollectTimeUpFx");
			}
			
			// The descriptor sets only the level; the ignite duration comes from the skill's
			// flameDuration.
			if (descriptor.ignitLevel > 0)
			{
				if (KPlayerMajor.Instance)
                {
                    KPlayerMajor.Instance.Ignite(KFuncCharacterSkill.Instance.flameDuration, descriptor.ignitLevel);//技能加成
                    if (KFuncCharacterSkill.Instance.flameDuration > 0) {//显示技能图标
                        skillIconList.Instance.skillsIconBoom("cindy");
                    }
                }

				if (KGameCamera.Instance)
					KGameCamera.Instance.PlayCameraFx("perfectCollectSpeedUpFx");
			}
		}
	}
	
	/// <summary>
	/// Both handlers subscribe to static events, so OnDisable must remove them.
	/// </summary>
	protected override void OnEnable()
	{
		KCollection.CollectedEvent += OnCollected;
		KGroupSpawner.CompletedEvent += OnGroupCompleted;
	}
	
	protected override void OnDisable()
	{
		KCollection.CollectedEvent -= OnCollected;
		KGroupSpawner.CompletedEvent -= OnGroupCompleted;
	}
}
