/*
 * Character selection screen. One model is spawned at each site on a rotating circle, and
 * horizontal finger drags turn the circle in 36-degree steps. Each frame, Update eases the circle
 * toward its target rotation and enlarges the site whose world z is below -0.95, taking that
 * site's name and nickname as the current choice. It also turns every site toward the camera and
 * replays random animations when each one ends. Play stores the chosen name as the major player
 * key and loads the first level map.
 */
using UnityEngine;

public class CharacterUIController : NGUIController {
	public Camera mainCamera;
	public UILabel nameLabel;
	public Transform circle;
	public Transform[] siteArr;
	
	public Vector3 playerInitScale;
	public Vector3 selectedScale;
	public float speedFactor;
	public float lerpFactor;
	
	private float beginX;
	private float XIndex;
	private int playerIndex;
	
	private Animator[] playerAnimatorArr = new Animator[10];
	private float[] animIntervalArr = new float[10];
	private float[] animTSArr = new float[10];

	private int dragFingerIndex = -1;
	
	private Vector3 r;
	
	public AudioClip music;

    public override void Awake()
    {
        base.Awake();
		NGUIController.instance = this;
		// The animator and timer arrays hold ten slots, and the loops below index 0 to 9, so
		// siteArr needs ten entries; ten steps of 36 degrees cover the full circle.
		for(int i=0;i<siteArr.Length;i++){
            Transform p = ((GameObject)GameObject.Instantiate(KPlayerManager.Instance.GetPlayerModel(siteArr[i].name))).transform;
			p.parent = siteArr[i];
			p.transform.localPosition = Vector3.zero;
			playerAnimatorArr[i] = p.GetComponentInChildren<Animator>();
		}
		foreach(Animator ani in playerAnimatorArr){
			ani.SetInteger(KPlayer.majorStateHash,(int)KPlayer.PlayerState.Idle);
		}
		for(int i=0;i<10;i++){
			PlayAnim(i);
			// Starts the circle on the previously chosen character: i = 3 gives a target of 108
			// degrees and XIndex = -108/speedFactor, which FingerDragMove maps back to step 3.
			if(KPlayerManager.Instance.majorPlayerKey!=string.Empty&&playerAnimatorArr[i].name.Contains(KPlayerManager.Instance.majorPlayerKey))
			{
				r = new Vector3 (0, i * 36, 0);
				XIndex = -36*i/speedFactor;
			}
		}
        KSoundManager.PlayMusic(music, false);
	}
	
	void OnEnable(){
		FingerGestures.OnFingerDragBegin +=FingerDragBegin;
		FingerGestures.OnFingerDragMove +=FingerDragMove;
		FingerGestures.OnFingerDragEnd +=FingerDragEnd;
	}
	
	void FingerDragBegin(int fingerIndex,Vector2 fingerP,Vector2 startP){
		dragFingerIndex = fingerIndex;	
		// Storing the finger x minus the current offset makes a new drag continue from the current
		// rotation instead of jumping.
		beginX = fingerP.x - XIndex;
	}
	
	void FingerDragMove(int fingerIndex,Vector2 fingerP,Vector2 delta){
		if(fingerIndex == dragFingerIndex){
			XIndex = fingerP.x - beginX;
			// The offset is truncated toward zero into whole 36-degree steps; with speedFactor 1
			// and XIndex -80, n is 2, giving a 72-degree target.
			int n = (int)(-XIndex*speedFactor/36);
			r = new Vector3 (0, n * 36, 0);
		}
		
	}
	
	void FingerDragEnd(int fingerIndex,Vector2 fingerP){
		if(fingerIndex == dragFingerIndex){
			dragFingerIndex = -1;
		}
	}
	
	void Update () {
        
        // Lerping by a fixed lerpFactor every frame gives exponential easing whose speed depends
        // on the frame rate.
        circle.localRotation = Quaternion.Lerp(circle.localRotation, Quaternion.Euler(r), lerpFactor);
        foreach (Transform t in siteArr)
        {
            if (t.position.z < -0.95f)
            {
                // Assigns the name field declared below, which Play later stores as the player
                // key.
                name = t.name;
                nameLabel.text = KNickName.GetNickName(name);
                t.gameObject.transform.localScale = selectedScale;
            }
            else
            {
                t.gameObject.transform.localScale = playerInitScale;
            }
        }
		DirectionReset();
		for(int i=0;i<10;i++){
			if(Time.time-animTSArr[i]>animIntervalArr[i]){
				PlayAnim(i);
			}
		}
	}
	
	void DirectionReset(){
		foreach(Transform t in siteArr){
			t.LookAt(mainCamera.transform.position);
			// Zeroing the x angle keeps each site upright while it faces the camera.
			Vector3 r = t.localRotation.eulerAngles;
			r.x = 0;
			t.localRotation = Quaternion.Euler(r);
		}
	}
	
	/// <summary>
	/// The default choice until some site passes the z check in Update.
	/// </summary>
	private string name = "cindy";
	
	void PlayAnim(int i){
		// Random.Range with int bounds excludes the upper bound, so m runs from 0 to 10 and sets
		// the sub-state float parameter.
		int m = Random.Range(0,11);
		animTSArr[i] = Time.time;
		playerAnimatorArr[i].SetFloat(KPlayer.subStateHash,m);
		// The length of the state playing on layer 0 at this moment decides when Update calls
		// PlayAnim for this slot again.
		animIntervalArr[i] = playerAnimatorArr[i].GetCurrentAnimatorStateInfo(0).length;
	}

    public void Play()
    {
		if(KPlayerManager.Instance){
       		KPlayerManager.Instance.majorPlayerKey = name;	
		}
		KLaunch.LoadLevel("levelMap 1");
    }
	
	public void OnDisable(){
		FingerGestures.OnFingerDragBegin -=FingerDragBegin;
		FingerGestures.OnFingerDragMove -=FingerDragMove;
		FingerGestures.OnFingerDragEnd -=FingerDragEnd;

	}
}
