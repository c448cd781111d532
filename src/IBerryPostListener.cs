/*
 * Success and error callbacks, plus GetParams supplying string key-value pairs.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IBerryPostListener {
	void OnResponse (string s);

	void OnErrorResponse (string error);

	Dictionary<string, string> GetParams ();
}
