/*
 * Callbacks for window create, enable, disable and refresh events.
 */
using UnityEngine;

public interface OnWindowEventListener
{

    void OnCreateEvent();
    void OnWindowEanbleEvent();
    void OnWindowDisableEvent();
    void OnRefershEvent();
}
