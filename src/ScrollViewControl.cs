/*
 * Arrow button that scrolls the assigned UIScrollView by dragOffSet when clicked: negative for the
 * left arrow, positive for the right. The direction comes from the GameObject's name, so renaming
 * it stops the scrolling.
 */
using UnityEngine;

public class ScrollViewControl : MonoBehaviour
{
    public UIScrollView scrollView;
    public float dragOffSet = 0.15f;

    void Start(){
        
    }


    void OnClick()
    {
        if (transform.name == "LeftArrowButton")
        {
            scrollView.Scroll(-1f * dragOffSet);
           
        }

        if (transform.name == "RightArrowButton")
        {
            scrollView.Scroll(1f * dragOffSet);
        }
    }
}
