/*
 * Quits the running application when triggered; the call has no effect inside the editor.
 */
using UnityEngine;

public class QuitApplication : MonoBehaviour, ICGAction
{
	public void OnTrigger(){
		Application.Quit();
	}
}
