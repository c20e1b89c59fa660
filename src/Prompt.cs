/// 车的提示

using UnityEngine;

/// <summary>
/// Keeps a marker on a fixed left or right screen edge and slides it up or down toward the
/// on-screen height of a followed object. Awake fixes the x position, computes the vertical bounds
/// and hides the sprite. Init sets the followed transform and shows the sprite. Close hides it
/// again. Each Update compares the screen y of the target, taken from the main camera, with the
/// marker's own screen y, taken from the UI camera, and damps the marker toward the bound on the
/// target's side. If no target is set, Update keeps trying to follow Boss.Instance.
/// </summary>
public class Prompt : MonoBehaviour
{
    //相对于camera的偏移
    public float heightMargin;  //上下偏移
    public float widthMargin;   //左右偏移

    public bool isLeft;     //是否在屏幕的左侧

    /// <summary>
    /// smoothTime and maxSpeed are passed straight to Mathf.SmoothDamp, and velocity carries its
    /// state between frames.
    /// </summary>
    public float smoothTime = 0.3f;
    /// <summary>
    /// Dead zone in screen pixels: gaps of minMinus or less leave the marker where it is.
    /// </summary>
    public float minMinus = 5.0f;
    public float maxSpeed = 0.5f;

    private float x;
    private float heightH;
    private float heightL;

    private Transform obj;

    private float velocity;

    private UISprite sprite;

    //设置跟随对象
    public void Init(Transform objT)
    {
        obj = objT;
        sprite.enabled = true;
    }

    public void Close()
    {
        sprite.enabled = false;
    }

    void Awake()
    {        
        // Example: widthMargin 30 gives x = 354, or -354 when isLeft is set.
        x = 384f - widthMargin;
        if (isLeft)
        {
            x = -x;
        }
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        // Example: heightMargin 50 gives a vertical band from 334 down to -334.
        heightH = 384f - heightMargin;
        heightL = -heightH;

        // Init and Close use this sprite, so they must not run before Awake.
        sprite = GetComponent<UISprite>();
        sprite.enabled = false;
    }

	void Start () 
    {

	}

    void Update()
    {
        if (obj != null)
        {
            Vector3 target = Camera.mainCamera.WorldToScreenPoint(obj.position);
            Vector3 self = KUiManager.Instance.UICamera.WorldToScreenPoint(transform.position);

            float y = transform.position.y;

            // Positive when the target is above the marker on screen.
            float minus = target.y - self.y;

            // The damping aims at a bound, not at the target's own y. The marker keeps moving
            // toward that edge while the gap exceeds minMinus, and the localPosition checks stop
            // it at the bound.
            if (Mathf.Abs(minus) > minMinus)
            {
                if (minus < 0)
                {
                    if (transform.localPosition.y > heightL)
				    {
                        y = Mathf.SmoothDamp(y, heightL, ref velocity, smoothTime, maxSpeed);
                    }
                }

                if (minus > 0)
                {
                    if (transform.localPosition.y < heightH)
                    {
                        y = Mathf.SmoothDamp(y, heightH, ref velocity, smoothTime, maxSpeed);
                    }
                }
            }

            transform.position = new Vector3(transform.position.x, y, transform.position.z);
        }
        else
        {
            if (Boss.Instance != null)
            {
                // With no target, this runs every frame until a Boss instance exists.
                Init(Boss.Instance.transform);
            }
        }
    }
}
