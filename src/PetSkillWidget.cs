/*
 * Shows the skill icon, two description lines and a running 3D model for the pet held in the
 * static currentPet, which the caller sets before calling Open. Open fills the labels, replaces
 * any earlier model under petAnchor and scales the widget in from 1% of its size; Close scales it
 * out, and OnClose hides it.
 */
using UnityEngine;

public class PetSkillWidget : NGUIWidget
{
	public static PetSkillWidget instance;
	public static KItemPet currentPet;

	public UILabel skillContentLabel1;
	public UILabel skillContentLabel2;
	public UISprite skillSprite;
	public Transform petAnchor;
	public UITexture petT;

	private GameObject itemModel;
	private KPetModel model;
	
	private Vector3 _standardScale;
	
	public override void Open()
	{
		base.Open();
		Init();

		widget.SetActive(true);
		SetModel();
		widget.transform.localScale = _standardScale;
		iTween.ScaleFrom(widget, iTween.Hash(
			"x", 0.01f,
			"y", 0.01f,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutBack));
	}

	/// <summary>
	/// Needs petSkillDescription to hold at least two entries; with no current pet, the icon and
	/// labels keep their previous content.
	/// </summary>
	private void Init(){
		if (currentPet != null) {
			NGUIUtils.SetIcon(ref skillSprite, currentPet.petSkillIcon, true);           
			skillContentLabel1.text = currentPet.petSkillDescription[0];
			skillContentLabel2.text = currentPet.petSkillDescription[1];
		}
	}

	private void SetModel()
	{
		// Destroys the model from the last open, so the anchor holds one model at a time.
		if (itemModel != null){
			Destroy(itemModel);
		}  
		itemModel = Instantiate(KPetManager.Instance.GetPetModel(currentPet.itemName)) as GameObject;

		model = itemModel.GetComponent<KPetModel>();
		model.changePetMateral(model.clothesIndex);
		model.PlayAnimation(KPetModel.AnimatorState.Run,false);
	
		itemModel.transform.parent = petAnchor;

		// Copies the anchor's local position so that only its y is changed and written back below.
		Vector3 anchorPos = petAnchor.transform.localPosition;

		itemModel.transform.localPosition = Vector3.zero;
		itemModel.transform.localRotation = Quaternion.identity;

		// "pet_3" gets scale 70 with the anchor at y -120; every other pet gets scale 75 with the
		// anchor at y -115.
		if(!currentPet.itemName.Equals("pet_3")){
			itemModel.transform.localScale = new Vector3(75f,75f,75f);

			anchorPos.y = -115;
		}else{
			itemModel.transform.localScale = new Vector3(70f,70f,70f);
			
			anchorPos.y = -120;
		}
		petAnchor.transform.localPosition = anchorPos;

		// The anchor turns 120 degrees about the vertical axis, and the model, zeroed in the
		// anchor's local space, turns with it.
		petAnchor.localRotation = Quaternion.Euler(new Vector3(0,120,0));
	}

	void Start()
	{
		// The static instance and the standard scale are set in Start, so other code reaches this
		// widget only after its first frame.
		instance = this;
		_standardScale = widget.transform.localScale;
	}
	public override void Close()
	{
		base.Close();
		
		widget.transform.localScale = _standardScale;
		iTween.ScaleTo(widget, iTween.Hash(
			"x", 0.01f,
			"y", 0.01f,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeInBack,
			"oncomplete", "OnClose",
			"oncompletetarget", gameObject));
	}
	
	public void OnClose()
	{
		widget.SetActive(false);
	}
}
