/*
 * A bomb that goes off once. It spawns its explosion effect, then, only if knockback is on,
 * damages, explodes, pushes and chain-detonates every collider within the knockback radius, and
 * finally destroys itself.
 */
using UnityEngine;

public class Bomb : DamageOnTouch {
	public GameObject explosionFX;
	private bool exploding;
	
	public override void HandleCollision() {
	  if (exploding == false) {
		    // Setting the flag before the loop stops re-entry, because chained bombs and this
		    // bomb's own collider inside the sphere call HandleCollision on it again.
		    exploding = true;
		    SafeInstantiate(explosionFX,transform.position,transform.rotation);
		    
		    // With knockback off, nothing nearby is damaged; the bomb only shows its effect and
		    // disappears.
		    if (knockback.useKnockback) {
      		Collider[] objectsInRange = Physics.OverlapSphere(transform.position,knockback.radius);
      		for (int i = 0; i < objectsInRange.Length; i++) {
					
					//DAMAGE OBJECTS (IF THEY CAN BE DAMAGED)		
					if (damage > 0) {
						for (float d = damage; d > 0; d--) {
							objectsInRange[i].gameObject.SendMessage("TakeDamage",SendMessageOptions.DontRequireReceiver);
							}						
						}
  	
  					//CAUSE THEM TO EXPLODE IF THEY HAVE EXPLODE EVENT
					objectsInRange[i].gameObject.SendMessage("Explode",SendMessageOptions.DontRequireReceiver);
						
					if (objectsInRange[i].GetComponent<Rigidbody>()) {
							objectsInRange[i].GetComponent<Rigidbody>().AddExplosionForce(knockback.power,transform.position,knockback.radius);
						}
					
					if (objectsInRange[i].GetComponent<Bomb>()) {
						objectsInRange[i].GetComponent<Bomb>().HandleCollision();
						}
		    	}
		  	}
		    SafeDestroy(gameObject);
		  }
	}
}
