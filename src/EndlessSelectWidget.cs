/*
 * Lists the endless-mode levels as buttons and labels each with its level from the endlessLevel
 * item group. Clicks go either to the unlock flow or to a notice naming the stage to clear first.
 * Open loads the product array and wires the handlers; Close slides the panel 800 units down
 * before OnClose hides it and restores its position.
 */
using UnityEngine;

public class EndlessSelectWidget : NGUIWidget {
	
	public static EndlessSelectWidget instance;
	
	public GameObject[] endlessButtons;
    public UIGrid grid;

    KItem[] levelIArr;
    KItemProduct[] levelIPArr;
    KItemProduct levelPro;

    /// <summary>
    /// Local position recorded in Start; Close moves the panel away from it and OnClose puts the
    /// panel back, so each Open starts in place.
    /// </summary>
    Vector3 _originalPostion;

    void Start ()
    {
    	instance = this;
       _originalPostion = widget.transform.localPosition;

    }
	
	public override void Open()
	{
		base.Open();
		widget.SetActive(true);

        widget.transform.localScale = Vector3.one;
        grid.Reposition();

        levelIArr = KItemManager.Instance.GetItemGroup("endlessLevel").items;
        levelIPArr = new KItemProduct[levelIArr.Length];

        for (int j = 0; j < levelIArr.Length; j++)
        {
            levelIPArr[j] = levelIArr[j] as KItemProduct;
        }

        for (int i=0; i<endlessButtons.Length; i++)
        {
            // Removing the handler before adding it keeps exactly one handler per button across
            // repeated Opens.
            UIEventListener.Get(endlessButtons[i]).onClick -= this.ClickEndless;
            UIEventListener.Get(endlessButtons[i]).onClick += this.ClickEndless;
            // SetLv must run first because it sets levelPro, which the label reads; a
            // currentItemLevel of 0 shows as LV.1.
            SetLv(endlessButtons[i].name);
            // Each button needs a child named levelLv that carries a UILabel.
            UILabel newName = endlessButtons[i].transform.Find("levelLv").GetComponent<UILabel>();
            newName.text = ("LV." + (levelPro.currentItemLevel + 1).ToString());
        }
	}

    void SetLv(string name)
    {
        string levelName;
        // Button names map to the item names of the level products; unlisted names map to an empty
        // string.
        switch (name)
        {
            case "level 2001":
                levelName = "lingshuicun";
                break;
            case "level 2002":
                levelName = "shapotou";
                break;
            case "level 2004":
                levelName = "puzhehei";
                break;
            case "level 2005":
                levelName = "jimingdao";
                break;
            case "level 2006":
                levelName = "baisicun";
                break;
            case "level 2007":
                levelName = "xuexiang";
                break;
            default:
                levelName = "";
                break;
        }

        // When several products share the name, the last match wins.
        for (int k = 0; k < levelIPArr.Length; k++)
        {
            if (levelIPArr[k].itemName == levelName)
            {
                levelPro = levelIPArr[k];
            }
        }

    }

    void ClickEndless(GameObject button)
    {
        KLevel thisLv = KLevelManager.Instance.GetLevelByName(button.name);
        
        // A level whose required level is complete closes this panel and hands its name to the map
        // controller's UnlockJudge.
        if (thisLv.requiredLevel.completed)
        {
            Close();
            (NGUIController.instance as MapUIController).UnlockJudge(thisLv.levelName);
        }
        else
        {
            string jump=string.Empty;

            // The display name picks the stage text for the notice; a name not listed leaves it
            // empty.
            switch (thisLv.displayName)
            {
                case "无尽模式灵水村":
                    jump = "第3关";
                    break;
                case "无尽模式沙坡头":
                    jump = "第33关";
                    break;
                case "无尽模式普者黑":
                    jump = "第63关";
                    break;
                case "无尽模式鸡鸣岛":
                    jump = "第93关";
                    break;
                case "无尽模式白寺村":
                    jump = "第128关";
                    break;
                case "无尽模式雪乡":
                    jump = "第153关";
                    break;

            }
            AnnouncementWidget.instance.OpenEndlessNeedLevelCompleted("需要通关" + jump + "才能进入本关卡哦!", "前往", thisLv.levelName);

            
        }
    }
	
	public override void Close()
	{
        // base.Close runs first and the slide-out follows; OnClose, called by name from the tween,
        // finishes hiding the panel.
        base.Close();
        widget.transform.localScale = Vector3.one;					
        iTween.MoveTo(widget,iTween.Hash("x",_originalPostion.x, "y", _originalPostion.y - 800f,"time",0.4f, "islocal", true, "easetype",iTween.EaseType.easeInBack,"oncomplete","OnClose", "oncompletetarget", gameObject));

	}
	
	public void OnClose()
	{
		widget.SetActive(false);
        widget.transform.localPosition = _originalPostion;
            
	}
	
}
