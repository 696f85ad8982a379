/*
 * Declares a single OnPlayerInteract callback for implementers.
 */
using UnityEngine;

public interface ICGInteractive {
	void OnPlayerInteract();
}
