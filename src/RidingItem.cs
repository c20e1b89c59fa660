/*
 * Builds a pet and a cloud as children of this object from prefabs, and animates the cloud while
 * the item is active. Start instantiates both models and places them. While activeFlag is true,
 * Update drives the cloud's scale and height from a sine of Time.time. The activeFlag setter also
 * enables or disables the pet's Animator. Black swaps every renderer under the pet to
 * blackMaterial.
 */
using UnityEngine;

public class RidingItem : MonoBehaviour {

    public float speed = 1.0f;
    public float scaleFactor = 0.1f;
    public float YFactor = 10.0f;

    public Material blackMaterial;

    /// <summary>
    /// The base scale and position that Update multiplies by the sine terms.
    /// </summary>
    private Vector3 cloudInitS = new Vector3(39, 12.5f, 1);
    private Vector3 cloudInitP = new Vector3(0, 1.8f, -5);

    public GameObject petModel;
    public GameObject cloudModel;

    public Vector3 petInitS;
    public Vector3 petInitP;

    private bool m_active = false;

    private Animator animator;
    private GameObject pet;
    private GameObject cloud;

    /// <summary>
    /// Before Start has run, animator is null, so the setter only stores the value. When set true,
    /// it sets the state parameter KPlayer.majorStateHash to 1.
    /// </summary>
    public bool activeFlag
    {
        get
        {
            return m_active;
        }
        set
        {
            m_active = value;

            if (value)
            {
                if (animator)
                {
                    animator.enabled = true;
                    animator.SetInteger(KPlayer.majorStateHash, 1);
                }
            }
            else
            {
                if (animator)
                {
                    animator.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Depends on pet, so it must be called after Start.
    /// </summary>
    public void Black()
    {
        Renderer[] r = pet.GetComponentsInChildren<Renderer>();
        foreach(Renderer rr in r)
        {
            rr.material = blackMaterial;
        }

    }

	// Use this for initialization
	void Start () {
        pet = Instantiate(petModel) as GameObject;
        pet.transform.parent = transform;
        pet.transform.localPosition = petInitP;
        pet.transform.localScale = petInitS;

        cloud = Instantiate(cloudModel) as GameObject;
        cloud.transform.parent = transform;
        cloud.transform.localScale = cloudInitS;
        cloud.transform.localPosition = cloudInitP;

        animator = pet.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        if (activeFlag)
        {
            // Example: with speed 1, scaleFactor 0.1 and YFactor 10, sin ranges from -1 to 1. That
            // gives s from 0.9 to 1.1, a cloud x scale from 35.1 to 42.9, and a local y from -16.2
            // to 19.8. Time.time stops while timeScale is 0.
            float sin = Mathf.Sin(Time.time * speed);
            float s = sin * scaleFactor + 1;
            float y = sin * YFactor + 1;

            // Starting from Vector3.one keeps the z scale at 1, which matches cloudInitS.z.
            Vector3 sV = Vector3.one;
            sV.x = s * cloudInitS.x;
            sV.y = s * cloudInitS.y;
            cloud.transform.localScale = sV;

            Vector3 pV = cloudInitP;
            pV.y = y * cloudInitP.y;
            cloud.transform.localPosition = pV;
        }
	}
}
