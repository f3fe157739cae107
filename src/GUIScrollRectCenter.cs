/*
 * Computes, for each child of a ScrollRect's content, the content position that centers that
 * child, and jumps to one of them on request. UpdateChildPos must run after the layout changes and
 * before GoToIndex. It forces a canvas update, then fills the position list from whichever layout
 * group the content has: grid, horizontal or vertical. GoToIndex writes the stored value straight
 * into the content's local x or y, as chosen by dirType, with no animation.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GUIScrollRectCenter : MonoBehaviour
{
    ScrollRect _scrollView;            // ScrollView控件

    Transform _container;              // 子物体容器

    List<float> _childrenPos = new List<float>();           // 记录每个子物体的坐标

    float _targetPos;                                           // 滚动需要到达的位置

    public ScrollRect.MovementType movementType = ScrollRect.MovementType.Clamped;// 是否可滚动
    public GUIScrollRect.DirectionType dirType = GUIScrollRect.DirectionType.Horizontal;

    void Awake()
    {
        // 获取ScrollView的各个组件
        _scrollView = GetComponent<ScrollRect>();

        // Without a ScrollRect, _container stays null and later calls fail.
        if (_scrollView == null)
        {
            Debug.LogError("CenterOnChild: No ScrollRect");
            return;
        }
        _container = _scrollView.content;
    }

    /// <summary>
    /// 布局是异步更新的所以这个应该提供手动更新
    /// </summary>
    public void UpdateChildPos()
    {
        // Brings layout sizes up to date before they are read.
        Canvas.ForceUpdateCanvases();

        _childrenPos.Clear();
        var gridLayout = _container.GetComponent<GridLayoutGroup>();
        if (gridLayout != null)
        {
            // The chosen movement type is applied only when a supported layout group is found.
            _scrollView.movementType = movementType;
            // 记录子物体的排布坐标
            var rt = _scrollView.GetComponent<RectTransform>().rect;
            // 起始坐标为 ： ScrollView宽度的一半 - 子物体宽度的一半
            float startPos = rt.width / 2 - gridLayout.cellSize.x / 2;
    
            _childrenPos.Add(startPos);
    
            // The grid counts every child, active or not; for example, view width 600, cell 100
            // and spacing 20 give positions 250, 130 and 10.
            for (int i = 0; i < _container.childCount - 1; i++)
            {
                // 子物体位置 = 上一个子物体位置 - （子物体宽度 + 子物体间的间距）
                startPos -= (gridLayout.cellSize.x + gridLayout.spacing.x);
    
                _childrenPos.Add(startPos);
            }
            // The grid branch returns, so it takes precedence over the other layouts.
            return;
        }
        var horizontalLayout = _container.GetComponent<HorizontalLayoutGroup>();
        if (horizontalLayout != null)
        {
            _scrollView.movementType = movementType;
            if (_container.childCount > 0)
            {
                // 保存子物体有效 否则transform中有些null child
                List<Transform> childrenList = new List<Transform>();
                // Only active children count; with none, there are no positions.
                for (int i = 0; i < _container.childCount; i++)
                {
                    if (_container.GetChild(i).gameObject.activeSelf)
                    {
                        childrenList.Add(_container.GetChild(i).gameObject.transform);
                    }
                }
                if (childrenList.Count == 0)
                {
                    return;
                }
                var rt = _scrollView.GetComponent<RectTransform>().rect;
                // 起始坐标为 ： ScrollView宽度的一半 - 子物体宽度的一半
                float startPos = rt.width / 2 - childrenList[0].GetComponent<RectTransform>().sizeDelta.x / 2;

                _childrenPos.Add(startPos);

                // Each step subtracts the width of the child being passed, so children of mixed
                // widths are handled.
                for (int i = 0; i < childrenList.Count - 1; i++)
                {
                    // 子物体位置 = 上一个子物体位置 - （子物体宽度 + 子物体间的间距）
                    startPos -= (childrenList[i].GetComponent<RectTransform>().sizeDelta.x + horizontalLayout.spacing);

                    _childrenPos.Add(startPos);
                }
            }
        }

        // The horizontal branch does not return, so a vertical group is checked as well.
        var verticalLayout = _container.GetComponent<VerticalLayoutGroup>();
        if (verticalLayout != null)
        {
            _scrollView.movementType = movementType;
            if (_container.childCount > 0)
            {
                // 限制高度  
                // 子物体 - rect
                float height = _container.childCount * _container.GetChild(0).GetComponent<LayoutElement>().preferredHeight + (_container.childCount - 1) * verticalLayout.spacing - _scrollView.GetComponent<RectTransform>().rect.height;
                // 起始坐标为 布局起始为上 子物体的起始坐标
                float startPos = _container.GetChild(0).GetComponent<RectTransform>().sizeDelta.y * 0.5f - _scrollView.GetComponent<RectTransform>().rect.height * 0.5f;
                // height is the scroll range (content height minus view height) and requires a
                // LayoutElement on each child. Each position is clamped to 0..height: five
                // 100-high children with spacing 10 and a view of 300 give height 240, and
                // positions -100→0, 10, 120, 230, 340→240.
                _childrenPos.Add(Mathf.Clamp(startPos, 0, height));

                for (int i = 0; i < _container.childCount - 1; i++)
                {
                    // 子物体位置 = 上一个子物体位置 + （子物体高度 + 子物体间的间距）
                    startPos += (_container.GetChild(i).GetComponent<LayoutElement>().preferredHeight + verticalLayout.spacing);
                    _childrenPos.Add(Mathf.Clamp(startPos, 0, height));
                }
            }
        }
    }
    /// <summary>
    /// 这个效果比较写死了 可以考虑不用这个
    /// </summary>
    public void GoToIndex(int index)
    {
        // index must lie within the list built by the last UpdateChildPos call.
        _targetPos = _childrenPos[index];

        // dirType alone picks the axis, independent of which layout filled the list.
        if(dirType == GUIScrollRect.DirectionType.Horizontal)
        {
            Vector3 pos = _container.localPosition;
            pos.x = _targetPos;
            _container.localPosition = pos;
        }else
        {
            Vector3 pos = _container.localPosition;
            pos.y = _targetPos;
            _container.localPosition = pos;
        }
    }
}
