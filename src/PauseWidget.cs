/*
 * A pause panel driven by the game manager's state events. Entering Paused may show two ads, each
 * with its own online-configured percentage chance, and then opens the panel; entering Playing
 * closes it. A private flag keeps repeated opens or closes from restarting the animation. Music
 * and Sound handle toggle changes by updating the icon and writing the KSoundManager switches. The
 * state handler is subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System;

/// <summary>
/// 游戏暂停界面
/// </summary>
public class PauseWidget : NGUIWidget {

    /// <summary>
    /// Assigned in Awake.
    /// </summary>
    public static PauseWidget instance;

    /// <summary>
    /// 音乐开关
    /// </summary>
    public UIToggle musicToggle;
    public UISprite musicSprite;

    /// <summary>
    /// 音效开关
    /// </summary>
    public UIToggle soundToggle;
    public UISprite soundSprite;
    
    /// <summary>
    /// 面板打开的标志，用于开过后继续开该面板
    /// </summary>
    private bool flag;

    private Vector3 _standardScale;

    #region method
    
    /// <summary>
    /// 面板打开
    /// </summary>
    public override void Open() {
        // flag is true while the panel counts as open, so a second Open, for example from a
        // repeated Paused event, does nothing.
        if (!flag) {
            base.Open();
            //设置音效开关状态
            musicToggle.value = KSoundManager.MusicEnable;
            soundToggle.value = KSoundManager.AudioEnable;
            
            widget.SetActive(true);
            widget.transform.localScale = _standardScale;
            iTween.ScaleFrom(widget, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easetype",iTween.EaseType.easeOutBack));
            flag = true;
        }
    }

    /// <summary>
    /// 游戏暂停操作
    /// </summary>
    public void Pause() {
        // Only asks the game manager to pause; the panel itself opens when the resulting Paused
        // state event comes back.
        if (KGameManager.Instance.gameStarted) {
            KGameManager.Instance.PauseGame();
        }
    }


    /// <summary>
    /// 关闭面板
    /// </summary>
    public override void Close() {
        if (flag) {
            base.Close();
            widget.transform.localScale = _standardScale;
            // Closing runs faster than opening (0.2s against 0.5s); OnHide deactivates the widget
            // when it ends.
            iTween.ScaleTo(widget, iTween.Hash("x", 0f, "y", 0f, "time", 0.2f, "easetype",
                                     iTween.EaseType.easeInBack, "oncomplete", "OnHide", "oncompletetarget", gameObject)
            );
            // flag is cleared right away, not when the tween ends, so an Open during the close
            // tween goes ahead and resets the scale.
            flag = false;
        }
    }

    /// <summary>
    /// 背景音乐控制
    /// </summary>
    public void Music() {
        // The icon follows the toggle value, then the same value is written to
        // KSoundManager.MusicEnable.
        if (musicToggle.value) {
            musicSprite.spriteName = "musicOn";
        } else {
            musicSprite.spriteName = "musicOff";
        }
        KSoundManager.MusicEnable = musicToggle.value;
    }

    /// <summary>
    /// 角色声音控制
    /// </summary>
    public void Sound() {
        // Same pattern as Music for the sound-effect switch.
        if (soundToggle.value) {
            soundSprite.spriteName = "soundOn";
        } else {
            soundSprite.spriteName = "soundOff";
        }
        KSoundManager.AudioEnable = soundToggle.value;
    }
    
    private void OnStateChange(int state) {
        if (state == (int) KGameManager.State.Paused) {
            // Random.Range with ints excludes the upper bound, so value is 0–99 and ratio acts as
            // a percentage: ratio 30 shows the ad for values 0–29; 0 never shows it, 100 or more
            // always does.
            int value = UnityEngine.Random.Range(0, 100);
            int ratio = KUtils.ToInt(KPlatform.Instance.GetOnlineConfig("yumiAD:0"));
            if (value < ratio) {
                //暂停时游米插屏广告
                KPlatform.Instance.yumiADShow();
            }
            // A separate roll, so both ads can show on the same pause.
            int value2 = UnityEngine.Random.Range(0, 100);
            int ratio2 = KUtils.ToInt(KPlatform.Instance.GetOnlineConfig("baiduAD:0"));
            if (value2 < ratio2) {
                //暂停时百度广告
                KPlatform.Instance.OpenBaiduPause();
            }
            Open();
        } else if (state == (int) KGameManager.State.Playing) {
            Close();
        }
    }

    /// <summary>
    /// Private, but iTween reaches it by name through the oncomplete message.
    /// </summary>
    private void OnHide() {
        widget.SetActive(false);
    }

    #endregion

    #region Unity

    private void Awake() {
        instance = this;
        // Here the scale is captured in Awake, before any Open can change it.
        _standardScale = widget.transform.localScale;
    }

    private void OnEnable() {
        KGameManager.StateChangedEvent += OnStateChange;
    }

    private void OnDisable() {
        KGameManager.StateChangedEvent -= OnStateChange;
    }
    #endregion
}
