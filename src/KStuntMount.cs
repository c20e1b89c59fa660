/*
 * A stunt that listens to KPlayerMajor's mount event while enabled and scores the first descriptor
 * whose category equals the mounted player's name; a player that no descriptor names scores
 * nothing.
 */
using UnityEngine;

public class KStuntMount : KStunt
{
	public Descriptor[] mountDescriptors;

	protected void OnMount( KPlayerMajor sender, PlayerEventArgs args )
	{
		KPlayer player = args.data as KPlayer;

		foreach( Descriptor desc in mountDescriptors )
		{
			if( desc.category == player.playerName )
			{
				AddScore( desc.score, desc.description );
                return;
			}
		}
	}

	protected override void OnEnable()
	{
		KPlayerMajor.PlayerMountEvent += OnMount;
	}
	
	protected override void OnDisable()
	{
		KPlayerMajor.PlayerMountEvent -= OnMount;
	}

	[System.Serializable]
	public class Descriptor
	{
		public string	category;
		public string	description;
		public float	score		 = 100.0f;
	}
}
