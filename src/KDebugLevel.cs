/// <summary>
/// Draws a debug panel with Unity IMGUI: a level-number field plus buttons that complete levels or
/// grant coins, stones and lives. The field's text persists between GUI passes in levelName.
/// </summary>
public class KDebugLevel : KDebug
{
	public string levelName = "0";

	public override void Draw()
	{
		// The field accepts at most 3 characters, so the largest number typed is 999.
		levelName = UnityEngine.GUI.TextField(new UnityEngine.Rect(20f, 80f, 50f, 25f), levelName, 3);
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(80f, 80f, 100f, 25f), "UnLockToLevels"))
		{
			int num = 0;
			try
			{
				// If parsing throws, num stays 0.
				num = KConfig.MyParse(levelName);
			}catch(System.Exception)
			{
				UnityEngine.MonoBehaviour.print("levelName error!");
			}
			foreach (KLevel klevel in KLevelManager.Instance.levels)
			{
				// Entering 5 completes every level whose levelNumber is below 5.
				if (klevel.levelNumber < num)
				{
					klevel.Complete(1, 1);
				}
			}
		}
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(20f, 110f, 100f, 25f), "UnLock Level"))
		{
			KLevel nextLevel = KLevelManager.Instance.nextLevel;
			nextLevel.Complete(1, 1);
		}
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(20f, 140f, 100f, 25f), "UnLock Levels"))
		{
			foreach (KLevel klevel2 in KLevelManager.Instance.levels)
			{
				klevel2.Complete(1, 1);
			}
		}
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(20f, 170f, 100f, 25f), "Add Coin"))
		{
			KGameState.Coin += 1000000;
			KGameState.Stone += 10000;
		}
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(20f, 200f, 100f, 25f), "Add Life"))
		{
			// This sets lives to 1000 rather than adding to them.
			KLife.Life = 1000;
		}
	}
}
