// Stand-in for the FingerGestures plug-in: its static finger-drag events, raised by the host through the Raise methods.
using UnityEngine;

public static class FingerGestures
{
	public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);

	public static event FingerDragBeginEventHandler OnFingerDragBegin;
	public static event FingerDragMoveEventHandler OnFingerDragMove;
	public static event FingerDragEndEventHandler OnFingerDragEnd;

	/// <summary>
	/// These events fire only through the Raise calls, while the real plug-in detects drags from
	/// input and raises them itself.
	/// </summary>
	public static void RaiseFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		if (OnFingerDragBegin != null)
		{
			OnFingerDragBegin(fingerIndex, fingerPos, startPos);
		}
	}

	public static void RaiseFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (OnFingerDragMove != null)
		{
			OnFingerDragMove(fingerIndex, fingerPos, delta);
		}
	}

	public static void RaiseFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (OnFingerDragEnd != null)
		{
			OnFingerDragEnd(fingerIndex, fingerPos);
		}
	}
}
