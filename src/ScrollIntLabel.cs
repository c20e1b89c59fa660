/*
 * Shows an integer as a row of rolling digits. Awake clones the child UILabel into maxDigit Digit
 * objects laid out from the pivot and shifts the panel clip to match. Setting text to a new value
 * calls Refresh, which hides the unused leading slots and tells each visible Digit to move to its
 * digit. The direction is +1 when the value grew and -1 when it shrank. maxDigit must be set
 * before Awake runs.
 */
using UnityEngine;

public class ScrollIntLabel : MonoBehaviour
{
    private int m_text;
    public int text { 
        get{
            return m_text;
        }
        set{
            // Equal values are ignored, so setting the same number does not restart the animation.
            if (value != m_text)
            {
                m_text = value;
                Refresh();
            }
        }
    }

    public float scrollSpeed;
    public int maxDigit;
    public enum pivotEnum{
        left,
        right
    }
    public pivotEnum pivot;

    private int preText = 0;
    private Digit[] digitArr;

    private void Refresh()
    {
        int signedFactor = 1;
        // For example, going from 120 to 95 gives -1, and going from 95 to 120 keeps +1.
        if (preText > text)
        {
            signedFactor = -1;
        }

        preText = text;

        int intLength = IntLength(text);

        for (int i = 0; i < maxDigit; ++i)
        {
            // With maxDigit 5 and a value of 482, intLength is 3. Slots 0 and 1 are hidden, and
            // slots 2, 3 and 4 receive digit positions 1, 2 and 3, giving 4, 8 and 2.
            if (maxDigit - intLength > i)
            {
                digitArr[i].gameObject.SetActive(false);
            }
            else
            {
                digitArr[i].gameObject.SetActive(true);
                digitArr[i].Move(getIntByDigit(text, i - maxDigit + intLength + 1), signedFactor);
            }
        }
    }

    private void Awake()
    {
        digitArr = new Digit[maxDigit];
        UILabel uilabel = GetComponentInChildren<UILabel>();
        UIPanel panel = GetComponent<UIPanel>();

        Vector2 clipEnd = panel.clipOffset;
        switch (pivot)
        {
            case pivotEnum.left:
                // The clip is shifted by half the row width. The multiplication and division are
                // done in int before the cast to float.
                clipEnd.x = (float)(uilabel.width * maxDigit / 2);
                break;
            case pivotEnum.right:
                clipEnd.x = -(float)(uilabel.width * maxDigit / 2);
                break;
        }

        panel.clipOffset = clipEnd;

        for (int i = 0; i < maxDigit; ++i) {
            GameObject go = new GameObject();
            go.name = i.ToString();
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;

            digitArr[i] = go.AddComponent<Digit>();
            
            Vector3 relPos = Vector3.zero;
            switch(pivot){
                case pivotEnum.left:
                    relPos.x = uilabel.width * i;
                    break;
                case pivotEnum.right:
                    // With a right pivot, slot i sits at -(width × (maxDigit - i)), so the last
                    // slot ends one width left of the origin.
                    relPos.x = -(float)(uilabel.width * (maxDigit - i));
                    break;
            }

            go.transform.localPosition = relPos;
            digitArr[i].Create(uilabel.gameObject);

            // At start only the last slot, the ones digit, is visible.
            if (i == maxDigit - 1)
            {
                digitArr[i].gameObject.SetActive(true);
            }
            else
            {
                digitArr[i].gameObject.SetActive(false);
            }
            
        }

        // The template label is hidden once it has been copied into every slot.
        uilabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Wraps a digit into the 0 to 9 range, for example -3 becomes 7 and 13 becomes 3.
    /// </summary>
    public static void IntLinked(ref int i)
    {
        if (i <= -1)
        {
            i = 10 - Mathf.Abs(i) % 10;
        }
        else if (i >= 10)
        {
            i = i % 10;
        }
    }

    /// <summary>
    /// get the int length
    /// eg IntLength(0) == 1
    /// eg IntLength(-10) == 2
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    public static int IntLength(int i)
    {
        if (i > 0)
        {
            return (int)(Mathf.Log10(i) + 1);
        }
        else if (i < 0)
        {
            return (int)(Mathf.Log10(-i) + 1);
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// get the number at the digit
    /// eg getIntByDigit(1331,1) == 1
    /// eg getIntByDigit(1331,2) == 3
    /// eg getIntByDigit(1331,4) == 1
    /// eg getIntByDigit(1331,5) == 0
    /// </summary>
    /// <param name="i"></param>
    /// <param name="digit"></param>
    /// <returns></returns>
    public static int getIntByDigit(int i, int digit)
    {
        // Positions count from the left starting at 1. Any position beyond the length returns 0.
        int intLength = ScrollIntLabel.IntLength(i);
        if (intLength < digit)
        {
            return 0;
        }
        string str = i.ToString();
        char[] arr = str.ToCharArray();
        return arr[digit - 1] - '0';
    }
}
