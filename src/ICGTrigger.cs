/*
 * Declares a single DoTrigger callback for implementers.
 */
using UnityEngine;

public interface ICGTrigger {
	void DoTrigger();
}
