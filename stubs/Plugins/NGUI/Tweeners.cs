// Stand-in for NGUI's UITweener and TweenAlpha: the value moves over the frames, then onFinished runs.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	int mDir = 1;
	bool mStarted;
	float mWait;
	float mLastReal = -1f;

	protected abstract void OnUpdate(float factor);

	void OnDisable()
	{
		mLastReal = -1f;
	}

	void Update()
	{
		// Unscaled time runs on while the game is paused with timeScale 0.
		float now = Time.realtimeSinceStartup;
		float dt = ignoreTimeScale && mLastReal >= 0f ? now - mLastReal : Time.deltaTime;
		mLastReal = now;
		if (!mStarted)
		{
			mStarted = true;
			mWait = delay;
		}
		if (mWait > 0f)
		{
			mWait -= dt;
			if (mWait > 0f)
			{
				return;
			}
			dt = -mWait;
		}
		mFactor += mDir * (duration > 0f ? dt / duration : 1f);
		bool done = false;
		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f)
			{
				mFactor -= Mathf.FloorToInt(mFactor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDir = -1;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDir = 1;
			}
			mFactor = Mathf.Clamp01(mFactor);
		}
		else
		{
			done = mDir > 0 ? mFactor >= 1f : mFactor <= 0f;
			mFactor = Mathf.Clamp01(mFactor);
		}
		OnUpdate(mFactor);
		if (done)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	// Finds or adds the tweener on go and starts it from the beginning, forwards, once.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.style = Style.Once;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDir = 1;
		comp.mStarted = false;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// Fades the widget on this object, else its panel, else the first widget below it.
	public float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null)
			{
				return w.alpha;
			}
			UIPanel p = GetComponent<UIPanel>();
			if (p != null)
			{
				return p.alpha;
			}
			w = GetComponentInChildren<UIWidget>();
			return w != null ? w.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			UIPanel p = w == null ? GetComponent<UIPanel>() : null;
			if (w == null && p == null)
			{
				w = GetComponentInChildren<UIWidget>();
			}
			if (w != null)
			{
				w.alpha = value;
			}
			else if (p != null)
			{
				p.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.OnUpdate(1f);
			comp.enabled = false;
		}
		return comp;
	}
}

// Stand-in for NGUI's TypewriterEffect: shows the label's text one character at a time, then removes itself.
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 40;
	UILabel mLabel;
	string mText;
	float mShown;

	void Start()
	{
		mLabel = GetComponent<UILabel>();
		mText = mLabel.text;
		mLabel.text = "";
	}

	void Update()
	{
		mShown += Mathf.Max(1, charsPerSecond) * Time.deltaTime;
		int count = Mathf.Min(mText.Length, Mathf.FloorToInt(mShown));
		mLabel.text = mText.Substring(0, count);
		if (count == mText.Length)
		{
			Destroy(this);
		}
	}
}
