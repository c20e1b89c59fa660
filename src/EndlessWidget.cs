/*
 * Keeps the endless-mode health bar in step with KGameMode. Each frame the slider shows hP over
 * characterHp, the fill sprite changes with the ratio, and a dot effect tracks the end of the bar.
 * Start disables the object outside endless mode. PlayAddFx and PlayReduceFx each spawn one effect
 * on the bar, replacing any earlier one of the same kind.
 */
using UnityEngine;

public class EndlessWidget : MonoBehaviour {
	
	public static EndlessWidget instance;
	public UISlider slider;
	public UISprite sliderSprite;
	
	public GameObject dotFx;

	public GameObject addFx;
	public GameObject reduceFx;
	public UISprite spriteBg;
	public Transform KdotFx;
	private Vector3 dotPos;
	private GameObject fx;
	private GameObject add;
	private GameObject reduce;
	private Vector3 position;


	// Use this for initialization
	void Start () {
		instance = this;
		// Deactivating here before any Update keeps Update, which reads KGameMode.Instance, from
		// running in other modes.
		if(KGameMode.Instance!=null){

			KGameMode.ModeType modeType = KGameMode.Instance.modeType;
			switch (modeType) {
				case KGameMode.ModeType.EndLess:
					Init();
					break;
				default:
					this.gameObject.SetActive(false);
					break;
			}
		}else{
			this.gameObject.SetActive(false);
		}


	}
	void Init(){

		sliderSprite.spriteName="lBlood";
		slider.value=1.0f;
		//获取位置
		dotPos=sliderSprite.transform.localPosition;
		//修改坐标系到父级，否则粒子特效显示不出来
		KdotFx.localPosition=dotPos;
		//实例化
		fx=TransformUtils.Instantiate(dotFx, KdotFx);
	}

	public void PlayAddFx(){
		// Destroying the previous instance keeps at most one add effect alive.
		if (add) {
			Destroy(add);
		}
		add = TransformUtils.Instantiate(addFx, sliderSprite.transform);
		
		Vector3 config = add.transform.localPosition;
		config.y = dotPos.y - 2;
		add.transform.localPosition = config;	
		NGUIUtils.RefreshRQByWidget(spriteBg.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, add);
	}
	public void PlayReduceFx(){
		if (reduce) {
			Destroy(reduce);
		}
		reduce= TransformUtils.Instantiate(reduceFx, sliderSprite.transform);
		
		Vector3 config = reduce.transform.localPosition;
		config.y = dotPos.y - 2;
		reduce.transform.localPosition = config;	
		NGUIUtils.RefreshRQByWidget(spriteBg.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, reduce);	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(fx!=null){
			position=KdotFx.localPosition;
			// Puts the dot at the end of the fill: a value of 0.5 on a 400-wide sprite places it
			// 200 + 292 units right of dotPos.
			position.x   =dotPos.x+(slider.value*sliderSprite.width+292);
			position.y=dotPos.y+1.5f;
			fx.transform.localPosition=position;

			// The dot hides when the bar is empty or full.
			if(slider.value==0||slider.value==1){
				fx.SetActive(false);
			}else{
				fx.SetActive(true);
			}	

		}



		
		// Health above characterHp clamps to a full bar. With a maximum of 100 and hP of 35, the
		// ratio is 0.35 and the sprite is "mBlood"; below 20 it becomes "sBlood".
		if (KGameMode.Instance.hP > KGameMode.Instance.characterHp)
		{
			slider.value = 1.0f;
		} else {
			slider.value = KGameMode.Instance.hP/KGameMode.Instance.characterHp;
		}
		
		if(KGameMode.Instance.hP>= KGameMode.Instance.characterHp*0.5f){
			sliderSprite.spriteName="lBlood";
		}else if (KGameMode.Instance.hP < KGameMode.Instance.characterHp * 0.5f && KGameMode.Instance.hP >= KGameMode.Instance.characterHp *0.2f) {
			sliderSprite.spriteName="mBlood";
		} else {
			sliderSprite.spriteName="sBlood";
		}

	}
}
