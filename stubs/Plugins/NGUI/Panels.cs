// Stand-in for NGUI's panels and layout (UIPanel, UIScrollView, UIDragScrollView, SpringPanel, UIGrid, UIAnchor): positions and clip offsets are kept and moved for real.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
	public int startingRenderQueue = 3000;
	public float alpha = 1f;
	public Vector2 clipOffset;
	public Vector4 baseClipRegion;

	// Moves the panel's content by delta while its clip region stays where it was on screen.
	internal void Shift(Vector3 delta)
	{
		transform.localPosition += delta;
		clipOffset = new Vector2(clipOffset.x - delta.x, clipOffset.y - delta.y);
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	bool mHasStart;
	Vector3 mStartPos;
	Vector2 mStartClip;

	void Awake()
	{
		Remember();
	}

	void Remember()
	{
		if (!mHasStart)
		{
			mHasStart = true;
			mStartPos = transform.localPosition;
			UIPanel panel = GetComponent<UIPanel>();
			mStartClip = panel != null ? panel.clipOffset : Vector2.zero;
		}
	}

	public void MoveRelative(Vector3 relative)
	{
		Remember();
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.Shift(relative);
		}
		else
		{
			transform.localPosition += relative;
		}
	}

	// delta is a fraction of the view: positive brings in content lying right (or below).
	public void Scroll(float delta)
	{
		UIPanel panel = GetComponent<UIPanel>();
		float w = panel != null ? panel.baseClipRegion.z : 0f;
		float h = panel != null ? panel.baseClipRegion.w : 0f;
		if (movement == Movement.Vertical)
		{
			MoveRelative(new Vector3(0f, delta * h, 0f));
		}
		else
		{
			MoveRelative(new Vector3(-delta * w, 0f, 0f));
		}
	}

	// Back to where the view started, with its clip region.
	public void ResetPosition()
	{
		Remember();
		transform.localPosition = mStartPos;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.clipOffset = mStartClip;
		}
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.Shift(after - before);
		}
		else
		{
			transform.localPosition = after;
		}
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start()
	{
		Reposition();
	}

	// Lays the active children out in cells, line by line, from the grid's origin rightwards and down.
	public void Reposition()
	{
		int i = 0;
		for (int c = 0; c < transform.childCount; c++)
		{
			Transform t = transform.GetChild(c);
			if (!t.gameObject.activeSelf)
			{
				continue;
			}
			int a = maxPerLine > 0 ? i % maxPerLine : i;
			int b = maxPerLine > 0 ? i / maxPerLine : 0;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(a * cellWidth, -b * cellHeight, z)
				: new Vector3(b * cellWidth, -a * cellHeight, z);
			i++;
		}
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
}
