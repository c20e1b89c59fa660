/*
 * Tracks the goals in collect mode for up to three item categories. Start sets the icons and
 * counts and hands the slot viewport positions to KFuncMagnet, or disables the widget outside
 * collect mode. Update then polls each item: on completion it shows the ok mark and hides the
 * count, on losing completion it reverses that, and when the remaining count rises it plays a
 * floating "-n" label. itemLockArr pauses this polling per item. OnCollected and Decrease set the
 * lock, while Add (from the second collect event) and DecreaseComplete clear it, so the label is
 * not updated between the two collect events.
 */
using UnityEngine;

public class CollectWidget : MonoBehaviour {
	
	public GameObject[] itemArr;
	public GameObject[] expArr;
	public UILabel[] labelArr;
	public GameObject[] itemIconArr;
	public GameObject[] okArr;
	public GameObject[] decreaseExp;
	
	public UILabel[] decreaseExpLabelArr;
	public UISprite[] decreaseExpIconArr;
	public UISprite[] decreaseExpBgArr;

	public float punchFactor;
	
	public float punchTime;
	public float collectScaleFactor;
	public float moveTime;
	public float okTime;
	public float decreaseTime;
	
	public Vector3 decreasePos;
	
	public GameObject collectFx;
	
	public Camera UICamera;
	
	private KGameMode.ItemInfo[] items;
	/// <summary>
	/// These per-item state arrays are sized three, and index i matches items[i], itemArr[i] and
	/// the other slot arrays.
	/// </summary>
	private int[] itemCount = new int[3];
	
	private bool[] itemLockArr = new bool[3];
	private bool[] completeFlagArr = new bool[3];
	
	void Complete(int i){
		completeFlagArr[i] = true;
		Reset(i);
		
		// The completion callback name is built from the index, so "Reset0" to "Reset2" must exist
		// for each slot.
		iTween.PunchScale(itemArr[i],iTween.Hash("x",punchFactor,"y",punchFactor,"time",punchTime,"oncomplete","Reset"+i,"oncompletetarget",gameObject));
		
		iTween.ScaleTo(okArr[i],iTween.Hash("x",1,"y",1,"time",okTime,"easeType",iTween.EaseType.easeOutBack));
		
		labelArr[i].gameObject.SetActive(false);
	}
	
	void Uncomplete(int i){
		completeFlagArr[i] = false;
		
		iTween.Stop(okArr[i]);
		
		// Shrinks the ok mark back to the same near-zero scale that Start gives it, so Complete's
		// ScaleTo up to 1 can play again.
		okArr[i].transform.localScale = new Vector3(0.01f,0.01f,1f);
		
		labelArr[i].gameObject.SetActive(true);
	}
	
	public void Add0(){
		Add(0);
	}
	
	public void Add1(){
		Add(1);
	}
	
	public void Add2(){
		Add(2);
	}
	
	public void Add(int i){
		iTween.PunchScale(itemArr[i],iTween.Hash("x",punchFactor,"y",punchFactor,"time",punchTime,"oncomplete","Reset"+i,"oncompletetarget",gameObject));
		
		TransformUtils.Instantiate(collectFx,itemArr[i].transform);
		
		// Clearing the lock lets Update resume tracking this item once the second collect event
		// arrives.
		itemLockArr[i] = false;
	}
	
	public void Reset(int i){
		iTween.Stop(itemArr[i]);
		itemArr[i].transform.localScale = Vector3.one;
	}
	
	public void Reset0(){
		Reset(0);
	}
	
	public void Reset1(){
		Reset(1);
	}
	
	public void Reset2(){
		Reset(2);
	}
	
	void OnEnable(){
		KCollection.CollectedEvent += OnCollected;
		
		KCollection.SecondCollectedEvent += RealCollected;
	}
	
	void OnCollected(string category,int index, int collcetCount){
		// An index of -1 is ignored.
		if(index != -1){
			itemLockArr[index] = true;
		}
	}
	
	void RealCollected(string category, int index){
		Add(index);
	}
	
	void Start(){
		if(KGameMode.Instance != null)
		{
			KGameMode.SubModeType type = KGameMode.Instance.subModeType;
			if (type == KGameMode.SubModeType.Collect)
			{
				if(KGameMode.Instance){
					items = KGameMode.Instance.itemInfos;
					// Viewport x is divided by the aspect ratio and z is zeroed before the
					// positions go to KFuncMagnet; entries for hidden slots are never written.
					Vector3[] positionArr = new Vector3[items.Length];
					for(int i=0;i<itemArr.Length;i++){
						// Slots beyond the level's item count are hidden; with two items,
						// itemArr[2] is switched off.
						if(i>items.Length-1){
							itemArr[i].SetActive(false);
						}else{
							positionArr[i] = UICamera.WorldToViewportPoint(itemArr[i].transform.position);
							positionArr[i].x /= NGUIController.aspectRatio;
							positionArr[i].z = 0f;
							UISprite iconSprite = itemIconArr[i].GetComponent<UISprite>();
							iconSprite.spriteName = items[i].category;
							decreaseExpIconArr[i].spriteName = items[i].category;
							decreaseExpIconArr[i].MakePixelPerfect();
							// A zero-duration tween makes the floating decrease label start fully
							// transparent.
							TweenAlpha.Begin(decreaseExp[i],0,0);
							iconSprite.MakePixelPerfect();
							okArr[i].transform.localScale = new Vector3(0.01f,0.01f,1f);
							itemCount[i] = items[i].RemainCount();
						}
					}
					KFuncMagnet.Instance.questPositions = positionArr;
				}
			}else
			{
				gameObject.SetActive(false);
			}
		}
	}
		
	void Update(){
		if(items!=null && items.Length>0){
			for(int i=0;i<items.Length;i++){
				// An unlocked item flips its completion state when that changes; otherwise a rise
				// in remaining count, say from 5 to 7, plays "-2" and the label is refreshed. A
				// locked item is refreshed only after KGameManager reports that play has stopped.
				if(itemLockArr[i] == false){				
					if(items[i].IsComplete() && completeFlagArr[i] == false){
						Complete(i);
					}else if(!items[i].IsComplete() && completeFlagArr[i] == true){
						Uncomplete(i);
					}else{
						if(items[i].RemainCount() > itemCount[i]){
							Decrease(i,items[i].RemainCount() - itemCount[i]);
						}
						itemCount[i] = items[i].RemainCount();
						labelArr[i].text = itemCount[i].ToString();
					}
				}else{
					if(!KGameManager.Instance.gamePlaying){
						if(items[i].IsComplete()){
							Complete(i);
						}else{
							itemCount[i] = items[i].RemainCount();
							labelArr[i].text = itemCount[i].ToString();
						}
						
					}
				}
			}
		}
	}
	
	void Decrease(int i,int count){
		decreaseExp[i].SetActive(true);
		// Restarting from the origin at full opacity, with iTween.Stop cancelling the previous
		// move, lets a new decrease interrupt one that is still in flight.
		decreaseExp[i].transform.localPosition = Vector3.zero;
		
		TweenAlpha.Begin(decreaseExpBgArr[i].gameObject,0,1f);
		TweenAlpha.Begin(decreaseExpIconArr[i].gameObject,0,1f);
		TweenAlpha.Begin(decreaseExpLabelArr[i].gameObject,0,1f);
		
		decreaseExpLabelArr[i].text = "-"+count;
		
		iTween.Stop(decreaseExp[i]);
		
		// The DecreaseComplete callback is chosen by index, so each slot has its own method to
		// clear its lock.
		iTween.MoveTo(decreaseExp[i],iTween.Hash("y",decreasePos.y,"time",decreaseTime,"easetype",iTween.EaseType.easeInQuad,"islocal",true,"oncomplete","DecreaseComplete"+i,"oncompletetarget",gameObject));
		
		TweenAlpha.Begin(decreaseExpBgArr[i].gameObject,decreaseTime,0f);
		TweenAlpha.Begin(decreaseExpIconArr[i].gameObject,decreaseTime,0f);
		TweenAlpha.Begin(decreaseExpLabelArr[i].gameObject,decreaseTime,0f);
		
		
		// The lock keeps Update from tracking this item until DecreaseComplete runs after
		// decreaseTime.
		itemLockArr[i] = true;
	}
	
	void DecreaseComplete0(){
		itemLockArr[0] = false;
		decreaseExp[0].SetActive(false);
	}
	
	void DecreaseComplete1(){
		itemLockArr[1] = false;
		decreaseExp[1].SetActive(false);
	}
	
	
	void DecreaseComplete2(){
		itemLockArr[2] = false;
		decreaseExp[2].SetActive(false);
	}
	
	void OnDisable(){
		KCollection.CollectedEvent -= OnCollected;
		
		KCollection.SecondCollectedEvent -= RealCollected;
	}
}
