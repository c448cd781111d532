/*
 * Lets a scroll view nested in another scroll view share drag input. Every drag is forwarded to
 * the outer anotherScrollRect, and each drag step enables only the rect whose direction matches
 * the step.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIDontChildButton : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public ScrollRect anotherScrollRect;
    public ScrollRect thisScrollRect;
    public bool thisIsUpAndDown = true;


    void Awake()
    {
        // GetComponentInChildren also checks this object itself.
        thisScrollRect = GetComponentInChildren<ScrollRect>();
    }

    /// <summary>
    /// Must run before dragging when anotherScrollRect is not set in the inspector.
    /// </summary>
    public void Init()
    {
        if (anotherScrollRect == null)
        {
            anotherScrollRect = GetComponentInParent<ScrollRect>();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        anotherScrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        anotherScrollRect.OnDrag(eventData);

        // An angle from up between 45 and 135 degrees means a mainly sideways step, e.g. delta
        // (10, 1) gives about 84. With thisIsUpAndDown true, such a step enables only the outer
        // rect, while a mostly vertical step enables only the inner one.
        float angle = Vector2.Angle(eventData.delta, Vector2.up);
        if (angle > 0 + 45 && angle < 180 - 45)
        {
            this.thisScrollRect.enabled = !thisIsUpAndDown;
            this.anotherScrollRect.enabled = thisIsUpAndDown;
        }
        else
        {
            this.anotherScrollRect.enabled = !thisIsUpAndDown;
            this.thisScrollRect.enabled = thisIsUpAndDown;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        anotherScrollRect.OnEndDrag(eventData);
        // Both rects are re-enabled so that the next drag starts unrestricted.
        this.anotherScrollRect.enabled = true;
        this.thisScrollRect.enabled = true;
    }
}
