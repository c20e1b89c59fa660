/*
 * One entry of a pet list. It switches the selection highlight, builds the pet's model under
 * petAnchor and orders its rendering against the bgW widget, and swaps between the locked "buy"
 * layout and the owned "upgrade" layout.
 */
using UnityEngine;

/// <summary>
/// 宠物详细界面宠物模型配置
/// </summary>
public class PetItem : MonoBehaviour {

    /// <summary>
    /// 购买按钮
    /// </summary>
    public GameObject buyButton;

    /// <summary>
    /// 升级按钮
    /// </summary>
    public GameObject upgradeButton;

    /// <summary>
    /// 宠物模型
    /// </summary>
    public Transform petAnchor;

    /// <summary>
    /// 宠物选中光效
    /// </summary>
    public GameObject selectT;

    /// <summary>
    /// 宠物选中按钮
    /// </summary>
    public GameObject selectButton;
    
    /// <summary>
    /// 宠物技能按钮
    /// </summary>
    public GameObject skillButton;

    /// <summary>
    /// 名字
    /// </summary>
    public UILabel petName;

    /// <summary>
    /// 全选购买按钮
    /// </summary>
    public GameObject allButton;

    public Transform bg;

    /// <summary>
    /// 宠物图标
    /// </summary>
    public UITexture pet;

    /// <summary>
    /// 未解锁的宠物图层
    /// </summary>
    public GameObject lockSprite;

    public Transform bgW;
    
    /// <summary>
    /// Selected entries show the highlight and the sprite named "1000"; unselected ones show
    /// "4000".
    /// </summary>
    public void SetSelect(bool selected) {
        selectT.SetActive(selected);
        var s = selected ? "1000" : "4000";
        bg.GetComponent<UISprite>().spriteName = s;
    }

    private GameObject itemModel;
    private KPetModel model;
    private string _petS;
    /// <summary>
    /// Replaces any earlier model, applies the material for its own clothesIndex and starts the
    /// idle animation.
    /// </summary>
    public void SetModel(string itemName) {
        if (itemModel != null) {
            GameObject.Destroy(itemModel);
        }
        itemModel = GameObject.Instantiate(KPetManager.Instance.GetPetModel(itemName)) as GameObject;
        this.model = itemModel.GetComponent<KPetModel>();
        model.changePetMateral(model.clothesIndex);
        model.PlayAnimation(KPetModel.AnimatorState.Idle, false);
        itemModel.transform.parent = petAnchor;
        // The anchor's position is copied, its y is set per pet and then written back: "pet_3"
        // uses scale 50 and y -170, all others scale 55 and y -100.
        var petPos = petAnchor.transform.localPosition;
        itemModel.transform.localPosition = Vector3.zero;
        itemModel.transform.localRotation = Quaternion.identity;
        if (!itemName.Equals("pet_3")) {
            itemModel.transform.localScale = new Vector3(55, 55, 55);
            petPos.y = -100;
        } else {
            itemModel.transform.localScale = new Vector3(50, 50, 50);
            petPos.y = -170;
        }
        
        petAnchor.transform.localPosition = petPos;
        petAnchor.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        var uiw = this.bgW.GetComponent<UIWidget>();
        // Updates the model's render queue against bgW's widget with the FRONT type, after the
        // model is parented and placed.
        NGUIUtils.RefreshRQByWidget(uiw, RenderQueueModifier.RenderType.FRONT, itemModel);
    }
    


    /// <summary>
    /// true shows the buy button and lock layer and hides upgrade and buy-all; false does the
    /// opposite. The argument is returned unchanged.
    /// </summary>
    public bool SetState(bool canbuy) {
        buyButton.SetActive(canbuy);
        upgradeButton.SetActive(!canbuy);
        allButton.SetActive(!canbuy);
        lockSprite.SetActive(canbuy);
        return canbuy;
    }
}
