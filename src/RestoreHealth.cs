/*
 * Pickup action run through OnTrigger. Unless already used, it plays its effect and sound and
 * sends one RestoreHealth message per heal point to the Player-tagged object or to
 * targetIfNoPlayer. It then marks itself used if one-time, can hide its renderer and collider, and
 * can destroy itself.
 */
using UnityEngine;

public class RestoreHealth : CGBehaviour,ICGAction {
	public bool restorePlayerHealth = true;
	public GameObject targetIfNoPlayer;
	public int healAmount = 1;
	public bool oneTimeUse = true;
	[HideInInspector] public bool used = false;
	public bool hideAfterUse = true;
	public bool destroyAfterUse = true;
	public FX healFX;
	public AudioClip healSFX;
	
	public void OnTrigger () {
		if (used == false) {
			healFX.Emit();
			SafeAudioPlay(healSFX);
	    //SEND EVERY HEAL MESSAGE SEPARATELY
			for (int h = healAmount; h > 0; h--) {
		    	if (restorePlayerHealth == true) {
			    	FindPlayer().gameObject.SendMessage("RestoreHealth",SendMessageOptions.DontRequireReceiver);
			    }
		    	else {
		    		targetIfNoPlayer.SendMessage("RestoreHealth",SendMessageOptions.DontRequireReceiver);
		   		}
   			}
    	}

    	// These steps run on every call, even when used has already blocked the heal.
    	if (oneTimeUse == true) {
    		used = true;
    		}
    	if (hideAfterUse == true) {
			if (GetComponent<Renderer>()) {
    			GetComponent<Renderer>().enabled = false;
    			}
    		// Disabling the collider keeps the hidden pickup from being touched again.
    		if (GetComponent<Collider>()) {
    			GetComponent<Collider>().enabled = false;
    			}
    		}

    	if(destroyAfterUse == true) {
    		SafeDestroy(gameObject);
    		}
    	}
}
