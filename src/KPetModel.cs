/*
 * Builds a pet's visual. Awake instantiates the first clothes model under this transform, binds
 * the shared controller to its Animator and starts the Idle state. PlayAnimation drives the
 * Animator through one integer parameter whose values are the AnimatorState numbers.
 * changePetMateral swaps the material on one renderer of that model. The selected clothes index is
 * stored in KGameState under the category.
 */
using UnityEngine;

public class KPetModel : MonoBehaviour
{

    [HideInInspector]
    public static KPetModel Instance;

    public enum AnimatorState
    {
        Idle = 1,
        Run = 2,
        Skill = 3,
    }

    public string category;
    public string petName;

    public Material[] materials;

    private int _clothesIndex;
    /// <summary>
    /// The getter reads KGameState and the setter writes both the cache and the store, yet Awake
    /// always builds model 0.
    /// </summary>
    public int clothesIndex
    {
        get
        {
            return KGameState.GetInt(this.category);
        }
        set
        {
            _clothesIndex = value;
            KGameState.SetInt(this.category, _clothesIndex);
        }
    }

    public RuntimeAnimatorController controller;

    public GameObject[] clothesModels;
    [HideInInspector]
    public GameObject clothe;
    [HideInInspector]
    public Animator animator;
    [HideInInspector]
    public Transform back;

    private AnimatorState curAnimatorState;

    void Awake()
    {
        Instance = this;
        // clothesModels must be non-empty: the PlayAnimation call below uses animator, which is
        // assigned only here.
        if (clothesModels.Length > 0)
        {
            clothe = TransformUtils.Instantiate(clothesModels[0], transform);
            animator = clothe.GetComponent<Animator>();
            // AlwaysAnimate keeps the Animator updating while the pet is off-screen.
            animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            animator.runtimeAnimatorController = controller;

            animator.applyRootMotion = false;
        }
        PlayAnimation(AnimatorState.Idle, false);
    }

    public void changePetMateral(int index)
    {
        // For pet_1 the second renderer found in the model's hierarchy is changed, and for other
        // pets the first; index must be within materials.
        if (petName.Equals("pet_1"))
        {
            clothe.GetComponentsInChildren<Renderer>()[1].material = materials[index];

        }
        else
        {
            clothe.GetComponentsInChildren<Renderer>()[0].material = materials[index];

        }

    }

    /// <summary>
    /// Depth-first search that finishes each child's whole subtree before moving to the next
    /// sibling; the first match wins and parent itself is not compared.
    /// </summary>
    public Transform GetChildByName(Transform parent, string searchName)
    {
        if (parent == null)
        {
            return null;
        }
        foreach (Transform child in parent)
        {
            if (child.name == searchName)
            {
                return child;
            }
            Transform found = GetChildByName(child, searchName);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The parameter name is hashed once and reused on every call.
    /// </summary>
    static int petState = Animator.StringToHash("petState");
    public void PlayAnimation(AnimatorState playerState, bool force = false)
    {
        // Each state writes its enum value to petState: Idle 1, Run 2, Skill 3.
        switch (playerState)
        {
            case AnimatorState.Idle:
                animator.SetInteger(petState, (int)playerState);
                break;
            case AnimatorState.Run:
                animator.SetInteger(petState, (int)playerState);
                break;
            case AnimatorState.Skill:
                animator.SetInteger(petState, (int)playerState);
                break;

        }

    }

}
