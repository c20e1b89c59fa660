using UnityEngine;

/// <summary>
/// The form a major player takes when a hazard knocks it over. It tumbles on with the kick it was
/// given for tumbleDuration seconds, then the normal form gets up where it lies.
/// </summary>
public class KPlayerTumble : KPlayerMajor
{
	public float tumbleDuration = 1.0f;

	private float _timer;

	public override Category category
	{
		get { return Category.PlayerTumble; }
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
			_timer = tumbleDuration;
			RaiseTumbleEvent();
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
			tumble = 0;
			if ((_timer -= Time.deltaTime) <= 0.0f)
			{
				GetUp();
			}
		}
	}
}
