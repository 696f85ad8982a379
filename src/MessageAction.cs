/*
 * Sends the configured message to the target object when triggered; dontRequireReceiver decides
 * whether a missing receiver is tolerated or reported as an error.
 */
using UnityEngine;

public class MessageAction : CGBehaviour, ICGAction
{
	public GameObject target;
	public string message;
	public bool dontRequireReceiver = true;

	public void OnTrigger () {
		SendMessageOptions sMessage;
		if( dontRequireReceiver ){
			sMessage = SendMessageOptions.DontRequireReceiver;
		}else{
			sMessage = SendMessageOptions.RequireReceiver;
		}
		target.SendMessage( message, sMessage );
	}
}
