/*
 * Shows the mode timer only if a "TimerMode" object exists at Start, then copies
 * KGameMode.Instance's text into the label every frame.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    public static Timer instance;

    public GameObject widget;
    public UILabel label;

    private bool showFlag;

    void Start()
    {
        // This check runs once, so a TimerMode object created later does not show the timer.
        if (GameObject.Find("TimerMode"))
        {
            widget.SetActive(true);
            showFlag = true;
        }
    }

    void Update()
    {
        if (showFlag)
        {
            label.text = KGameMode.Instance.ToString();
        }
    }
}
