/*
 * Places the goblin model at a random local offset on enable, then, once it is on camera, pulls it
 * back toward initP at a pace tied to player speed; the cloud hides when this object's KGoblin
 * dies.
 */
using UnityEngine;


public class FlyGoblinEffect : MonoBehaviour
{
	public GameObject goblinModel;
	public GameObject cloudModel;
	public Vector3 initP=Vector3.zero;
	public float moveSpeedFactor;
	public float XrandomRange;
	public float YrandomRange;
	public float ZrandomRange;

	bool inView = false;
	bool posFlag=false;
	
	/// <summary>
	/// GoblinDiedEvent is static, so every instance hears every death; the sender check limits the
	/// reaction to this goblin.
	/// </summary>
	void OnDied (KGoblin sender, int energy)
	{
		if (sender == gameObject.GetComponent<KGoblin>()) {
			cloudModel.SetActive(false);
		}
	}

	void OnEnable ()
	{
		cloudModel.SetActive(true);
		KGoblin.GoblinDiedEvent += OnDied;

		Vector3 ramPos=new Vector3();
		ramPos.x=Random.Range(-XrandomRange,XrandomRange);
		ramPos.y=Random.Range(0f,YrandomRange);
		ramPos.z=Random.Range(-ZrandomRange,ZrandomRange);

		goblinModel.transform.localPosition=ramPos;
		inView = false;
		posFlag = false;
	}

	void OnDisable ()
	{

		KGoblin.GoblinDiedEvent -= OnDied;
	}

	void FixedUpdate ()
	{
		if (!inView) {
			inView = KGameCamera.IsPointVisible (goblinModel.transform.position);
		}
		else {
			if(posFlag==false)
			{
				// MoveTowards takes a per-call step with no deltaTime, so this is units per fixed
				// step, e.g. speed 30 times factor 0.02 moves 0.6.
				float moveSpeed=0.5f;
				if(KPlayerMajor.Instance)
				{
					moveSpeed=KPlayerMajor.Instance.velocity.magnitude*moveSpeedFactor;
				}
				goblinModel.transform.localPosition=Vector3.MoveTowards(goblinModel.transform.localPosition,initP,moveSpeed);
				if(Vector3.Distance(goblinModel.transform.localPosition,initP)<1f)
				{
					posFlag=true;
				}
			}
		}
	}
}
