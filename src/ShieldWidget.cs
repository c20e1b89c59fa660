/*
 * Modal shield that keeps itself in NGUIController.widgetList. Open adds it once, without
 * duplicates, and sets the last widget trigger. Close removes it from the list. While lockFlag is
 * set, both skip the list changes but still show or hide the widget.
 */
using UnityEngine;

public class ShieldWidget : NGUIWidget
{
    
    public static ShieldWidget instance;

    void Awake()
    {
        instance = this;
    }

    public override void Open()
    {
        if (!NGUIController.instance.lockFlag)
        {
            if (!NGUIController.instance.widgetList.Contains(this))
            {
                NGUIController.instance.widgetList.Add(this);
                // Open sets the trigger in both branches, so reopening an already listed shield
                // still sets it.
                NGUIController.instance.SetLastWidgetTrigger(true);
            }
            else
            {
                NGUIController.instance.SetLastWidgetTrigger(true);
            }
        }

        widget.SetActive(true);
    }

    public override void Close()
    {
        if (!NGUIController.instance.lockFlag)
        {
            UIWidget[] widgets =GetComponentsInChildren<UIWidget>(true);
            if (NGUIController.instance.widgetList.Contains(this))
            {
                NGUIController.instance.widgetList.Remove(this);
            }
        }

        widget.SetActive(false);
    }
}
