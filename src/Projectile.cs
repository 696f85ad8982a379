/*
 * A projectile that flies straight. Each physics step it checks overlaps and moves forward at
 * speed, until it hits or travels more than maxDistance from where it spawned. A hit sends
 * TakeDamage once per rounded damage point. Finish stops flight, hides every child except the hit
 * effect's particle system, plays the effect and sound, and schedules destruction after
 * destroyDelay.
 */
using UnityEngine;

public class Projectile : CGBehaviour {
	public float speed = 6f;
	public float damage = 1;
	public float destroyDelay = 1f;
	public float maxDistance = 10f;
	public bool inFlight = true;
	public float collisionSize = 0.2f;
	public string[] hitTheseTags = new string[2] { "Enemy","Obstacle" };
	public bool hitAnything = false;
	public FX hitEffect;
	public AudioClip attackSFX;
	private Vector3 startPos;
	
	
	public void OverrideTags(string[] newTags) {
		hitTheseTags = newTags;
	}
	
	void Start () {
		// This spawn point is the reference for the maxDistance check.
		startPos = transform.position;
	}
	
	void FixedUpdate () {
		if (inFlight) {
			
	    if (Vector3.Distance(startPos, transform.position) > maxDistance) { 
				Finish();
				return;
	 
			}

			CheckCollision();
			transform.Translate(Vector3.forward * speed * Time.deltaTime);
		}
	}
	
	void CheckCollision () {
		Collider[] colliders = Physics.OverlapSphere(transform.position,collisionSize);
		
		foreach (Collider col in colliders) {

			// When hitAnything is false only tagged colliders count; when true, the first
			// overlapped collider of any tag is hit.
			if (hitAnything == false) { 
				foreach (string tag in hitTheseTags) {
				    if (col.tag == tag) {
				        // Rounding sets the message count: damage 1.6 sends two, while 0.4 rounds
				        // to zero and deals no damage.
				        for (int i = Mathf.RoundToInt(damage); i > 0; i--) {
				        	col.gameObject.SendMessage("TakeDamage",SendMessageOptions.DontRequireReceiver);
							}
				            	
				        // The first hit ends the pass, so Finish runs once.
				        Finish();
				        return;
					    }
					}    
					
				
			} 
			else {
					for (int i = Mathf.RoundToInt(damage); i > 0; i--) {
				        	col.gameObject.SendMessage("TakeDamage",SendMessageOptions.DontRequireReceiver);
				        	}
				        	
				    Finish();
				    return;
				    
				}
		}
	}
	
	void Finish () {
		inFlight = false;
		
		// GetComponentsInChildren includes the root itself, which is why the check excludes
		// transform.
		Transform[] children = GetComponentsInChildren<Transform>();
		
		foreach (Transform child in children) {
			// The hit effect's particle system stays active so its Emit below is still visible.
			if (child != transform
			&& child != hitEffect.particleSystem.transform) {
				child.gameObject.SetActive(false);
			}
		}
		
		hitEffect.Emit();
		SafeAudioPlay(attackSFX);
		// The delay gives the effect and sound time to play before the object is removed.
		DestroyInSeconds(destroyDelay);
	}
}
