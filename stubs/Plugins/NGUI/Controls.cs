// Stand-in for NGUI's controls (UIButton, UIToggle, UISlider, UIInput): they keep their values and run their EventDelegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		Collider col = GetComponent<Collider>();
		if (enabled && (col == null || col.enabled))
		{
			EventDelegate.Execute(onClick);
		}
	}
}

/// <summary>
/// There is no toggle group here, so switching one toggle on never switches another off, unlike
/// NGUI's grouped UIToggles.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue != value)
			{
				mValue = value;
				EventDelegate.Execute(onChange);
			}
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}
}

public class UISlider : MonoBehaviour
{
	float mValue;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}
}

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			value = value ?? "";
			if (mText != value)
			{
				mText = value;
				EventDelegate.Execute(onChange);
			}
		}
	}
}
