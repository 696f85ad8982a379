using UnityEngine;


/// <summary>
/// Drives a legacy Animation component from two sources: movement state polled every frame, and
/// Mortality and attack events. Any clip left unassigned is simply skipped.
/// </summary>
public class CharAnimSyncLegacy : CGBehaviour
{
	//DECLARATIONS
	//Store Component Links
	private Mortality mortality;
	private MovementBase movement;
	private AttackBase[] attacks;
	
	//assign the animation component
	public Animation animationComponent;
	
	//Animation List
	public AnimationClip idle;
	public AnimationClip walk;
	public AnimationClip run;
	public AnimationClip jumpUp;
	public AnimationClip jumpAir;
	public AnimationClip jumpDown;
	public AnimationClip stunned;
	public AnimationClip dead;
	public AnimationClip healed;
	public AnimationClip exploded;
	public AnimationClip hurt;
	public AnimationClip recover;
	public AnimationClip attack1;
	public AnimationClip attack2;
	public AnimationClip attack3;

	//Animation Condition Settings
	public float minWalkingSpeed = 0.025f;
	public float minRunningSpeed = 15f;
	public float jumpThreshold = 0.5f;
	public float fallThreshold = 0.5f;

	//FUNCTIONS

	void Awake()
	{
		// Without an Animation component no links are stored and this script disables itself, so
		// no health events are ever subscribed.
		if(animationComponent)//make sure animation component is set
		{
			//Store a link to all useful script components
			mortality = GetComponent <Mortality>();
			movement = GetComponent <MovementBase>();
			attacks = GetComponentsInChildren<AttackBase>();
		
			//Listen for all attacks of each type, and attach a listener to start an animation if this script should handle it
			foreach(AttackBase attack in attacks)
			{
				// An attack set to any other slot gets no listener. Each attack maps to at most
				// one clip.
				if(attack.attackAnimation == AttackSlot.Attack1)
				{
					attack.eAttack += HandleAttack1;
				}
				else if (attack.attackAnimation == AttackSlot.Attack2)
				{
					attack.eAttack += HandleAttack2;
				}
				else if (attack.attackAnimation == AttackSlot.Attack3)
				{
					attack.eAttack += HandleAttack3;
				}
			}
		}
        else
        {
           Debug.LogError("CharAnimSyncLegacy on " + gameObject.name + " has no Animation component! You need to add one.");
           GetComponent<CharAnimSyncLegacy>().enabled = false; 
        }
	}
	
	void OnEnable()
	{
		//Set-Up Event Handling with Character Mortality
		if(mortality)
		{
			// Subscribed here and removed in OnDisable, so a disabled component ignores health
			// events. Awake runs first, so mortality is already set.
			mortality.eDamaged += HandleeDamaged;
			mortality.eDied += HandleeDied;
			mortality.eExploded += HandleeExploded;
			mortality.eRecovered += HandleeRecovered;
			mortality.eStunned += HandleeStunned;
			mortality.eWasHealed += HandleeWasHealed;
        }
	}
	
	void OnDisable()
	{
		//Clean-Up Event Handling with Character Mortality
		if(mortality)
		{
			mortality.eDamaged -= HandleeDamaged;
			mortality.eDied -= HandleeDied;
			mortality.eExploded -= HandleeExploded;
			mortality.eRecovered -= HandleeRecovered;
			mortality.eStunned -= HandleeStunned;
			mortality.eWasHealed -= HandleeWasHealed;
        }
	}

	void Update() {
		// Skipped at zero health so locomotion clips never replace the death clip.
		if(movement && mortality && mortality.currentHealth > 0) {
			//Get the squared velocity of the character
			float localVeloMag = Mathf.Abs(GetComponent<Rigidbody>().velocity.sqrMagnitude);

		    if (movement.isGrounded)
		    {
				//Set the speed of the animation based on players movement speed
				if(localVeloMag > minWalkingSpeed)
				{
		        	if (localVeloMag > minRunningSpeed)
		        	{
		        	    LoopAnimation(run);
		        	}
		        	else
		        	{
		        	    LoopAnimation(walk);
		       	 	}
		 		}
				else
				{
					LoopAnimation(idle);
				}
		    }
		    else
		    {
				//Check if the player is jumping or falling, or just mid air.
				if(GetComponent<Rigidbody>().velocity.y > jumpThreshold)
				{
					PlayAnimation(jumpUp);
				}
				else if(GetComponent<Rigidbody>().velocity.y < -fallThreshold)
				{
					PlayAnimation(jumpDown);
				}
				else
				{
					LoopAnimation(jumpAir);
				}
		    }
		}
	}

	/// <summary>
	/// Starts the clip only when it is not already playing. Used for states that are requested
	/// every frame.
	/// </summary>
	void LoopAnimation(AnimationClip anim)
	{
		//Check for no animation
		if(anim)
		{
			if(!animationComponent.IsPlaying(anim.name))//Need the check so it doesn't reset the loop
			{
				animationComponent.Play(anim.name);
			}
		}
	}

	/// <summary>
	/// Plays without checking. Used for one-off event clips.
	/// </summary>
	void PlayAnimation(AnimationClip anim)
	{
		//Check for no animation
		if(anim)
		{
			animationComponent.Play(anim.name);
		}
	}

	void HandleeWasHealed()
	{
		PlayAnimation(healed);
    }
	
	void HandleeStunned()
	{
    	PlayAnimation(stunned);
    }
	
	void HandleeRecovered()
	{
    	PlayAnimation(recover);
    }
	
	void HandleeExploded()
	{
    	PlayAnimation(exploded);
    }
	
	void HandleeDied()
	{
    	PlayAnimation(dead);
    }
	
	void HandleeDamaged()
	{
    	PlayAnimation(hurt);
    }
	
	void HandleAttack1()
	{
    	PlayAnimation(attack1);
    }
	
	void HandleAttack2()
	{
    	PlayAnimation(attack2);
    }
	
	void HandleAttack3()
	{
    	PlayAnimation(attack3);
    }
}
