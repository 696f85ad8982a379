/*
 * A thrown projectile. Start pitches it randomly between pitchMin and pitchMax and gives its
 * Rigidbody one impulse along forward, leaving flight to physics. The first collision or trigger
 * contact damages a tagged object once per rounded damage point and can stun it. Every contact
 * ends the throw through Finish, which hides all children except the hit effect and destroys the
 * object after destroyDelay.
 */
using UnityEngine;

public class ProjectileArc : CGBehaviour {
	public float damage = 1f;
	public float destroyDelay = 1f;
	public bool stunTarget = true;
	public float throwForce = 1000;
	public float pitchMin = -20f;
	public float pitchMax = -50f;
	public string[] hitTheseTags = new string[2] { "Enemy","Obstacle" };
	public bool hitAnything = false;
	public FX hitEffect;
	public AudioClip attackSFX;
	
	public void OverrideTags(string[] newTags) {
		hitTheseTags = newTags;
	}
	
	void Start () {
		// A negative x rotation tilts forward upward, so -30 launches about 30 degrees above
		// horizontal.
		transform.Rotate(Random.Range(pitchMin,pitchMax),0,0);
	    // Impulse mode applies the whole force at once as an instant velocity change, scaled by
	    // mass.
	    GetComponent<Rigidbody>().AddForce(transform.forward * throwForce,ForceMode.Impulse);
	}
	
	void OnCollisionEnter ( Collision other ) {
	    HandleCollision(other.collider);
	}
	
	void OnTriggerEnter ( Collider other ) {
        HandleCollision(other);
	}
	
	void HandleCollision ( Collider other ) {
	 	foreach (string tag in hitTheseTags) {
		    if (other.tag == tag) {
		    	
		        for (int i = Mathf.RoundToInt(damage); i > 0; i--) {
		        	other.gameObject.SendMessage("TakeDamage",SendMessageOptions.DontRequireReceiver);
					}
					
			    if (stunTarget) {
			    	other.gameObject.SendMessage("GetStunned",SendMessageOptions.DontRequireReceiver);	
				}
            	
		        // Stopping at the first matching tag keeps duplicate entries in hitTheseTags from
		        // dealing damage twice.
		        break;
			    }
	
			}
		
		// Any contact, tagged or not, ends the throw.
		// Disabling the collider stops later contacts from damaging again.
		GetComponent<Collider>().enabled = false;
		Finish();
	}
	
	void Finish () {
		Transform[] children = GetComponentsInChildren<Transform>();
		
		foreach (Transform child in children) {
			if (child != transform
			&& child != hitEffect.particleSystem.transform) {
				child.gameObject.SetActive(false);
			}
		}
		
		hitEffect.Emit();
		SafeAudioPlay(attackSFX);
		DestroyInSeconds(destroyDelay);
	}

}
