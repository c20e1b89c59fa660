/*
 * Spawns the costume model selected for a character category and exposes its Animator and stat
 * bonuses. The chosen index is stored in KGameState under the category string. Awake reads it and
 * updates KConfig's roll-cloth flag when the stored roll category is 0. It then instantiates the
 * matching model under this transform and binds the shared controller to its Animator.
 * GetSuitGameObj builds a separate copy of any model the same way without touching this state.
 */
using UnityEngine;

public class KClothes : MonoBehaviour
{

    /// <summary>
    /// Per-suit stat bonuses, indexed in step with clothesModels.
    /// </summary>
    [System.Serializable]
    public class ClothesInfo
    {
        public float jumpIncrease;
        public float speedMaxIncrease;
        public float tumbleTimeIncrease;
        public float attractRadiusIncrease;

        public float extraScoreIncrease;
    }

    public string category;
    public string playerName;

    public RuntimeAnimatorController controller;

    public GameObject[] clothesModels;
    public ClothesInfo[] clothesInfos;

    private int _suitNumber;
    /// <summary>
    /// The getter reads KGameState directly, so it returns the stored value rather than the cached
    /// field; the setter writes both.
    /// </summary>
    public int suitNumber
    {
        get
        {
            return KGameState.GetInt(this.category);
        }
        set
        {
            _suitNumber = value;
            KGameState.SetInt(this.category, _suitNumber);
        }
    }

    private Animator _animatorObj;
    private GameObject _suitGameObj;
    private ClothesInfo _clothesInfo;

    public ClothesInfo clothesInfo
    {
        get
        {
            return _clothesInfo;
        }
    }

    public Animator animatorObj
    {
        get
        {
            return _animatorObj;
        }
    }

    public GameObject suitGameObj
    {
        get
        {
            return _suitGameObj;
        }
    }

    public GameObject GetSuitGameObj(int number)
    {
        // Returns null when there are no models or the index is at or past the end.
        if (clothesModels != null && clothesModels.Length > 0 && number < clothesModels.Length)
        {
            // Unlike the Awake path, this copy is not parented to this object.
            GameObject suit = Instantiate(clothesModels[number]) as GameObject;
            if (suit)
            {
                Animator suitanimatorObj = suit.GetComponent<Animator>();
                if (suitanimatorObj)
                {
                    // With root motion off, animations do not move the suit's transform, and the
                    // model's own controller is replaced by the shared one.
                    suitanimatorObj.applyRootMotion = false;
                    suitanimatorObj.runtimeAnimatorController = controller;
                }
            }
            return suit;
        }

        return null;
    }

    void Awake()
    {
        int rollClothCategory = KGameState.GetInt("rollClothCategory");
        int rollClothNum = KGameState.GetInt("rollClothNum");

        // Falls back to suit 0 when nothing is stored for the category.
        _suitNumber = KGameState.GetInt(category, 0);

        if (rollClothCategory == 0)
        {
            // Matches when rollClothNum equals 5 minus the suit index, e.g. suit 2 matches
            // rollClothNum 3.
            if (KConfig.Instance.onTryonCloth && KPlayerManager.Instance.majorPlayerKey == KConfig.Instance.rollClothPlayer && (5 - _suitNumber) == rollClothNum)
            {
                KConfig.Instance.isOnRollCloth = true;
            }
            else
            {
                KConfig.Instance.isOnRollCloth = false;
            }
        }

        // An out-of-range index leaves clothesInfo, suitGameObj and animatorObj null.
        if (_suitNumber < clothesModels.Length)
        {
            // clothesInfos must be at least as long as clothesModels for this lookup.
            _clothesInfo = clothesInfos[_suitNumber];

            _suitGameObj = TransformUtils.Instantiate(clothesModels[_suitNumber], transform);
            if (_suitGameObj)
            {
                _animatorObj = _suitGameObj.GetComponent<Animator>();
                if (_animatorObj)
                {
                    _animatorObj.applyRootMotion = false;
                    _animatorObj.runtimeAnimatorController = controller;
                }
            }
        }
    }
}
