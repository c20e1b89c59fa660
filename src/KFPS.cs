/*
 * Each frame writes the smoothed frame rate, 1 / smoothDeltaTime, to the attached GUIText, or
 * "paused" while the time scale is not above zero.
 */
using UnityEngine;

public class KFps : MonoBehaviour 
{
    void Update()
    {
        if(Time.timeScale > 0f)
        {
            if (guiText)
                guiText.text = string.Format("{0:0} Fps", 1f / Time.smoothDeltaTime);            
        }
        else
        {
            if (guiText)
                guiText.text = "paused";
        }
    }    
}
