using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Horizontal paging for the ScrollRect on the same object, whose content holds one child per
/// page. A drag that ends between pages settles on the nearest one.
/// </summary>
public class MyScrollSnap : MonoBehaviour, IEndDragHandler
{
    private ScrollRect ScrollRectThis => GetComponent<ScrollRect>();

    private int PageCount => ScrollRectThis.content.childCount;

    /// <summary>
    /// The page nearest to the scroll position, 0 for the first page.
    /// </summary>
    public int NowPage
    {
        get
        {
            if (PageCount <= 1)
            {
                return 0;
            }
            float position = Mathf.Clamp01(ScrollRectThis.horizontalNormalizedPosition);
            return Mathf.RoundToInt(position * (PageCount - 1));
        }
    }

    public void ReturnToFirstPage()
    {
        ScrollRectThis.horizontalNormalizedPosition = 0f;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ScrollRectThis.horizontalNormalizedPosition = PageCount <= 1 ? 0f : (float)NowPage / (PageCount - 1);
    }
}
