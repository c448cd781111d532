/*
 * Callbacks for page movement with a Vector2 value and for move end.
 */
using UnityEngine;

public interface OnPageChangeListener {

    void OnPageMoveEnd(int position);

    void OnPageMove(int postion,Vector2 value);

}
