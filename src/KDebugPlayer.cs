/*
 * Debug overlay that draws the main player's speed, horizontal velocity and distance as truncated
 * integers whenever a player exists.
 */
using UnityEngine;

/// <summary>
/// debug character
/// </summary>
public class KDebugPlayer : KDebug 
{
	public override void Draw()
	{
		if(KPlayerMajor.Instance)
		{
			GUI.color = KDebug.debugColor;
			
			float spd = KPlayerMajor.Instance.speed;
			GUI.Label(new Rect(30, 20, 60, 30), string.Format("Spd:{0}", (int)spd));
			
			float xSpd = KPlayerMajor.Instance.velocity.x;
			GUI.Label(new Rect(30, 45, 60, 30), string.Format("xSpd:{0}", (int)xSpd));
			
			// Distance is x minus 20; at x = 520 the label reads Dis:500.
			float dis = KPlayerMajor.Instance.position.x - 20;
			GUI.Label(new Rect(30, 70, 100, 30), string.Format("Dis:{0}", (int)dis));
		}
	}
}
