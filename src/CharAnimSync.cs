/*
 * Mirrors a character's state onto an Animator. Awake finds Mortality, MovementBase and the
 * AttackBase components in children, and routes each attack's eAttack event to the Attack1,
 * Attack2 or Attack3 trigger according to its slot. OnEnable and OnDisable attach and detach the
 * Mortality events, which set the matching triggers and bools. Update feeds speed and grounding
 * every frame. Without an Animator the component logs an error and disables itself.
 */
using UnityEngine;

public class CharAnimSync : CGBehaviour {
	Mortality mortality;
	MovementBase movement;
	public Animator animator;
	AttackBase[] attacks;
	
	// Use this for initialization
	void Awake () {
		// Awake runs before OnEnable, so mortality is already cached when OnEnable subscribes. In
		// the error branch it stays null, and the guards in OnEnable and OnDisable skip
		// subscribing.
		if( animator ){
			mortality = GetComponent<Mortality>();
			movement = GetComponent<MovementBase>();
			attacks = GetComponentsInChildren<AttackBase>();
			// An attack whose slot is none of the three gets no handler.
			foreach( AttackBase attack in attacks ){
				if( attack.attackAnimation == AttackSlot.Attack1 ){
					attack.eAttack += HandleAttack1;
				}else if( attack.attackAnimation == AttackSlot.Attack2 ){
					attack.eAttack += HandleAttack2;
				}else if( attack.attackAnimation == AttackSlot.Attack3 ){
					attack.eAttack += HandleAttack3;
				}
			}
		}else{
			Debug.LogError( "CharAnimSync on "+this.gameObject.name+" has no Animator reference! Please connect an Animator or remove this component." );
			GetComponent<CharAnimSync>().enabled = false;
		}
	}
	
	void OnEnable(){
		if( mortality ){
			mortality.eDamaged += HandleeDamaged;
			mortality.eDied += HandleeDied;
			mortality.eExploded += HandleeExploded;
			mortality.eRecovered += HandleeRecovered;
			mortality.eStunned += HandleeStunned;
			mortality.eWasHealed += HandleeWasHealed;
		}
	}
	
	void OnDisable(){
		if( mortality ){
			mortality.eDamaged -= HandleeDamaged;
			mortality.eDied -= HandleeDied;
			mortality.eExploded -= HandleeExploded;
			mortality.eRecovered -= HandleeRecovered;
			mortality.eStunned -= HandleeStunned;
			mortality.eWasHealed -= HandleeWasHealed;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(movement){
			// The value passed is the squared speed of the whole velocity, vertical part included;
			// a velocity of (3,0,4) gives 25.
			animator.SetFloat( "HorizontalSpeed", Mathf.Abs(GetComponent<Rigidbody>().velocity.sqrMagnitude) );
			animator.SetFloat( "VerticalSpeed", GetComponent<Rigidbody>().velocity.y );
			animator.SetBool( "Grounded", movement.isGrounded );
		}
	}
	
	void HandleeWasHealed(){
		animator.SetTrigger( "Healed" );
	}
	
	void HandleeStunned(){
		animator.SetBool( "Stunned", true );
	}
	
	/// <summary>
	/// Recovering clears both Dead and Stunned, so it undoes either state.
	/// </summary>
	void HandleeRecovered(){
		animator.SetBool( "Dead", false );
		animator.SetBool( "Stunned", false );
	}
	
	void HandleeExploded(){
		animator.SetTrigger( "Exploded" );
	}

	void HandleeDied(){
		animator.SetBool( "Dead", true );
	}
	
	void HandleeDamaged(){
		animator.SetTrigger( "Hurt" );
	}

	void HandleAttack1(){
		animator.SetTrigger( "Attack1" );
	}

	void HandleAttack2(){
		animator.SetTrigger( "Attack2" );
	}

	void HandleAttack3(){
		animator.SetTrigger( "Attack3" );
	}
}
