/*
 * Popup that closes the prepare panel and scales itself in when opened, scales out on close, and
 * passes its button press to the platform's download call.
 */
using UnityEngine;

public class DownloadBelnevexWidget : NGUIWidget
{
	public static DownloadBelnevexWidget		instance;

	private Vector3							_standardScale;

	public override void Open()
	{
        NewPrepareWidget.instance.Close();

        base.Open();
		widget.SetActive(true);

		widget.transform.localScale = _standardScale;

		iTween.ScaleFrom(widget, iTween.Hash(
			"x", 0f,
			"y", 0f,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack));
	}

	public override void Close()
	{
		// The base close runs at once, but the widget is deactivated only in OnClose, after the
		// shrink ends.
		base.Close();

		widget.transform.localScale = _standardScale;

		iTween.ScaleTo(widget, iTween.Hash(
			"x", 0f,
			"y", 0f,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInBack,
			"oncomplete", "OnClose",
			"oncompletetarget", this.gameObject));
	}

	public void OnClose()
	{
		widget.SetActive(false);
	}

	public void downloadBelnevexApp()
	{
		KPlatform.Instance.DownloadBelneVexApp();
	}

	private void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Captures the Inspector scale once, so Open and Close always animate to and from it
		// rather than from a half-tweened value.
		_standardScale = widget.transform.localScale;
	}

	void Update()
	{
	
	}
}
