using UnityEngine;

/// <summary>
/// debug Manager
/// </summary>
public class KDebugManager : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
}
