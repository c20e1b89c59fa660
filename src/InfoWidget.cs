/*
 * Popup that shows a text message. Open(string) sets the label and shows the widget with cameraFX
 * off. Close slides it 800 units down with iTween, then OnClose hides it, restores its position
 * and turns cameraFX back on.
 */
using UnityEngine;

public class InfoWidget : NGUIWidget 
{	
	public static InfoWidget instance;
	
	public UILabel helpDesc;
	
	public GameObject cameraFX;
	
	private Vector3 _originalPostion;
	
	public void Open(string info)
	{
		helpDesc.text = info;
		Open();

	}
	
	public override void Open()
	{			
		base.Open();
		widget.SetActive(true);
		widget.transform.localScale = Vector3.one;
		if (cameraFX != null)
		{
			cameraFX.SetActive(false);
		}
	}
	
	public override void Close()
	{
		base.Close();
		widget.transform.localScale = Vector3.one;
		iTween.MoveTo(widget, iTween.Hash("x", _originalPostion.x, 
											"y", _originalPostion.y - 800.0f,
											"time", 0.4f,
											"islocal", true, 
											"easetype", iTween.EaseType.easeInBack,
											"oncomplete", "OnClose", 
											"oncompletetarget", gameObject));		
	}
	
	public void OnOpen()
	{
		
	}
	
	public void OnClose()
	{
		widget.SetActive(false);
		// Close moves the widget down, so its position must be restored here before the next Open.
		widget.transform.localPosition = _originalPostion;
		if (cameraFX != null)
		{
			cameraFX.SetActive(true);
		}
	}
	
	private void Awake()
	{
		instance = this;
		// Captured in Awake, before any tween has moved the widget.
		_originalPostion = widget.transform.localPosition;
	}
}
