using UnityEngine;

/// <summary>
/// The form a major player takes when a hard landing drives it into the ground. It lies in its
/// hard-landing pose for piledriveDuration seconds, then the normal form gets up where it lies.
/// </summary>
public class KPlayerPiledrive : KPlayerMajor
{
	public float piledriveDuration = 1.0f;

	private float _timer;

	public override Category category
	{
		get { return Category.PlayerPiledrive; }
	}

	/// <summary>
	/// A body already down is not knocked down again (the base would swap this form for itself);
	/// once its invulnerability has run out a hit only costs speed.
	/// </summary>
	public override void TakeDamage(float speedImpact, DamageFlags damageFlags)
	{
		if (active)
		{
			RaisePreTakeDamageEvent();
			if (!invulnerability)
			{
				OnTakeDamage(speedImpact);
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (active)
		{
			_timer = piledriveDuration;
		}
	}

	/// <summary>
	/// Keeps the pose over the base's walk or glide. The time down runs only while the body moves:
	/// a stopped game halts it.
	/// </summary>
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (active && playerController.active)
		{
			land = (int)SubState.HardLanding;
			if ((_timer -= Time.deltaTime) <= 0.0f)
			{
				GetUp();
			}
		}
	}
}
