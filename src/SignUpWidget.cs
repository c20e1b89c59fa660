/*
 * Popup that scales in from zero on Open and slides 800 units down on Close. OnClose then hides it
 * and restores the stored position. Both instance and the resting position are set in Start, so
 * they are not available before Start runs. SignUp opens a web view.
 */
using UnityEngine;

public class SignUpWidget : NGUIWidget
{
    public static SignUpWidget instance;

    private Vector3 _originalPostion;

    public override void Open()
    {
        base.Open();
        
        widget.SetActive(true);
        // The scale is reset first because ScaleFrom animates from zero to the current scale.
        widget.transform.localScale = Vector3.one;
        iTween.ScaleFrom(widget, iTween.Hash(
            "x", 0f,
            "y", 0f,
            "time", 0.4f,
            "easetype", iTween.EaseType.easeOutBack));
    }

    public override void Close()
    {
        base.Close();
        widget.transform.localScale = Vector3.one;
        // iTween calls OnClose by name when the slide ends. Without that call, the widget would
        // stay active and displaced.
        iTween.MoveTo(widget, iTween.Hash(
            "x", _originalPostion.x,
            "y", _originalPostion.y - 800,
            "time", 0.4f,
            "islocal",true,
            "easetype", iTween.EaseType.easeInBack,
            "oncomplete","OnClose",
            "oncompletetarget",gameObject));
    }

    public void OnClose()
    {
        widget.SetActive(false);
        widget.transform.localPosition = _originalPostion;
    }

    public void SignUp()
    {
        KPlatform.Instance.OpenWebView("http://notice.example/signup");
    }

    void Start()
    {
        instance = this;
        _originalPostion = widget.transform.localPosition;
    }
}
