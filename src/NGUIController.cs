/*
 * Holds the UI state shared by every NGUIWidget. That state is a virtual layout size derived from
 * the screen, a stack of open widgets, a depth counter that grows by 10 per open widget, a render
 * queue value and a lock flag. Awake sizes the layout, and CalObjPos and CalObjPosInView turn
 * world positions into offsets from a chosen screen anchor in that layout. SetLastWidgetTrigger
 * turns colliders on the top widget on or off, so only the topmost window takes input.
 */
using UnityEngine;
using System.Collections;

public class NGUIController : MonoBehaviour {
	public static NGUIController instance;
	public static float aspectRatio;
	public static float WHFactor;
	/// <summary>
	/// Layout width in UI units, set in Awake; the realH fields below are the height and the two
	/// halves.
	/// </summary>
	public float realW;
	public static float realHW;
	public static float realH;
	public static float realHH;
	/// <summary>
	/// Raised by 10 in NGUIWidget.Open and lowered by 10 in Close; 0 means no window is open.
	/// </summary>
	public int currDepth;
	/// <summary>
	/// Recomputed in NGUIWidget.Open as 1900 + currDepth*10.
	/// </summary>
	public int currRQ = 1900;		//渲染队列
	/// <summary>
	/// Kept in open order, so the last entry is the topmost window.
	/// </summary>
	public ArrayList widgetList = new ArrayList();	//所有窗口集合
	/// <summary>
	/// While true, NGUIWidget.Open and Close return without doing anything.
	/// </summary>
	public bool lockFlag;			//锁定

	/// <summary>
	/// 获取物体的屏幕坐标  XY的坐标参考点可选，若没有则默认为物体的中心
	/// </summary>
	/// <returns>屏幕坐标</returns>
	/// <param name="pos">物体坐标</param>
	/// <param name="side">屏幕锚点</param>
	public Vector3 CalObjPos(Vector3 pos, UIAnchor.Side side){
		// Viewport coordinates run from 0 to 1 across the screen, starting at the bottom-left.
		Vector3 viewport = Camera.main.WorldToViewportPoint(pos);
		float width = 0;
		float height = 0;
		// Any side not listed keeps 0,0, which behaves like BottomLeft.
		switch(side) {
			case UIAnchor.Side.Bottom: {width = 0.5f;height = 0f;}break;
			case UIAnchor.Side.BottomLeft: {width = 0f;height = 0f;}break;
			case UIAnchor.Side.BottomRight: {width = 1f;height = 0f;}break;
			case UIAnchor.Side.Center: {width = 0.5f;height = 0.5f;}break;
			case UIAnchor.Side.Left: {width = 0f;height = 0.5f;}break;
			case UIAnchor.Side.Right: {width = 1f;height = 0.5f;}break;
			case UIAnchor.Side.Top: {width = 0.5f;height = 1f;}break;
			case UIAnchor.Side.TopLeft: {width = 0f;height = 1f;}break;
			case UIAnchor.Side.TopRight: {width = 1f;height = 1f;}break;
		}
		Vector3 tempPos = new Vector3();
		// Example with Center, viewport x 0.75 and realW 1024: (0.75-0.5)*1024 gives 256.
		tempPos.x = (viewport.x - width) * realW;
		tempPos.y = (viewport.y - height) * realH;
		return tempPos;
	}

	/// <summary>
	/// 获取可视屏幕内的物体的屏幕坐标 若物体在屏幕范围有限制的条件下,其XY都可选参考位置，否则与CalObjPos方法无差
	/// </summary>
	/// <returns>屏幕坐标</returns>
	/// <param name="pos">物体坐标</param>
	/// <param name="side">屏幕锚点</param>
	public Vector3 CalObjPosInView(Vector3 pos, UIAnchor.Side side){
		Vector3 tempPos = CalObjPos(pos, side);
		float tempW1 = 0;
		float tempW2 = 0;
		float tempH1 = 0;
		float tempH2 = 0;
		switch(side) {
			// Each pair of bounds is the visible range measured from the anchor; for Center, x
			// stays within -realHW to realHW.
			case UIAnchor.Side.Bottom: 	 {tempW1 = -realHW;tempW2 = realHW;tempH1 = 0;tempH2 = realH;}break;
			case UIAnchor.Side.BottomLeft: {tempW1 = 0;tempW2 = realW;tempH1 = 0;tempH2 = realH;}break;
			case UIAnchor.Side.BottomRight: {tempW1 = -realW;tempW2 = 0;tempH1 = 0;tempH2 = realH;}break;
			case UIAnchor.Side.Center: {tempW1 = -realHW;tempW2 = realHW;tempH1 = -realHH;tempH2 = realHH;}break;
			case UIAnchor.Side.Left: {tempW1 = 0;tempW2 = realW;tempH1 = -realHH;tempH2 = realHH;}break;
			case UIAnchor.Side.Right: {tempW1 = -realW;tempW2 = 0;tempH1 = -realHH;tempH2 = realHH;}break;
			case UIAnchor.Side.Top: {tempW1 = -realHW;tempW2 = realHW;tempH1 = -realH;tempH2 = 0;}break;
			case UIAnchor.Side.TopLeft: {tempW1 = 0;tempW2 = realW;tempH1 = -realH;tempH2 = 0;}break;
			case UIAnchor.Side.TopRight: {tempW1 = -realW;tempW2 = 0;tempH1 = -realH;tempH2 = 0;}break;
		}
		// Example with Center and realHW 512: an x of 600 is clamped to 512.
		if(tempPos.x < tempW1){
			tempPos.x = tempW1;
		}else if (tempPos.x > tempW2){
			tempPos.x = tempW2;
		}
		if(tempPos.y < tempH1){
			tempPos.y = tempH1;
		}else if (tempPos.y > tempH2){
			tempPos.y = tempH2;
		}
		return tempPos;
	}

	/// <summary>
	/// 统一全局的返回事件
	/// </summary>
	public virtual void Return(){
		// Reloads the scene that KLaunch recorded as last loaded; subclasses may override this.
		KLaunch.LoadLevel(KLaunch.lastLoadLevelName);
	}

	/// <summary>
	/// 打开或关闭最后一个窗口的碰撞器
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void SetLastWidgetTrigger(bool flag){
		if(widgetList.Count > 0) {
		// Reads the entry below the top as well, so this branch needs at least two widgets in the
		// list.
		if((widgetList[widgetList.Count-1] as MonoBehaviour).gameObject.name == "LeaderboardWidget"){//排行榜特殊处理
				this.SetGOCollider((widgetList[widgetList.Count-1] as MonoBehaviour).gameObject, flag);
				this.SetGOCollider((widgetList[widgetList.Count-2] as MonoBehaviour).gameObject, flag);
			}else{
				this.SetGOCollider((widgetList[widgetList.Count-1] as MonoBehaviour).gameObject, flag);
			}
		}
	}

	/// <summary>
	/// 设置碰撞器 GameObject上使用 挂载在每个对象上
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	/// <param name='flag'>
	/// Flag.
	/// </param>
	public void SetGOCollider(GameObject go, bool flag){
		// GetComponentsInChildren without includeInactive returns only colliders on active
		// objects, so inactive children keep their current state.
		BoxCollider[] colliderArr = go.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider l in colliderArr) {
			l.enabled = flag;
		}
	}
	
	/// <summary>
	/// 最先调用的方法
	/// </summary>
	public virtual void Awake () {
		//获取视窗大小的参数
		aspectRatio = Camera.main.pixelWidth/Camera.main.pixelHeight;
		// 1.3333 is 4:3; a 16:9 screen gives about 1.333, so realW is about 1365.
		WHFactor = aspectRatio / 1.3333f;
		realW = 1024 * WHFactor;
		realHW = realW * 0.5f;
		// Height stays fixed at 768, so a wider screen only widens the layout beyond 1024.
		realH = 768;
		realHH = realH * 0.5f;		
		lockFlag = false;
	}
	
}
