/*
 * Shows the child of content at the given index and hides the rest; an out-of-range page hides
 * them all.
 */
using UnityEngine;

/// <summary>
/// 翻页视图：content 的每个子对象是一页，Move 只显示指定的那一页。
/// </summary>
public class UIViewPager : MonoBehaviour
{
    public RectTransform content;

    public void Move(int page)
    {
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(i == page);
        }
    }
}
