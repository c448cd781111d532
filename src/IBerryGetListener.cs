/*
 * Callbacks receiving either a success string or an error message.
 */
using UnityEngine;

public interface IBerryGetListener {
	void OnResponse (string s);
	void OnErrorResponse (string error);
}
