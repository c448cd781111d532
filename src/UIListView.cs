/*
 * Keeps a list of items made from itemPrefab under contentRect and stacks the active children top
 * to bottom by summing their heights. It forwards scroll changes, plus drag begin, move and end,
 * to one listener. Init fills scrollRect and contentRect from the ScrollRect when they are unset
 * and hooks onValueChanged once; adding items and clearing call Init first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 滚动列表：在 contentRect 下实例化 itemPrefab，自上而下排列，并把拖动报告给 OnScrollChangeListener
/// （y 为纵向归一化位置：拉过顶部时大于 1，推过底部时小于 0）。
/// 放在 ScrollRect 所在的对象上，拖动事件才会送到这里。
/// </summary>
public class UIListView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public ScrollRect scrollRect;
    public RectTransform contentRect;
    public GameObject itemPrefab;

    readonly List<GameObject> items = new List<GameObject>();
    /// <summary>
    /// When true, each add, remove and clear re-lays out the whole content.
    /// </summary>
    bool autoAlign = true;
    bool inited;
    OnScrollChangeListener scrollListener;

    public void Init()
    {
        if (inited)
        {
            return;
        }
        inited = true;
        if (scrollRect == null)
        {
            scrollRect = GetComponent<ScrollRect>();
        }
        if (contentRect == null)
        {
            contentRect = scrollRect.content;
        }
        // The listener is read at call time, so setting it later still takes effect.
        scrollRect.onValueChanged.AddListener(v =>
        {
            if (scrollListener != null)
            {
                scrollListener.OnScrollChange(v.x, v.y);
            }
        });
    }

    /// <summary>
    /// 开启时增删条目后自动重新排列（默认开启）。
    /// </summary>
    public void SetAutoAlign(bool auto)
    {
        autoAlign = auto;
    }

    public void SetOnScrollChangeListener(OnScrollChangeListener listener)
    {
        scrollListener = listener;
    }

    public GameObject AddItem()
    {
        return AddItem(-1, false);
    }

    /// <summary>
    /// 加在末尾（调用方的 index 都是 -1）；align 为 true 时立即排列（自动排列关闭时也排列）。
    /// </summary>
    public GameObject AddItem(int index, bool align)
    {
        Init();
        // The new item becomes the last sibling, so AlignVertical places it below every other
        // active child.
        GameObject item = Instantiate(itemPrefab, contentRect);
        // Activated in case the prefab is kept inactive as a template.
        item.SetActive(true);
        items.Add(item);
        if (align || autoAlign)
        {
            AlignVertical();
        }
        return item;
    }

    public void RemoveItem(GameObject item)
    {
        items.Remove(item);
        // Destroy 在帧末生效，先隐藏，免得这一帧内还参与排列
        item.SetActive(false);
        Destroy(item);
        if (autoAlign)
        {
            AlignVertical();
        }
    }

    public void ClearItems()
    {
        Init();
        // Destroyed entries read as null and are skipped.
        foreach (GameObject item in items)
        {
            if (item != null)
            {
                item.SetActive(false);
                Destroy(item);
            }
        }
        items.Clear();
        if (autoAlign)
        {
            AlignVertical();
        }
    }

    public void AlignVertical()
    {
        AlignVertical(0);
    }

    /// <summary>
    /// 按兄弟顺序自上而下排列 contentRect 下激活的子对象（条目和页脚），
    /// content 高度 = 子对象高度之和 + extraHeight。
    /// </summary>
    public void AlignVertical(float extraHeight)
    {
        float y = 0;
        // Walks every child of contentRect, not only items, in sibling order.
        foreach (Transform child in contentRect)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            RectTransform rect = (RectTransform)child;
            float height = rect.sizeDelta.y;
            // For two 100-high children with pivot y 0.5, the first gets anchored y -50 and the
            // second -150, so each top edge meets the previous bottom when anchored at the
            // content's top.
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -(y + height * (1 - rect.pivot.y)));
            y += height;
        }
        // Gives a height of 200 in that example, plus extraHeight, which lets callers leave room
        // below the last child.
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, y + extraHeight);
    }

    public void MoveTop()
    {
        // Zeroing velocity stops leftover inertia from moving the list off the set position.
        scrollRect.velocity = Vector2.zero;
        scrollRect.verticalNormalizedPosition = 1;
    }

    public void MoveEnd()
    {
        scrollRect.velocity = Vector2.zero;
        scrollRect.verticalNormalizedPosition = 0;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (scrollListener != null)
        {
            // Reports the position when the drag starts; during the drag, onValueChanged also
            // reports through OnScrollChange.
            scrollListener.OnScrollDragBegin(scrollRect.normalizedPosition.x, scrollRect.normalizedPosition.y);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (scrollListener != null)
        {
            scrollListener.OnScrollDrag(scrollRect.normalizedPosition.x, scrollRect.normalizedPosition.y);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (scrollListener != null)
        {
            scrollListener.OnScrollDragEnd(scrollRect.normalizedPosition.x, scrollRect.normalizedPosition.y);
        }
    }
}
