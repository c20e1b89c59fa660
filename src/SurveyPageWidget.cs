/*
 * In Start, wires the button's click to surveyClick, which opens a fixed survey web page through
 * Application.OpenURL.
 */
using UnityEngine;

public class SurveyPageWidget : MonoBehaviour
{

    public GameObject button;

    public void surveyClick(GameObject button)
    {
        Application.OpenURL("http://www.sojump.com/jq/7938083.aspx");
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(button).onClick = surveyClick;
        
    }

   
}
