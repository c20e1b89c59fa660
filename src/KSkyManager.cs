using UnityEngine;

/// <summary>
/// The sky behind the run (a child of the camera). It drifts left at scrollSpeed times the
/// runner's share of its top speed, wrapping every tileWidth, where the sky art repeats. While
/// manualSpeed is set (the opening, before there is a runner) speedRatio is set from outside.
/// </summary>
public class KSkyManager : MonoBehaviour
{
	public static KSkyManager Instance;

	public float scrollSpeed = 1.0f;

	public float tileWidth = 100.0f;

	[HideInInspector]
	public bool manualSpeed;

	[HideInInspector]
	public float speedRatio;

	private float _offset;

	private void Awake()
	{
		Instance = this;
	}

	private void Update()
	{
		KPlayerMajor player = KPlayerMajor.Instance;
		if (!manualSpeed)
		{
			speedRatio = player ? player.speed / player.speedMax : 0.0f;
		}
		_offset = Mathf.Repeat(_offset + scrollSpeed * speedRatio * Time.deltaTime, tileWidth);
		Vector3 position = transform.localPosition;
		position.x = -_offset;
		transform.localPosition = position;
	}
}
