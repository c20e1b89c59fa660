/*
 * Shows an event notice containing a given amount. Open fills in the text and pops the panel in
 * with a scale tween; when the tween ends, OnOpened clears KConfig.Instance.showBuyPlayer. Close
 * slides the panel 800 units down, then OnClose hides it and puts it back in its original
 * position. Start sets instance and records the scale and position, so instance is null until
 * Start has run.
 */
using UnityEngine;

/// <summary>
/// 活动面板
/// </summary>
public class OpenActivityWidget : NGUIWidget {

    public static OpenActivityWidget instance;

    /// <summary>
    /// 购买角色开启按钮
    /// </summary>
    public UIButton buyPlayerButton;

    public UILabel noticeLabel;

    public UILabel buyBtnLabel;

    private Vector3 _standardScale;
    
    /// <summary>
    /// Close moves the panel away from this position and OnClose restores it, so the next Open
    /// shows the panel in its usual place.
    /// </summary>
    private Vector3 _originalPostion;
    void Start() {
        instance = this;
        _standardScale = widget.transform.localScale;
        _originalPostion = widget.transform.localPosition;
    }

    public void Open(string countString) {
        // countString is inserted as is into the Chinese sentence about buying a gem pack worth
        // that many yuan.
        string str = "活动期间在商店购买价值" + countString + "元的宝石包，即可解锁所有人物技能，并赠送所有人物精品时装一套！";
        noticeLabel.text = str;
        base.Open();
        widget.SetActive(true);
        widget.transform.localScale = _standardScale;
        iTween.ScaleFrom(widget, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easetype",
                                iTween.EaseType.easeOutBack, "oncomplete", "OnOpened", "oncompletetarget", gameObject)
        );
    }

    /// <summary>
    /// Runs only when the open tween completes, via the oncomplete message to this gameObject.
    /// </summary>
    public void OnOpened() {
        KConfig.Instance.showBuyPlayer = false;
    }

    public void OnClose() {
        widget.SetActive(false);
        widget.transform.localPosition = _originalPostion;
    }

    /// <summary>
    /// 关闭界面特效
    /// </summary>
    public override void Close() {
        base.Close();
        // Resets the scale in case the open tween was still running, before the slide-out starts.
        widget.transform.localScale = _standardScale;
        // Tweens the local position to 800 units below the stored position, then OnClose is sent.
        iTween.MoveTo(widget, iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y - 800, "time", 0.4f, "islocal", true, "easetype",
                                iTween.EaseType.easeInBack, "oncomplete", "OnClose", "oncompletetarget", gameObject)
        );
    }
    
}
