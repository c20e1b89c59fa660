/*
 * Flip-book animation that steps a UISprite through spriteArray once every delta rendered frames
 * and wraps back to the first name. When sizeSame is false, each frame is resized to the sprite's
 * pixel size.
 */
using UnityEngine;

/// <summary>
/// 这个东西no模板，只能手动扔序列帧了
/// </summary>
public class SequenceFrameController : MonoBehaviour
{
    public string[] spriteArray;
    public int delta;
    public bool sizeSame;

    private UISprite mySelf;
    private int index;

    void Awake()
    {
        mySelf = GetComponent<UISprite>();
    }

    void Start()
    {
        
    }

    void Update()
    {
        // delta must be non-zero, because a modulo by zero throws. With a delta of 3, the sprite
        // advances on every third frame.
        if (Time.frameCount % delta == 0)
        {
            mySelf.spriteName = spriteArray[index];
            if (!sizeSame)
            {
                mySelf.MakePixelPerfect();
            }

            index++;

            if (index == spriteArray.Length)
            {
                index = 0;
            }
        }
    }
}
