/*
 * Declares a single OnTrigger callback for implementers.
 */
using UnityEngine;

public interface ICGAction {
	void OnTrigger();
}
