/*
 * Instantiates every resource under "Level/" plus the selected level's name when awakened.
 */
using UnityEngine;

public class KLoadLevel : MonoBehaviour
{
	void Awake()
	{
		string path = "Level/" + KLevelManager.Instance.loadLevelName;

		Object[] objs = Resources.LoadAll(path);

		foreach (Object obj in objs)
		{
		    Instantiate(obj);
		}
	}
}
