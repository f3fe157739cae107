/*
 * Turns a ScrollRect into a pager that snaps its content so one child sits in the middle of the
 * view. UpdateChildPos reads the layout group on the content and records, for each child, the
 * content offset that centres that child. OnEndDrag picks the nearest recorded offset, and
 * GoToIndex jumps to a chosen one. Each frame, Update eases the content toward that target until
 * it is within 0.01. OnDrag cancels the easing so the user's drag wins. The shared state is
 * _targetPos and _centering, and UpdateChildPos must run before any snap because an empty list
 * gives nothing to snap to.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/**
 * A slider-like snapping scroll rect.
 */
public class GUIScrollRectSnap : UnityEngine.MonoBehaviour, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Receives the index of the child that was snapped to or chosen.
    /// </summary>
    public delegate void OnCenterHandler(int centerChild);

    /// <summary>
    /// Copied onto the ScrollRect when UpdateChildPos finds a supported layout group.
    /// </summary>
    public ScrollRect.MovementType movementType;
    /**
     * How fast we "snap" to the child. Higher numbers are faster.
     */
    public float centerSpeed = 10.0f;

    /// <summary>
    /// Called when a child has been selected
    /// </summary>
    public event OnCenterHandler onCenter;

    /// <summary>
    /// Direction of motion
    /// If you're going DirectionType.Horizontal and your children are on top of one another, well your funeral...
    /// </summary>
    public GUIScrollRect.DirectionType dirType = GUIScrollRect.DirectionType.Horizontal;

    /// <summary>
    /// Content offsets, one per child, in child order. These are x values for a grid or horizontal
    /// layout and y values for a vertical layout, so dirType must name the same axis.
    /// </summary>
    private List<float> _childrenPos = new List<float>();
    private ScrollRect _scrollView;
    private UnityEngine.Transform _container;
    /// <summary>
    /// The offset Update is easing toward. It is only meaningful while _centering is true.
    /// </summary>
    private float _targetPos;
    private bool _centering;

    /// <summary>
    /// Set to the snapped index by GoToIndex and by the end of a drag.
    /// </summary>
    public int currentIndex = 0;

    /// <summary>
    /// If there is no ScrollRect, _container stays null, and every other method here then fails on
    /// first use.
    /// </summary>
    private void Awake()
    {
        _scrollView = GetComponent<ScrollRect>();
        if (_scrollView == null)
        {
            UnityEngine.Debug.LogError("CenterOnChild: No ScrollRect");
            return;
        }

        _container = _scrollView.content;
    }

    /// <summary>
    /// Rebuilds _childrenPos. Call it again whenever the children, their sizes or the view size
    /// change.
    /// </summary>
    public void UpdateChildPos()
    {
        //实现立即更新grid布局

        Canvas.ForceUpdateCanvases();//如果不调用这个，直接设置_container 的position 会有问题
        // The list is cleared before the checks, so content with no supported layout group leaves
        // it empty.
        _childrenPos.Clear();
        var grid = _container.GetComponent<GridLayoutGroup>();
        if (grid != null)
        {
            _scrollView.movementType = movementType;

            var scrollRect = _scrollView.GetComponent<RectTransform>().rect;
            // Example: view width 600, cell width 100 and spacing 20 give 250 here, then 130, 10
            // and -110 for the next cells. Each step moves the content left by one cell plus its
            // spacing.
            var posX = scrollRect.width * 0.5f - grid.cellSize.x * 0.5f;//第一个位置, 顶部对齐

            _childrenPos.Add(posX);

            // This loop adds one entry per child beyond the first, inactive ones included, so
            // every child gets a slot.
            for(int i = 0; i < _container.childCount - 1; ++i)
            {
                posX -= grid.cellSize.x + grid.spacing.x;
                _childrenPos.Add(posX);
            }
            return;
        }
        var horizontalLayout = _container.GetComponent<HorizontalLayoutGroup>();
        if (horizontalLayout != null)
        {
            _scrollView.movementType = movementType;
            if (_container.childCount > 0)
            {
                // Only active children count here, because inactive ones take no space in a
                // HorizontalLayoutGroup.
                List<Transform> actived = new List<Transform>();
                for (int i = 0; i < _container.childCount; ++i)
                {
                    if (_container.GetChild(i).gameObject.activeSelf)
                    {
                        actived.Add(_container.GetChild(i).gameObject.transform);
                    }
                }
                if (actived.Count == 0)
                {
                    return;
                }

                var scrollRect = _scrollView.GetComponent<RectTransform>().rect;
                // The first offset depends on the first active child's own width. Later steps
                // subtract each preceding child's width, so mixed widths still centre.
                var posX = scrollRect.width * 0.5f - actived[0].GetComponent<RectTransform>().sizeDelta.x * 0.5f;//第一个位置, 顶部对齐

                _childrenPos.Add(posX);

                for (int i = 0; i < actived.Count - 1; ++i)
                {
                    posX -= actived[i].GetComponent<RectTransform>().sizeDelta.x + horizontalLayout.spacing;
                    _childrenPos.Add(posX);
                }
            }
        }

            // This branch is not skipped after a horizontal layout, so content carrying both
            // groups gets entries for both in one list.
            var verticalLayout  = _container.GetComponent<VerticalLayoutGroup>();
            if (verticalLayout != null)
            {
                _scrollView.movementType = movementType;
                if (_container.childCount > 0)
                {
                    // For a vertical layout the content moves up to reveal lower children, so the
                    // y offsets grow. Example: child height 80, view height 400 and spacing 10
                    // give -160, then -70, 20 and so on.
                    var posY = _container.GetChild(0).GetComponent<RectTransform>().sizeDelta.y * 0.5f -
                               _scrollView.GetComponent<RectTransform>().rect.height * 0.5f;//第一个位置, 顶部对齐
                    _childrenPos.Add(posY);
                    for (int i = 0; i < _container.childCount - 1; ++i)
                    {
                        posY += _container.GetChild(i).GetComponent<RectTransform>().sizeDelta.y + verticalLayout.spacing;
                        _childrenPos.Add(posY);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only while a snap is pending, and touches only the axis chosen by dirType.
        /// </summary>
        private void Update()
        {
            if (_centering)
            {
                if (dirType == GUIScrollRect.DirectionType.Horizontal)
                {
                    var pos = _container.localPosition;
                    // Lerp's t is centerSpeed * deltaTime. At 10 and a 0.016 s frame that is 0.16,
                    // so each frame closes 16% of the remaining gap. A t of 1 or more makes Lerp
                    // clamp and jump straight to the target.
                    pos.x = UnityEngine.Mathf.Lerp(_container.localPosition.x, _targetPos, centerSpeed * UnityEngine.Time.deltaTime);
                    _container.localPosition = pos;
                    // Without this cut-off the exponential approach would never settle. Clearing
                    // the flag also stops the content being forced every frame.
                    if (UnityEngine.Mathf.Abs(_container.localPosition.x - _targetPos) < 0.01f)
                    {
                        _centering = false;
                    }
                }
                else
                {
                    var pos = _container.localPosition;
                    pos.y = UnityEngine.Mathf.Lerp(_container.localPosition.y, _targetPos, centerSpeed * UnityEngine.Time.deltaTime);
                    _container.localPosition = pos;
                    if (UnityEngine.Mathf.Abs(_container.localPosition.y - _targetPos) < 0.01f)
                    {
                        _centering = false;
                    }
                }
            }
        }

        /// <summary>
        /// When the drag is done, trigger our 'snap to closest' operation
        /// </summary>
        /// <param name="eventData"></param>
        public void OnEndDrag(PointerEventData eventData)
        {
            // FindClosestPos also fires onCenter and updates currentIndex, so a drag's end reports
            // its choice at once, before the motion finishes.
            _centering = true;

            if (dirType == GUIScrollRect.DirectionType.Horizontal)
            {
                _targetPos = FindClosestPos(_container.localPosition.x);
            }
            else
            {
                _targetPos = FindClosestPos(_container.localPosition.y);
            }
        }
        /// <summary>
        /// While dragging, we want to stop any snap that may be going on
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(PointerEventData eventData)
        {
            // Cleared on every drag step, so a snap still in progress cannot pull against the
            // finger.
            _centering = false;
        }

        /// <summary>
        /// Go to specific index
        /// </summary>
        /// <param name="index">Index.</param>
        public void GoToIndex(int index)
        {
            // index must be a valid position in _childrenPos, which is only filled after
            // UpdateChildPos. onCenter fires right away, not when the motion arrives.
            _centering = true;
            _targetPos = _childrenPos[index];

            if (onCenter != null)
            {
                onCenter(index);
            }
            
            currentIndex = index;
        }

        //****************
        //Private methods
        //****************
        float FindClosestPos(float currentPos)
        {
            // Linear search for the recorded offset nearest the current one.
            int closestIndex = 0;
            float closestPos = 0;
            float distance = float.PositiveInfinity;

            for (int i = 0; i < _childrenPos.Count; ++i)
            {
                var childPos = _childrenPos[i];
                float testDist = UnityEngine.Mathf.Abs(childPos - currentPos);
                // Strict less-than keeps the earlier child when two are equally near.
                if (testDist < distance)
                {
                    distance = testDist;
                    closestPos = childPos;
                    closestIndex = i;
                }
            }

            var activeChild = _container.GetChild(closestIndex).gameObject;

            // The chosen index is reported here, as a side effect of the lookup.
            if (onCenter != null)
            {
                onCenter(closestIndex);
            }

            currentIndex = closestIndex;

            return closestPos;
        }
    }
