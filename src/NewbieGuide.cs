/// 新手引导

using UnityEngine;

/// <summary>
/// Shows a tutorial hint, either a tap or a long-press finger, over a target object once that
/// object reaches a set screen region, and freezes game time until the player presses. Show records
/// the target and resets the finger animation. Every frame, Update runs UpdateWidget once for each
/// hint kind. While a hint is hidden, UpdateWidget waits for the target to enter the region, then
/// activates and places the widget, sets Time.timeScale to 0 and raises the UI shield. While a hint
/// is shown, it swaps the finger sprite, pulses the background, and dismisses on a press once
/// frezenDuration has passed. Both kinds share fingerTS and fingerFlag.
/// </summary>
public class NewbieGuide : MonoBehaviour {

    //实例
    public static NewbieGuide instance;

    //enum
    public enum widget
    {
        /// <summary>
        /// Show does nothing for this value.
        /// </summary>
        nothing,
        tap,
        longPress
    }

    //public value
    public GameObject tap;
    public GameObject longPress;

    public UISprite longPressFinger;
    public GameObject longPressBg;
    public UISprite tapFinger;
    public GameObject tapBg;

    /// <summary>
    /// Real seconds between finger frame swaps.
    /// </summary>
    public float changeInterval;

    public float tapBgTime;
    public float longPressBgTime;

    public float viewportLimit;

    /// <summary>
    /// The hint appears once the target's x from CalObjPos is below this value.
    /// </summary>
    public float showX;

    /// <summary>
    /// Minimum real seconds after newbieGuideTS before a press can dismiss the hint.
    /// </summary>
    public float frezenDuration;

    //private value
    private GameObject tapObj;
    /// <summary>
    /// True while the tap widget is visible; it selects the animate-and-dismiss branch in
    /// UpdateWidget.
    /// </summary>
    private bool tapFlag;
    /// <summary>
    /// Real time of the last finger frame swap. Both hint kinds share this value, so one Show call
    /// resets the timing for both.
    /// </summary>
    private float fingerTS;

    private GameObject longPressObj;
    private bool longPressFlag;
    /// <summary>
    /// When true, the next swap shows "tap2" and starts a background pulse; when false, it shows
    /// "tap1".
    /// </summary>
    private bool fingerFlag;

    /// <summary>
    /// Set by ReadyToShow and set again when the widget actually appears, so frezenDuration counts
    /// from the appearance.
    /// </summary>
    private float newbieGuideTS;

    private Vector3 objPos;

    private bool inputFlag;

    void OnEnable()
    {
        
    }

    void Start()
    {
        instance = this;

        // Start shifts viewportLimit by KUiManager.realHH.
        viewportLimit += KUiManager.realHH;
    }

    void Update()
    {
        // The two calls are independent; each one reads and writes only its own flag and target
        // through ref.
        UpdateWidget(ref tapFlag, ref tapObj, tap, widget.tap);
        UpdateWidget(ref longPressFlag, ref longPressObj, longPress, widget.longPress);
    }

    void OnDisable()
    {

    }

    //是否要显示控件
    private void UpdateWidget(ref bool flag, ref GameObject obj, GameObject w, widget widget)
    {
        // Unity's object bool test treats a destroyed target as false, so the hint stops being
        // checked if its target is destroyed.
        if (obj)
        {
            // Recomputed every frame while a target exists. The same value also becomes the
            // widget's local position when it is shown.
            objPos = KUiManager.Instance.CalObjPos(obj.transform.position, UIAnchor.Side.Center);
            if (!flag)
            {
                //判断是否显示
                if (objPos.x < showX && objPos.y > -KUiManager.realHH)
                {
                    ShowWidget(w, ref flag);
                    w.transform.localPosition = objPos;

                    // With timeScale at 0, scaled time stops. For this reason every timer in this
                    // class reads Time.realtimeSinceStartup.
                    Time.timeScale = 0;
                    newbieGuideTS = Time.realtimeSinceStartup;

                    KUiManager.Instance.Shield(true);
                }
            }
            else
            {
                switch (widget)
                {
                    case widget.tap:
                        // Example: with changeInterval 0.5, the frame swaps every half real
                        // second, and a pulse starts on every second swap, once per second.
                        if (Time.realtimeSinceStartup - fingerTS >= changeInterval)
                        {
                            if (fingerFlag)
                            {
                                tapFinger.spriteName = "tap2";
                                // Grows the background from the 0.01 scale set by TapBgHide up to
                                // 1 over tapBgTime. It then calls TapBgHide by name to collapse it
                                // again.
                                iTween.ScaleTo(tapBg.gameObject, iTween.Hash("x", 1, "y", 1, "time", tapBgTime, "oncomplete", "TapBgHide", "oncompletetarget", gameObject));

                                // Snaps alpha to 1 first, then fades to 0 over the same duration
                                // as the scale, so each pulse starts opaque.
                                TweenAlpha.Begin(tapBg, 0, 1);
                                TweenAlpha.Begin(tapBg, tapBgTime, 0);
                            }
                            else
                            {
                                tapFinger.spriteName = "tap1";
                            }
                            fingerTS = Time.realtimeSinceStartup;
                            fingerFlag = !fingerFlag;

                            // Resizes the sprite to the pixel size of the newly set frame.
                            tapFinger.MakePixelPerfect();
                        }
                        // A press only dismisses after frezenDuration real seconds since the hint appeared, so
                        // a held press cannot skip the hint at once.
                        if (Input.GetMouseButton(0) && Time.realtimeSinceStartup - newbieGuideTS > frezenDuration)
			            {
						    Time.timeScale = 1;
                            // Clearing the target makes later frames skip this hint. Resetting
                            // flag means the next Show goes through the entry check again.
                            obj = null;
							// Passing true lifts the UI shield and sets KGameManager's inputEnable
							// back to true.
							HideWidget(ref w, true);
                            flag = false;
			            }
                        break;
                    // Same cycle as the tap hint, but with its own finger sprite, background and
                    // duration. The press test still only checks that the button is held.
                    case widget.longPress:
                        if (Time.realtimeSinceStartup - fingerTS >= changeInterval)
                        {
                            if (fingerFlag)
                            {
                                longPressFinger.spriteName = "tap2";
                                iTween.ScaleTo(longPressBg.gameObject, iTween.Hash("x", 1, "y", 1, "time", longPressBgTime, "oncomplete", "LongPressBgHide", "oncompletetarget", gameObject));

                                TweenAlpha.Begin(longPressBg, 0, 1);
                                TweenAlpha.Begin(longPressBg, longPressBgTime, 0);
                            }
                            else
                            {
                                longPressFinger.spriteName = "tap1";
                            }
                            fingerTS = Time.realtimeSinceStartup;
                            fingerFlag = !fingerFlag;

                            longPressFinger.MakePixelPerfect();
                        }

                        // As in the tap case, the press counts only after frezenDuration real
                        // seconds since the hint appeared.
                        if (Input.GetMouseButton(0) && Time.realtimeSinceStartup - newbieGuideTS > frezenDuration)
                        {
                            Time.timeScale = 1;
                            obj = null;
                            HideWidget(ref w, true);
                            flag = false;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// iTween calls this by name as its oncomplete callback, so the method name must match the
    /// string passed there. It collapses the background to the 0.01 scale that the pulse grows
    /// from.
    /// </summary>
    public void TapBgHide()
    {
        tapBg.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    public void LongPressBgHide()
    {
        longPressBg.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    /// <summary>
    /// Entry point for other code. It sets go as the target, and the hint appears later, once go
    /// reaches the region. Calling it again replaces the target. fingerFlag starts false, so the
    /// first swap shows "tap1".
    /// </summary>
    public void Show(widget w, GameObject go)
    {
        switch(w)
        {
            case widget.nothing:
                break;
            case widget.tap:
                ReadyToShow(tap, go, ref tapObj);
                fingerTS = Time.realtimeSinceStartup;
                TapBgHide();
                fingerFlag = false;
                break;
            case widget.longPress:
                ReadyToShow(longPress, go, ref longPressObj);
                fingerTS = Time.realtimeSinceStartup;
                LongPressBgHide();
                fingerFlag = false;
                break;
        }
    }

    /// <summary>
    /// Records the target only when the widget object is assigned; otherwise the call has no
    /// effect.
    /// </summary>
    private void ReadyToShow(GameObject widget, GameObject go, ref GameObject goObj)
    {
        if (widget)
        {
            goObj = go;
            newbieGuideTS = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// flag becomes true only if the widget exists, which keeps UpdateWidget in the entry branch
    /// when it is missing.
    /// </summary>
    private void ShowWidget(GameObject widget, ref bool flag)
    {
        if (widget)
	    {
            widget.SetActive(true);
            flag = true;
	    }
    }

	/// <summary>
	/// w is taken by ref but never reassigned; only its active state changes.
	/// </summary>
	private void HideWidget(ref GameObject w, bool pauseFlag)
	{
		if(pauseFlag)
		{
			KUiManager.Instance.Shield(false);
			KGameManager.Instance.inputEnable = true;
		}
		w.SetActive(false);
	}
}
