/*
 * Runs a timed attack. Attack checks a cooldown, takes control from every ControlBase on the
 * parent for `duration` seconds and raises eAttack. After attackDelay it calls AttackAfterDelay,
 * which subclasses override to deliver the hit. The sphere collider is only read for its radius
 * and is then disabled. Start must run before Attack because it fills controls.
 */
using UnityEngine;

[RequireComponent (typeof(SphereCollider))]
public class AttackBase : CGBehaviour {
	public float duration = 0.5f;
	public float attackDelay = 0.2f;
	public FX attackFX;
	public AudioClip attackSFX;
	public int damage;
	public AttackSlot attackAnimation;
	public string[] hitTheseTags = new string[2] { "Enemy","Obstacle" };
	[HideInInspector] public float cooldown;
	[HideInInspector] public float attackRadius;
	[HideInInspector] public ControlBase[] controls;
		
	public delegate void OnAttack();
	public event OnAttack eAttack;

	public virtual void Start() {
		controls = transform.parent.gameObject.GetComponents<ControlBase>();
		attackRadius = GetComponent<SphereCollider>().radius;
		GetComponent<Collider>().enabled = false;
	}
	
	public virtual void Attack() {
		// cooldown holds the earliest time of the next attack; with duration 0.5 at time 3.0,
		// calls are ignored until after 3.5.
		if (Time.time > cooldown) {
			cooldown = Time.time + duration;
			
			if (controls.Length > 0) {
				foreach (ControlBase control in controls) {
					control.inControl = false;
				}
			}
			
			Invoke("ReturnControl",duration);
			AttackEvent();
			
			if (attackDelay > 0) {
				// Cancelling first leaves only one delayed hit pending instead of stacking a
				// second.
				CancelInvoke("AttackAfterDelay");
				Invoke("AttackAfterDelay",attackDelay);
			}
			else {
				AttackAfterDelay();
			}
		}
	}
	
	public virtual void AttackEvent() {
		if (eAttack != null) { eAttack(); }
	}
	
	public virtual void AttackAfterDelay() {
		SafeAudioPlay(attackSFX);
		attackFX.Emit();
	    if(eAttack != null) { eAttack(); }
	}
	
	public virtual void ReturnControl() {
		if (controls.Length > 0) {
			foreach (ControlBase control in controls) {
				control.inControl = true;
			}
		}		
	}
	
	/// <summary>
	/// Hits every collider in the sphere that has a Mortality component, whatever its tag.
	/// </summary>
	public virtual void DamageAll() {
		Collider[] colliders = Physics.OverlapSphere(transform.position,attackRadius);
		foreach (Collider col in colliders) {
			if (col.GetComponent<Mortality>()) {
				col.GetComponent<Mortality>().TakeDamage(damage);
				}
			}
	}
}
