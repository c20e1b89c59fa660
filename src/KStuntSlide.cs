/*
 * Scores a slide stunt for the major player. Contact events record an upward-facing surface, and
 * the slide is scored when contact moves off it or the player lifts off. Scoring takes the first
 * descriptor for that surface type whose minSpeed is exceeded, then a per-player entry matched by
 * name or the default, adds its score and raises OnSurfaceSlide. Event subscriptions last only
 * while the component is enabled.
 */
using UnityEngine;

public class KStuntSlide : KStunt
{
	public static System.Action<KPlayerMajor, KSurface> OnSurfaceSlide;
	public static System.Action<KPlayerMajor, KSurface> OnContactSurface;

	public SurfaceDescriptor[] surfaceDescriptors;

	private KSurface	_lastSurfaceObj	= null;

	private SurfaceDescriptor FindLineDescriptor( KPlayerMajor player )
	{
		float speed = player.speed;

		foreach( SurfaceDescriptor desc in surfaceDescriptors )
		{
			// Array order decides among matches; the comparison is strict, so speed 20 with
			// minSpeed 20 gives no match.
			if( _lastSurfaceObj && _lastSurfaceObj.surfaceType == desc.surfaceType && desc.minSpeed < speed )
				return desc;
		}

		return null;
	}

	private void ContactSurface( KPlayerMajor player )
	{
		if( OnContactSurface != null )
		{
			OnContactSurface( player, _lastSurfaceObj );
		}
	}

	private void LeaveSurface( KPlayerMajor player, bool liftOff )
	{
        SurfaceDescriptor desc = FindLineDescriptor(player);
        if (desc != null)
        {
            // A lift-off scores only when the descriptor allows it; leaving by contact scores
            // whenever a descriptor matched.
            if (!liftOff || desc.allowLiftOff)
            {
                PlayerDescriptor pDesc = desc.defaultDescriptor;

                foreach (PlayerDescriptor pd in desc.playerDescriptors)
                {
                    if (player.playerName == pd.playerName)
                    {
                        pDesc = pd;
                        break;
                    }
                }

                AddScore(pDesc.score, pDesc.description);

                if (OnSurfaceSlide != null)
                {	
                    OnSurfaceSlide(player, _lastSurfaceObj);
                }
            }
        }

        // Cleared whether or not it scored, so one stretch of surface is never scored twice.
        _lastSurfaceObj = null;
	}

	private void OnContact( KPlayerMajor player, PlayerEventArgs args )
	{
		KCollision collision = KCollision.defaultCollision;
		if ( collision.surfaceInfo &&
            collision.surfaceInfo.surfaceObj && player.category == KPlayer.Category.PlayerMajor && Vector3.Dot(collision.normal, Vector3.up) > 0.0f)
		{
			// A new upward surface replaces the stored one without scoring it, and
			// OnContactSurface fires on every such contact.
			_lastSurfaceObj = collision.surfaceInfo.surfaceObj;
			ContactSurface( player );
		}
		else if( _lastSurfaceObj )
		{
			// Contact with no surface or a different one ends the slide, without the lift-off
			// rule.
			if( !collision.surfaceInfo || collision.surfaceInfo.surfaceObj != _lastSurfaceObj )
			{
				LeaveSurface( player, false );
			}
		}
	}

	private void OnLiftOff( KPlayerMajor player, PlayerEventArgs args )
	{
		if( _lastSurfaceObj )
		{
			LeaveSurface( player, true );
		}
	}

	protected override void OnEnable()
	{
		KPlayerMajor.PlayerContactEvent += OnContact;
		KPlayerMajor.PlayerLiftOffEvent += OnLiftOff;
	}

	protected override void OnDisable()
	{
		KPlayerMajor.PlayerContactEvent -= OnContact;
		KPlayerMajor.PlayerLiftOffEvent -= OnLiftOff;
	}

	[System.Serializable]
	public class PlayerDescriptor
	{
		public string	playerName;
		public string	description = "Slide!";
		/// <summary>
		/// Defaults used when a descriptor is created in the inspector.
		/// </summary>
		public float	score		 = 150.0f;
	}

	[System.Serializable]
	public class SurfaceDescriptor
	{
		public KSurfaceType					surfaceType;
		public PlayerDescriptor				defaultDescriptor;
		public PlayerDescriptor[]			playerDescriptors;
		public bool							allowLiftOff		= true;
		public float						minSpeed			= 20.0f;
	}
}
