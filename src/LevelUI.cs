/*
 * Handles a tap on a map level entry. It finds the level named by the parent object and passes it
 * to MapUIController.UnlockJudge. If the level is endless and its required level is not yet
 * completed, it opens an announcement naming the stage to clear first, with a button that carries
 * the level's name.
 */
using UnityEngine;

public class LevelUI : MonoBehaviour
{
    public void OnClickT()
    {
		// Taps are ignored while the controller is locked or a particle effect is due to play. The
		// cast requires the current controller to be a MapUIController.
		if(!NGUIController.instance.lockFlag && !((MapUIController)NGUIController.instance).shouldPlayParticle)
		{
			KLevel level = KLevelManager.Instance.GetLevelByName(transform.parent.name);

	        if (level.gameMode.modeType == KGameMode.ModeType.EndLess && level.requiredLevel != null)
			{
                if(level.requiredLevel.completed)
                {
					((MapUIController)NGUIController.instance).UnlockJudge(level.levelName);
                }
                else
                {
                    string temp = string.Empty;
                    // A display name not listed here leaves the stage label in the message empty.
                    switch(level.displayName)
                    {
                        case "无尽模式灵水村":
                            temp = "第3关";
                            break;
                        case "无尽模式沙坡头":
                            temp = "第33关";
                            break;
                        case "无尽模式普者黑":
                            temp = "第63关";
                            break;
                        case "无尽模式鸡鸣岛":
                            temp = "第93关";
                            break;
                        case "无尽模式白寺村":
                            temp = "第128关";
                            break;
                        case "无尽模式雪乡":
                            temp = "第153关";
                            break;
                    }
                    AnnouncementWidget.instance.OpenEndlessNeedLevelCompleted("需要通关" + temp + "才能进入本关卡哦!", "前往", level.levelName);
                }
			}
			else
			{
				((MapUIController)NGUIController.instance).UnlockJudge(level.levelName);
			}		
		}
    }
}
