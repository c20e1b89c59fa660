using UnityEngine;

public class BossWarning : MonoBehaviour 
{
	public GameObject widget;
	public GameObject bossLogo;
	public GameObject playerLogo;
	public GameObject distance;
	public GameObject bossAppear;
	
	public float 	ActiveDistance;

	public float 	fadeTime;
	
	float objX;
	
	private bool	activeFlag;
	private float	originX;	//the original position
	private Vector3 	bossP;
	private float distanceToBoss;			//distance between player and boss
	private float factor;
			
	// Use this for initialization
	void Start () 
	{
		originX = bossLogo.transform.localPosition.x;
		bossP = bossLogo.transform.localPosition;
		objX = playerLogo.transform.localPosition.x;
		
		// Maps the world gap to a UI offset: a logo 200 from the player icon with ActiveDistance
		// 100 gives factor 2. ActiveDistance must be nonzero.
		factor = (originX - objX)/ActiveDistance;	//the factor of player position and boss position
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(KPlayerMajor.Instance && Boss.Instance)
		{
			distanceToBoss = KPlayerMajor.Instance.transform.position.x - Boss.Instance.transform.position.x;
			if(distanceToBoss <= ActiveDistance)
			{
				// activeFlag makes each fade start once per crossing rather than every frame.
				if(!activeFlag)		//fade in
				{
					TweenAlpha.Begin(bossLogo, fadeTime, 1);
					TweenAlpha.Begin(playerLogo, fadeTime, 1);
					TweenAlpha.Begin(distance, fadeTime, 1);
					TweenAlpha.Begin(bossAppear, fadeTime, 1);
					activeFlag = true;
				}
				// A gap of ActiveDistance puts the boss logo at its start x, and a gap of zero
				// puts it on the player icon.
				bossP.x = distanceToBoss * factor + objX;
				bossLogo.transform.localPosition = bossP;
			}
			else
			{
				if(activeFlag)	//fade out
				{
					TweenAlpha.Begin(bossLogo, fadeTime, 0);
					TweenAlpha.Begin(playerLogo, fadeTime, 0);
					TweenAlpha.Begin(distance, fadeTime, 0);
					TweenAlpha.Begin(bossAppear, fadeTime, 0);
					activeFlag = false;
				}
			}
		}
	}
}
