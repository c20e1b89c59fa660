/*
 * Base class for popup windows. Open pushes the window onto NGUIController's list and raises the
 * depth of every child panel and widget by the new currDepth. It also sets the render queue and
 * shows ShieldWidget under the first window. Close reverses these steps, then either hides the
 * shield or gives input back to the new top window, so Open and Close must be called in pairs.
 */
using UnityEngine;

/// <summary>
/// NGUI窗口基类
/// </summary>
public class NGUIWidget : MonoBehaviour {
	/// <summary>
	/// Root object of the window's visuals; it is used for analytics naming and render queue setup.
	/// </summary>
	public GameObject widget;//窗口模型对象
	//打开窗口
	/// <summary>
	/// 打开窗口
	/// </summary>
	public virtual void Open (){
		if(!NGUIController.instance.lockFlag){
			// The first window opens the shield; later ones turn off colliders on the current top,
			// so input reaches only the new window.
			if(NGUIController.instance.currDepth == 0) {//设置渲染队列，体现出阴影
				ShieldWidget.instance.Open();
			}else {
				if(NGUIController.instance.widgetList.Count > 0) {
					NGUIController.instance.SetLastWidgetTrigger(false);
				}
			}				
			// Reopening a window already in the list only re-enables its colliders, so its depth
			// is not added twice.
			if(!NGUIController.instance.widgetList.Contains(this)) {
				NGUIController.instance.widgetList.Add(this);
				NGUIController.instance.SetLastWidgetTrigger(true);
				
				// Example: with one window open, currDepth goes from 10 to 20 and every panel
				// depth here gains 20.
				NGUIController.instance.currDepth +=10;				
				
				UIPanel[] aPanel = this.GetComponentsInChildren<UIPanel>(true);
				foreach(UIPanel panel in aPanel) {
					panel.depth += NGUIController.instance.currDepth;
				}	
				
				//向统计组件中打点.......					 
				if(widget != null) {
					string widgetName = string.Empty;
					if(widget != null){
						if(widget.transform.parent != null){
							// The parent's name is used when present, since that name is sent with
							// the open event.
							widgetName = widget.transform.parent.name;
						}else{
							widgetName = widget.name;
						}
						//友盟统计页面的打开 界面名称:open (也安内能统计没经过弹窗的界面)
						KPlatform.Instance.ChangeUIEvent(widgetName, "open");
					}
					UIPanel panel = widget.GetComponent<UIPanel>();					
					if(panel){
						// Example: currDepth 20 gives render queue 2100.
						NGUIController.instance.currRQ = 1900+NGUIController.instance.currDepth*10;
						panel.startingRenderQueue = NGUIController.instance.currRQ;
						NGUIUtils.SetRenderQ(gameObject, panel.startingRenderQueue);
					}
				}
				
				UIWidget[] uiWidgetArr = this.GetComponentsInChildren<UIWidget>(true);
				foreach(UIWidget uiWidget in uiWidgetArr) {
					uiWidget.depth += NGUIController.instance.currDepth;
				}
			}else {
				NGUIController.instance.SetLastWidgetTrigger(true);
			}
		}
		
	}
	
	//关闭窗口
	public virtual void Close (){
		if(!NGUIController.instance.lockFlag){
			string widgetName = string.Empty;
			if(widget != null){
				if(widget.transform.parent != null){
					widgetName = widget.transform.parent.name;
				}else{
					widgetName = widget.name;
				}
				//友盟统计页面的关闭 界面名称:close (也安内能统计没经过弹窗的界面)
				KPlatform.Instance.ChangeUIEvent(widgetName, "close");
			}	
			
			UIWidget[] uiWidgetArr = this.GetComponentsInChildren<UIWidget>(true);
			// The offset is recovered from the first widget. A base depth of 3 raised by 20 reads
			// 23, which gives level 2, and subtracting 20 restores 3, as long as base depths stay
			// under 10.
			int level = uiWidgetArr[0].depth / 10;		
			foreach(UIWidget uiWidget in uiWidgetArr) {
				uiWidget.depth -= level * 10;
			}
			UIPanel[] aPanel = this.GetComponentsInChildren<UIPanel>(true);
			foreach(UIPanel panel in aPanel) {
				panel.depth -= level * 10;
			}	
			
			// The counter drops only for a listed window, so closing an unlisted one leaves
			// currDepth unchanged.
			if(NGUIController.instance.currDepth > 0 && NGUIController.instance.widgetList.Contains(this)) {
				NGUIController.instance.currDepth -= 10;
			}	
			if(NGUIController.instance.widgetList.Contains(this)) {
				NGUIController.instance.widgetList.Remove(this);
			}				
			
			//关闭遮罩
			if(NGUIController.instance.currDepth == 0){
				ShieldWidget.instance.Close();
			}else{
				if(NGUIController.instance.widgetList.Count > 0) {
					NGUIController.instance.SetLastWidgetTrigger(true);
				}
			}			
		}
	}
}
