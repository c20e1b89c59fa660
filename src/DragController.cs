/*
 * Scrolls a wide map sideways by finger drags. Drag events turn finger x into XIndex, Update eases
 * the map toward it, and CheckXIndex clamps XIndex between 0 and rightLimit. CheckXIndex also
 * activates only the level objects near the visible span. XIndex is in map units, and times
 * XFactor it gives the local x. lockFlag blocks drag starts, the easing and SwipeMap, while the
 * static usable flag blocks drag moves.
 */
using UnityEngine;

public class DragController : MonoBehaviour
{
	[System.Serializable]
	public class Level
	{
		public GameObject			levelObj;
		public float				XFactor;
	}

	public static bool				usable;

	public static DragController	instance;

	public Level					map;					// 地图类
	public float					speedFactor;
	public float					wholeW;					// 整个地图总宽
	public Transform				anchorL;
	public Transform				anchorR;
	public float					rightLimit;				// 右极限

	public float					XIndex;					// X坐标本值
	public Vector3					objPos;					// 物体X坐标矢量
	public bool						lockFlag;				// 拖动锁定

	private bool					dragFlag;				// 滑动标志位

	private int						dragFingerIndex	= -1;
	private float					beginX;					// 手指拖动起点
	private float					levelX;
	
	void Awake()
	{
		instance = this;
		usable = true;
	}

	void OnEnable()
	{
		FingerGestures.OnFingerDragBegin += FingerDragBegin;
		FingerGestures.OnFingerDragMove += FingerDragMove;
		FingerGestures.OnFingerDragEnd += FingerDragEnd;

		// rightLimit is the lowest XIndex that still keeps the map's right edge on screen. For
		// example, realW 1000, wholeW 3000 and XFactor 2 give -1000. A map narrower than the
		// screen gets 0, so it cannot scroll.
		rightLimit = (NGUIController.instance.realW - wholeW) / map.XFactor;

		if (rightLimit > 0)
			rightLimit = 0;
	}

	// Use this for initialization
	void Start()
	{
		CheckXIndex();
	}

	void OnDisable()
	{
		FingerGestures.OnFingerDragBegin -= FingerDragBegin;
		FingerGestures.OnFingerDragMove -= FingerDragMove;
		FingerGestures.OnFingerDragEnd -= FingerDragEnd;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!lockFlag && map.levelObj && dragFlag)
		{
			map.levelObj.transform.localPosition = Vector3.Lerp(map.levelObj.transform.localPosition, objPos, speedFactor);

			// Once within one unit of objPos, the per-frame update stops until the next drag
			// event.
			if (Vector3.Distance(map.levelObj.transform.localPosition, objPos) < 1f )
				dragFlag = false;

			CheckXIndex();
		}
	}

	private void FingerDragBegin(int fingerIndex, Vector2 fingerP, Vector2 startP)
	{
		if (!lockFlag)
		{
			dragFingerIndex = fingerIndex;
			// Stores the finger x that matches the current XIndex, so the map continues from where
			// it is instead of jumping.
			beginX = fingerP.x - XIndex / map.XFactor;
			dragFlag = true;
		}
	}

	private void FingerDragMove(int fingerIndex, Vector2 fingerP, Vector2 delta)
	{
		if (fingerIndex == dragFingerIndex && usable)
		{
			// The result is the starting XIndex plus the finger's travel times XFactor;
			// CheckXIndex clamps it later.
			XIndex = (fingerP.x - beginX) * map.XFactor;
			dragFlag = true;
		}
	}

	private void FingerDragEnd(int fingerIndex, Vector2 fingerP)
	{
		if (fingerIndex == dragFingerIndex)
		{
			dragFingerIndex = -1;
			beginX = 0;
			dragFlag = true;
		}
	}

	public void CheckXIndex()
	{
		if (XIndex > 0)
			XIndex = 0;
		else if (XIndex < rightLimit)
			XIndex = rightLimit;

		objPos.x = XIndex * map.XFactor;
		map.levelObj.transform.localPosition = objPos;

		CreateLevels();
	}

	// 党触发碰撞器，用于滑屏
	public void SwipeMap(GameObject level)
	{
		if (!lockFlag)
		{
			// Picks the XIndex that puts the touched level at realHW; CheckXIndex may clamp it at
			// either map end.
			XIndex = (- level.transform.localPosition.x + NGUIController.realHW) / map.XFactor;
			CheckXIndex();
			map.levelObj.transform.localPosition = new Vector3(XIndex * map.XFactor, 0, 0);
		}
	}

	// 根据XIndex的位置，将陆续出现的绘本渲染到界面上，而不是完整的绘本长条。以此解决闪烁问题。
	public void CreateLevels()
	{
		MapUIController _controller = NGUIController.instance as MapUIController;

		for (int i = 0; i < _controller.levelArrayLength; i ++)
		{
			levelX = _controller.levels[i].gameObject.transform.localPosition.x;

			// A level stays active only while its x lies within 100 units beyond either edge of
			// the visible span, which runs from -XIndex*XFactor to that plus realW. The activeSelf
			// checks skip redundant SetActive calls.
			if (levelX > -XIndex * map.XFactor - 100f && 
			    levelX < -XIndex * map.XFactor + NGUIController.instance.realW + 100f)
			{
				if (!_controller.levels[i].gameObject.activeSelf)
					_controller.levels[i].gameObject.SetActive(true);
			}
			else
			{
				if (_controller.levels[i].gameObject.activeSelf)
					_controller.levels[i].gameObject.SetActive(false);
			}
		}
	}
}
