/*
 * Fires an AttackRanged on a repeating timer in one of three modes. It can fire always, while an
 * aggroTag object is inside this object's trigger, or while the aggroTag target is within
 * aggroRange. Each mode schedules PerformAttack after startAttackingAt and then every attackEvery
 * seconds, checking IsInvoking so two schedules never run. The real firing rate is also capped by
 * AttackRanged's cooldown.
 */
using UnityEngine;

public class RangedTurret : CGBehaviour {
	public float startAttackingAt = 5f;
	public enum AttackStyle { alwaysAttacking,attackInsideTrigger,attackInsideRange }
	public AttackStyle attackStyle;
	public AttackRanged attackRanged;	
	public float attackEvery = 2f;
	public float aggroRange = 10f;
	public string aggroTag = "Player";
	private Transform target;
	
	void Start () {
		if (attackStyle == AttackStyle.alwaysAttacking) {
			InvokeRepeating("PerformAttack", startAttackingAt, attackEvery);
		} 
		
		if(attackStyle == AttackStyle.attackInsideRange) {
			// The target is looked up once here and reused by Update.
			target = GameObject.FindWithTag(aggroTag).transform;
		}
	}
	
	void Update () {
		if (attackStyle == AttackStyle.attackInsideRange) {
			if (target) {
				if (Vector3.Distance(target.position,transform.position) < aggroRange) {
			    	if (!IsInvoking("PerformAttack")) {
			    		// Each return into range restarts the initial delay; with startAttackingAt
			    		// 5, the turret waits another 5 seconds before firing.
			    		InvokeRepeating("PerformAttack", startAttackingAt, attackEvery);
					}
				}
				else {
					CancelInvoke("PerformAttack");
				}
			}
		}
		
		else if (attackStyle == AttackStyle.alwaysAttacking) {
			// Start already schedules the attack in this mode, so this only restarts the timer if
			// something cancelled it.
			if (!IsInvoking("PerformAttack")) {
				InvokeRepeating("PerformAttack", startAttackingAt, attackEvery);
			}
		}
	}
	
	void OnTriggerEnter(Collider who) {
		if (attackStyle == AttackStyle.attackInsideTrigger) {
			if (who.tag == aggroTag && !IsInvoking("PerformAttack")) {
			    InvokeRepeating("PerformAttack", startAttackingAt, attackEvery);
			}
		}
	}
	
	void OnTriggerExit(Collider who) {
		if (attackStyle == AttackStyle.attackInsideTrigger) {
			// Leaving the trigger stops firing; re-entering starts again after the full initial
			// delay.
			if (who.tag == aggroTag && IsInvoking("PerformAttack")) {
			    CancelInvoke("PerformAttack");
			}
		}
	}
	
	void PerformAttack() {
		attackRanged.Attack();
	}
}
