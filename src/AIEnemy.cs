/*
 * Runs an enemy as a small state machine driven by currentState. Each frame Update checks the
 * Mortality health: at zero or below it sets Dead, otherwise it branches on the state. Idle and
 * Walking scan a sphere for a collider tagged aggroTag and switch to Chasing when one is found.
 * Chasing faces the target and attacks with the melee or ranged attack picked in Start, or walks
 * toward it, and drops back to Walking when the target reference is lost. With wandering on,
 * StartWander re-schedules itself through Invoke to flip between Idle and Walking; OnEnable starts
 * that chain and subscribes to Mortality events, and OnDisable undoes both.
 */
using UnityEngine;

[RequireComponent(typeof(MovementNormal))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Mortality))]
public class AIEnemy : CGBehaviour
{
    [Header("State")]
    public EStates currentState = EStates.Idle;
	
	[Header("Wander")]
	public bool wandering = false;
	public float wanderDurationMin = 1f;
	public float wanderDurationMax = 5f;
	
	[Header("Temperament")]
	public float aggroRadius = 5.0f;
	public string aggroTag = "Player";
	public float rangedAttackDistance = 4f;
	public float meleeAttackDistance = 1f;
	
	Transform aggroTarget;

	Mortality myMortality;
	MovementNormal myMovement;
	
	[Header("Attack")]
	public AttackBase[] attacks;
	AttackMelee attackMelee;
	AttackRanged attackRanged;
	
	// Use this for initialization
	void Start () {
		// Find an Attack with the AttackMelee component attached to it
		foreach(AttackBase attack in attacks){
			// An entry that carries both components fills both slots; if several entries carry the
			// same type, the last one in the array wins.
			if( attack.GetComponent<AttackMelee>() ){
				attackMelee = attack.GetComponent<AttackMelee>();
			}
			if( attack.GetComponent<AttackRanged>() ){
				attackRanged = attack.GetComponent<AttackRanged>();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// If we're alive...
		if( myMortality.currentHealth > 0f ){
			if( currentState == EStates.Idle ){
				ScanForPlayer();
			}else if( currentState == EStates.Recovering || currentState == EStates.Dead ){
				// Do nothing here on purpose
			}else if( currentState == EStates.Walking ){
				ScanForPlayer();
				AutoWalk();
			}else if( currentState == EStates.Chasing ){
				if( aggroTarget ){
					MenaceTarget();
				}else{
					currentState = EStates.Walking;
					ScanForPlayer();
				}
			}
		}else{
			currentState = EStates.Dead;
		}
	}
	
	void AutoWalk(){
		myMovement.Move( transform.forward );
		// sqrMagnitude is never negative, so this only holds once the body has fully stopped; the
		// enemy then idles and, when wandering, re-rolls its behaviour half a second later.
		if( GetComponent<Rigidbody>().velocity.sqrMagnitude <= 0){
			currentState = EStates.Idle;
			if( wandering == true ){
				// Cancelling first keeps a single StartWander chain pending, since StartWander
				// re-invokes itself.
				CancelInvoke( "StartWander" );
				Invoke( "StartWander", 0.5f );
			}
		}
	}
	
	void ScanForPlayer(){
		// OverlapSphere returns every collider in range, this enemy's own included; only the tag
		// comparison below picks a target.
		Collider[] possibleTargets = Physics.OverlapSphere(transform.position, aggroRadius);
		int actualTargets = 0;
		foreach( Collider target in possibleTargets ){
			if( target.tag == aggroTag ){
				currentState = EStates.Chasing;
				aggroTarget = target.transform;
				actualTargets++;
				return; // XXX Conserve cycles - return early if we know we have a target
			}
		}
		// The early return above means reaching this point implies no tagged collider was in
		// range. Only a Chasing state is demoted; Idle and Walking are kept.
		if( actualTargets == 0 && currentState == EStates.Chasing ){
			currentState = EStates.Idle;
		}
		return;
	}
	
	void StartWander(){
		float decision = Random.Range( wanderDurationMin, wanderDurationMax );
		// The integer overload excludes its upper bound, so only 0 or 1 can be produced.
		currentState = (EStates)Random.Range(0,2); // Select between Idle (0) and Walking (1)
		if( currentState == EStates.Walking ){
			// The integer overload yields a turn of 0 to 179.
			myMovement.Turn( Random.Range(0,180) );
		}
		// decision, drawn above, is the delay before the next re-roll; with the defaults of 1 and
		// 5 that is between 1 and 5 seconds.
		Invoke( "StartWander", decision );
	}
	
	void MenaceTarget(){
		if( currentState == EStates.Recovering ){ return; }
		float dist = Vector3.Distance( transform.position, aggroTarget.position );
		// Facing the target first makes transform.forward point at it for the walk fallback below.
		LookAtY( aggroTarget );
		// Melee wins when both are in range. With the defaults of 1 and 4, a distance of 0.8
		// melees, 3 fires the ranged attack, and 6 walks forward.
		if( attackMelee && dist <= meleeAttackDistance ){
			attackMelee.Attack();
		}else if( attackRanged && dist <= rangedAttackDistance ){
			attackRanged.Attack();
		}else{
			myMovement.MoveForward( transform.forward );
		}
	}
		
	void OnEnable(){
		myMortality = GetComponent<Mortality>();
		myMovement = GetComponent<MovementNormal>();

		// Every handler added here is removed in OnDisable, so disabling and re-enabling the
		// component does not stack subscriptions.
		myMortality.eDied += HandleeDied;
		myMortality.eDamaged += HandleeDamaged;
		myMortality.eExploded += HandleeExploded;
		myMortality.eRecovered += HandleeRecovered;
		myMortality.eStunned += HandleeStunned;
		myMortality.eWasHealed += HandleeWasHealed;
		
		if( wandering == true ){
			StartWander();
		}
	}
	
	void OnDisable(){
		myMortality.eDied -= HandleeDied;
		myMortality.eDamaged -= HandleeDamaged;
		myMortality.eExploded -= HandleeExploded;
		myMortality.eRecovered -= HandleeRecovered;
		myMortality.eStunned -= HandleeStunned;
		myMortality.eWasHealed -= HandleeWasHealed;
		// OnEnable starts the wander again.
		CancelInvoke( "StartWander" );
	}
	
	void HandleeWasHealed(){
		
	}
	
	void HandleeStunned(){
		
	}
	
	void HandleeRecovered(){
		
	}
	
	void HandleeExploded(){
		
	}
	
	void HandleeDamaged(){
		
	}
	
	void HandleeDied(){
		
	}
}
