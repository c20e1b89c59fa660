/*
 * Each physics step, spawns one Fx copy at this object's pose when the major player is closer than
 * faceShowDistance; re-enabling rearms it.
 */
using UnityEngine;

public class kFaceShow : MonoBehaviour
{
	public float faceShowDistance;

	public GameObject Fx;

	private bool isPlay = false;

	void FixedUpdate ()
	{
		if (KPlayerMajor.Instance)
		{
			Vector3 v3 = KPlayerMajor.Instance.position - this.transform.position;
			float fDis = v3.magnitude;

			if (fDis < faceShowDistance)
			{
				if (!isPlay)
				{
					GameObject.Instantiate(Fx, this.transform.position, this.transform.rotation);
					isPlay = true;
				}
			}
		}

	}

	/// <summary>
	/// Clearing the flag here lets Fx spawn again after the component is disabled and re-enabled.
	/// </summary>
	void OnEnable()
	{
		isPlay = false;
	}
}
