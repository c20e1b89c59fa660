/*
 * Base debug overlay whose OnGUI calls the overridable Draw on every GUI pass. Its category is the
 * object's name.
 */
using UnityEngine;

public class KDebug : MonoBehaviour {
	
	public static Color debugColor = new Color (0.77254903f, 0.12156863f, 0.12156863f);

	public bool active {get;set;}

	public string category { get { return name;} }
	
	public virtual void Draw () {}
	void OnGUI () { Draw();}
}
