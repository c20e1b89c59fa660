/*
 * Slides a prompt widget to objY with the given text, holds it there for stayTime real seconds,
 * then slides it back to its starting height. Show and the timer in Update only pick the target
 * height, and Update moves the widget toward it every frame.
 */
using UnityEngine;

public class AchievementPrompt : MonoBehaviour 
{	
	public static AchievementPrompt instance;
	public GameObject widget;

	public float objY;			
	public float moveSpeed;

    public UILabel condition;
		
	public float stayTime;		//time to stay
	
	private float initY;	 	
	private float stayTS;	
	
	private bool downFlag;		//move down flag
	
	private Vector3 widgetPos;
	
	public void Show (string str)
	{
		// Uses real time rather than scaled time, so the hold still runs when Time.timeScale is
		// zero.
		stayTS = Time.realtimeSinceStartup;
		condition.text = str;
		Up();
	}
		
	private void Up ()
	{
		widgetPos.y = objY;		
		downFlag = false;
	}
		
	private void Down () //move down
	{
		widgetPos.y = initY;
		downFlag = true;
	}
	
	private void Awake ()
	{
		instance = this;
	}
	// Use this for initialization
	void Start () 
	{
		widgetPos = widget.transform.localPosition;

		initY = widget.transform.localPosition.y;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!downFlag)
		{
			if(Time.realtimeSinceStartup - stayTS > stayTime)
				Down();
		}
		// Lerp with moveSpeed as a fraction closes that share of the remaining gap each frame; for
		// example, 0.2 moves it 20% closer per frame.
		if(Mathf.Abs(widget.transform.position.y - widgetPos.y) > 0.1f)
			widget.transform.localPosition  = Vector3.Lerp(widget.transform.localPosition,
		                                                 widgetPos, moveSpeed);
	}
}
