/*
 * Callbacks passing x and y on scroll change and on drag begin, drag and end.
 */
using UnityEngine;

public interface OnScrollChangeListener
{

    void OnScrollChange(float x, float y);

    void OnScrollDragBegin(float x, float y);
    void OnScrollDrag(float x, float y);
    void OnScrollDragEnd(float x, float y);
}
