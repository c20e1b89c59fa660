/*
 * Lets the player swipe to switch the selected character. Drag handlers are attached to
 * FingerGestures only while the component is enabled. A drag counts only if it starts inside a
 * world-space box offset from this object. On release, a horizontal swipe picks the neighbouring
 * entry in players, scrolls scrollView and tells SkillsUpgradWidget to select that player, so
 * players must be in the same order as the scroll view.
 */
using UnityEngine;

/// <summary>
/// 实际作为ui中的那个btn来使用的
/// </summary>
public class SkillSelectCharactor : MonoBehaviour
{
    public float dragOffSet = 0.15f;

    public Transform[] players;
    private float beginX;
    float XIndex;
    int dragFingerIndex = -1;
    int index;
    Transform myTransform;
	Vector3 startPos;
    Vector3 myWordPos;
    Vector2 myPos;
    bool flag;
    int selectIndex;
    public UIScrollView scrollView;
    
	
    void Awake()
    {
        myTransform = transform;
        myPos = new Vector2(myTransform.localPosition.x, myTransform.localPosition.y);
        myWordPos = GetWorldPos(myPos);
    }

    void Start()
    {
    }

    Vector3 GetWorldPos(Vector2 screenPos)
    {
        Camera cam = Camera.main;
        // The depth is the z distance from the camera to this object, so the point lands on the
        // object's plane.
        return cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, Mathf.Abs(transform.position.z - cam.transform.position.z)));
    }

    void FingerDragBegin(int fingerIndex, Vector2 fingerP, Vector2 startP)
    {
        dragFingerIndex = fingerIndex;
        startPos = GetWorldPos(fingerP);
        // A drag is accepted only when it starts between 0.3 and 1.1 world units right of this
        // object and between 0.5 and 1.5 units above it.
        if (startPos.x < myWordPos.x + 0.3f || startPos.x > myWordPos.x + 1.1f || startPos.y < myWordPos.y + 0.5f || startPos.y > myWordPos.y + 1.5f)
        {
            flag = false;
            return;
        }
        beginX = fingerP.x;
        flag = true;
    }

    void FingerDragMove(int fingerIndex, Vector2 fingerP, Vector2 delta)
    {
        if (fingerIndex == dragFingerIndex)
        {
            // XIndex is the horizontal distance from the drag start, in screen pixels.
            XIndex = fingerP.x - beginX;
        }
    }
    void FingerDragEnd(int fingerIndex, Vector2 fingerP)
    {
        if (fingerIndex == dragFingerIndex)
        {
            dragFingerIndex = -1;
            // A swipe right of more than 1 pixel selects the previous player (-1). A swipe left
            // selects the next one (+1).
            if (XIndex > 1)
            {
                selectIndex = -1;
            }
            else if (XIndex < -1)
            {
                selectIndex = 1;
            }
            else
            {
                selectIndex = 0;
            }

            // If no player matches the selected name, index keeps the value from the previous
            // drag.
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].name == SkillsUpgradWidget.instance.selectedPlayer)
                {
                    index = i;
                }
            }

            // The scroll happens before the edge check, so at either end the view still scrolls
            // even though the selection stays the same.
            if (flag && !BuyNoticeWidget.instance.widget.activeSelf)
            {
                scrollView.Scroll(-1 * selectIndex * dragOffSet);
            }

            // Stops index plus selectIndex from going past either end of players.
            if (index == 0 && XIndex > 1 || index == players.Length - 1 && XIndex < -1)
            {
                return;
            }

            if (selectIndex != 0 && flag && !BuyNoticeWidget.instance.widget.activeSelf)
            {
                SkillsUpgradWidget.instance.SetPlayer(players[index + selectIndex].name, true, false);
            }
        }
    }

    /// <summary>
    /// Handlers are attached and removed in pairs, so a disabled object receives no drag events.
    /// </summary>
    void OnEnable()
    {
        FingerGestures.OnFingerDragBegin += FingerDragBegin;
        FingerGestures.OnFingerDragMove += FingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerDragEnd;
    }

    void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= FingerDragBegin;
        FingerGestures.OnFingerDragMove -= FingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerDragEnd;
    }
}
