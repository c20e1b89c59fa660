using UnityEngine;

/// <summary>
/// Empty component; it has no behaviour yet.
/// </summary>
public class KPathTranslator : MonoBehaviour 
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
