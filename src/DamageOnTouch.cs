/*
 * Damages tagged objects that touch it, through collision or trigger events, a per-frame overlap
 * sphere, or both. Every detection stores the contacted object in hit and calls HandleCollision.
 * That method applies one shared cooldown, sends one TakeDamage per damage point, and can stun and
 * push. Bomb overrides HandleCollision.
 */
using UnityEngine;

public class DamageOnTouch : CGBehaviour {
	public float damage = 1.0f;
	public string[] damageTheseTags = new string[2] { "Player", "Enemy" };
	public FX hitFX;
	public AudioClip hitSFX;
	public Knockback knockback;
	public DetectStyle collisionDetectionStyle;	
	public float overlapRadius = 3.0f;
	public float damageCooldown = 1.0f;
	/// <summary>
	/// Starting at 1.0 means nothing is damaged during the first second of play.
	/// </summary>
	private float damageTimer = 1.0f;
	[HideInInspector] public GameObject hit;
		
	public virtual void OnCollisionEnter(Collision hitObject) {
		// Contacts are not tag-filtered here; HandleCollision does that.
		if (collisionDetectionStyle == DetectStyle.OnCollision || collisionDetectionStyle == DetectStyle.Both) {
			hit = hitObject.gameObject;
			HandleCollision();	
		}

	}
	
	public virtual void OnTriggerEnter(Collider hitObject) {
		if (collisionDetectionStyle == DetectStyle.OnCollision || collisionDetectionStyle == DetectStyle.Both) {
			hit = hitObject.gameObject;
			HandleCollision();	
		}
	}
	
	void Update() {
		if (collisionDetectionStyle == DetectStyle.OverlapSphere || collisionDetectionStyle == DetectStyle.Both) {
			// This runs every frame, so the cooldown alone limits how often overlapping objects
			// take damage.
			Collider[] hitColliders = Physics.OverlapSphere(transform.position,overlapRadius);

			foreach (Collider col in hitColliders) {
				foreach (string overlapTag in damageTheseTags) {
					if (overlapTag == col.tag) {
			        	hit = col.gameObject;
						HandleCollision();
						}
					}
			}
		}
	}
		
	public virtual void HandleCollision() {
		
		// There is one timer for all targets: after one tagged object is hit, other tagged objects
		// are ignored until the cooldown ends.
		if (Time.time > damageTimer) {
			foreach (string damageTag in damageTheseTags) {
				
			    if (hit.tag == damageTag) {
			        // Only a hit on a tagged object starts the cooldown.
			        damageTimer = Time.time + damageCooldown;
			        
			        hitFX.Emit();
					SafeAudioPlay(hitSFX);
								
					if (damage > 0) {
						// The float countdown sends ceil(damage) messages: damage 2.5 sends three
						// (at 2.5, 1.5 and 0.5).
						for (float d = damage; d > 0; d--) {
							hit.SendMessage("TakeDamage",SendMessageOptions.DontRequireReceiver);
							}						
						}
					
			       	if (knockback.useKnockback) {
						hit.SendMessage("GetStunned",SendMessageOptions.DontRequireReceiver);
				    	if (hit.GetComponent<Rigidbody>()) {
				    		hit.GetComponent<Rigidbody>().AddExplosionForce(knockback.power,transform.position,knockback.radius);
				    		}
				    	}

			    	}
		    	}
		    }
	}
}
