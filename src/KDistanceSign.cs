/*
 * Sets a distance label on enable, either showing the stored best distance rounded up or snapping
 * its own x position down to a multiple of step.
 */
using UnityEngine;

public class KDistanceSign : MonoBehaviour 
{
	public TextMesh 	textMesh;
	public bool			best;
	public int			step = 500;

	public KDistanceSign ()
	{
	}
	
	public void SetDistance (int distance)
	{
		textMesh.text = string.Format ("{0}m", distance);
	}
	
	void OnEnable ()
	{
		if(best)
		{
			float dis = KGameState.GetFloat("best_distance");
			SetDistance(Mathf.CeilToInt(dis));
		}
		else
		{
			float xPos = transform.position.x;
			// With step 500 and x 1234.5, FloorToInt(2.469) is 2, so the sign shows 1000m.
			int value = Mathf.FloorToInt(xPos / step) * step;
			SetDistance(value);
		}
	}
}
