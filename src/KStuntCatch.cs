/*
 * Adds catchDescriptor's score and plays a camera effect when the player attach or follow events
 * fire. OnEnable subscribes to both events and OnDisable unsubscribes.
 */
using UnityEngine;
using System;

public class KStuntCatch : KStunt
{
	[Serializable]
	public class Descriptor
	{
		public string category;
		public string description;
		public float score = 100.0f;
	}
	
	public Descriptor catchDescriptor;
	public Descriptor[] catchDescriptors;
	
	/// <summary>
	/// Both events share this handler, so each one scores the same.
	/// </summary>
	protected void OnCatch(KPlayerMajor sender, PlayerEventArgs args)
	{
		AddScore(catchDescriptor.score, catchDescriptor.description);

		if (KGameCamera.Instance)
			KGameCamera.Instance.PlayCameraFx("catchPlayerFx");
	}

	protected override void OnEnable()
	{
		KPlayerMajor.PlayerAttachEvent += OnCatch;
		KPlayerMajor.PlayerFollowEvent += OnCatch;
	}
	
	protected override void OnDisable()
	{
		KPlayerMajor.PlayerAttachEvent -= OnCatch;
		KPlayerMajor.PlayerFollowEvent -= OnCatch;
	}
}
