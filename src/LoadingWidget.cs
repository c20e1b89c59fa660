/*
 * Shows a wait label whose trailing dots cycle from one to three while the widget is open.
 */
using UnityEngine;

public class LoadingWidget: NGUIWidget
{
	public static LoadingWidget instance;
    //更新时间
    public int duration;
    public UILabel label;
    //标记显示什么
    //0为"请稍后."；1为"请稍后.."；2为"请稍后..."
    private int index;

    public override void Open()
    {
        base.Open();

        widget.SetActive(true);
        // Opening resets the cycle so it starts again at one dot.
        index = 0;
        label.text = "请稍后.";
    }

    public override void Close()
    {
        base.Close();
        widget.SetActive(false);
    }

    void Start()
    {
        // instance is assigned in Start, so it stays unset until this object's first frame.
        instance = this;
    }

	// Update is called once per frame
	void Update () 
    {
        // The text changes on frames whose count is a multiple of duration. With duration 10 the
        // dots step every 10 frames, and a full cycle takes 30 frames.
        if(Time.frameCount%duration == 0)
        {
            int i = index % 3;
            switch(i)
            {
                case 0:
                    label.text = "请稍后.";
                    index++;
                    break;
                case 1:
                    label.text = "请稍后..";
                    index++;
                    break;
                case 2:
                    label.text = "请稍后...";
                    index++;
                    break;
            }
        }
	}
}
