/*
 * Melee version of the delayed hit: it checks every collider within the attack radius and matches
 * its tag against hitTheseTags. A matching collider gets effects, one TakeDamage message per
 * damage point and, if enabled, an explosion push on its Rigidbody.
 */
using UnityEngine;

[RequireComponent (typeof(SphereCollider))]
public class AttackMelee : AttackBase {
	public bool splashDamage;
	public Knockback knockbackAttack;

	public override void AttackAfterDelay () {
		Collider[] colliders = Physics.OverlapSphere(transform.position,attackRadius);

		foreach (Collider col in colliders) {
			foreach (string tag in hitTheseTags) {
			    if (col.tag == tag) {
			        
			        SafeAudioPlay(attackSFX);
					attackFX.Emit();
					
					// With damage 3, three parameterless TakeDamage messages are sent, and each
					// removes one point on an Attackable.
					for (int i = Mathf.RoundToInt(damage); i > 0; i--) {
			        	col.gameObject.SendMessage("TakeDamage",SendMessageOptions.DontRequireReceiver);
						}
			            	
					if (col.GetComponent<Rigidbody>() && knockbackAttack.useKnockback) {
			           	col.GetComponent<Rigidbody>().AddExplosionForce(knockbackAttack.power,transform.position,knockbackAttack.radius);
					}
					
					// Without splash damage only the first matching collider in range is hit.
					if (splashDamage == false) { 
						return;
					}
				}
			}  
		}
	}
}
