/*
 * Shows page dots and a marker for the current page. The first child holds maxPageCount dot icons.
 * The second child is the marker, placed under the icon of the current page.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPageBar : MonoBehaviour
{
    public int maxPageCount = 5;
    protected List<Transform> pageIcons;
    protected Transform currentPageIcon;

    private void Awake()
    {
        pageIcons = new List<Transform>();

        // The first child must have at least maxPageCount children, or GetChild throws here.
        var pageBar = transform.GetChild(0);
        for (var i = 0; i < maxPageCount; i++)
        {
            pageIcons.Add(pageBar.GetChild(i));
        }

        currentPageIcon = transform.GetChild(1);
    }

    private int mCurrentPage;
    private int mPageCount;

    public int pageCount
    {
        get { return mPageCount; }
        set
        {
            mPageCount = value;
            // Shows the first mPageCount icons and hides the rest, up to maxPageCount.
            for (var i = 0; i < maxPageCount; i++)
            {
                if (i >= mPageCount)
                {
                    GameUtility.SetActiveSelf(pageIcons[i].gameObject, false);
                }
                else
                {
                    GameUtility.SetActiveSelf(pageIcons[i].gameObject, true);
                }
            }

            // Re-applies the current page so the marker follows changes to the count. If that page
            // is now out of range, the setter ignores it and the marker stays where it was.
            currentPage = mCurrentPage;
        }
    }

    public int currentPage
    {
        get { return mCurrentPage; }
        set
        {
            // Pages are 1-based. Values outside 1 to min(pageCount, maxPageCount) are dropped
            // without changing anything. For example, with pageCount 3, setting 2 puts the marker
            // under pageIcons[1].
            if (value > 0 && value <= pageCount && value <= maxPageCount)
            {
                mCurrentPage = value;
                var target = pageIcons[mCurrentPage - 1];
                GameUtility.AddChild(target.gameObject, currentPageIcon.gameObject, true);
                // Zeroing the anchoredPosition puts the marker on its anchor point within its new
                // parent.
                currentPageIcon.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            }
        }
    }
}
