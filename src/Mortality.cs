using UnityEngine;

/// <summary>
/// Health stays in 0..maxHealth. Events feed animation, sound and particles, and stuns turn off
/// every ControlBase on the object.
/// </summary>
public class Mortality : CGBehaviour {

    [HideInInspector]
    public ControlBase[] controls;
    private AIEnemy aiEnemy;
	
	//stun settings
	public bool isStunned;
	public FX stunFX;

	//Events
	//list of events that occur in the mortality component, used to connect particle fx, sound, animation, etc.
    public delegate void Damaged();
    public event Damaged eDamaged;//setup the event "Damaged"
    public delegate void Exploded();
    public event Exploded eExploded;//setup the event "Explodes"
	public delegate void WasStunned();
    public event WasStunned eStunned;//setup the event "WasStun"
	public delegate void UnStunned();
    public event UnStunned eRecovered;//setup the event "Recovers"
	public delegate void WasHealed();
    public event WasHealed eWasHealed;//setup the event "Healed"
	public delegate void Died();
    public event Died eDied;//setup the event "dies"
	
	//Fall Damage
	[Header("Fall Damage")]
	public bool takesFallDamage = false;
	public float fallDamageVelocity = 70;//default fall damage velocity that causes damage 
	public float fallDamageAmount = 1;//default fall damage amount
	
	//Death
	[Header("Death")]
	public bool destroyOnDeath = false;
	public float destroyDelay = 1;//the amount of seconds after getting destroyed that this really gets destroyed
	
	//Health
	[Header("Health")]
	public float currentHealth = 3;
	public float maxHealth = 3;
	
	[Header("Stun")]
	public float defaultStunDuration = 1;//default stun duration. If not time is given in function call, stun lasts this long
	
	
	//Functions:
	
	public virtual void Start()
	{
		//Update array of all possible component that inherit from control base to see what actually exists for this object
		controls = GetComponents<ControlBase>();
		aiEnemy = GetComponent<AIEnemy>();
	}
	
	public virtual void HitGround(float hitVelocity)
	{
		//this function is called by the movement script to detect when there is a hit with the ground.
		//check if this mob takes fall damage, and if fall damage was above a set treshold
		if (takesFallDamage && fallDamageVelocity < hitVelocity) 
		{
			TakeDamage(fallDamageAmount);
		}	
	}
	
	/// <summary>
	/// Example: health 3 and change -5 clamps to 0 and calls Die. Any change that leaves health at
	/// 0 calls Die again.
	/// </summary>
	public virtual void ChangeHealth(float change)
	{
		//Increase or Decrease the current Health
		//apply change
		currentHealth += change;
		//limit the upper and lower bounds of health from min = 0 to max = maxHealth
		currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);
		//Check if health is 0 and call the death state.
		if (currentHealth <= 0)
		{
			Die();
		}
	}
	
	public virtual void TakeDamage()
	{
		// Ignored at zero health so the death sequence is not repeated.
		if(currentHealth > 0)
		{
			//change by constant -1, for mobs that take one hit to die
			ChangeHealth(-1);
			// Raised after ChangeHealth, so a lethal hit raises eDied before eDamaged.
			if(eDamaged != null){eDamaged();}//call damaged event, for animation, sound, particles
		}
	}
	
	public virtual void TakeDamage(float amount)
	{
		if(currentHealth > 0)
		{
			//change by settable amount
			ChangeHealth(-amount);
			if(eDamaged != null){eDamaged();}//call damaged event, for animation, sound, particles
		}
	}
	
	public virtual void Explode()
	{
		//kills mob instantly
		if(eExploded != null){eExploded();}//call exploded event, for animation, sound, particles
		//take max damage
		TakeDamage(maxHealth);
	}
	
	public virtual void Explode(float damage)
	{
		if(eExploded != null){eExploded();}//call exploded event, for animation, sound, particles
		//take set damage
		TakeDamage(damage);
	}
	
	public virtual void GetStunned()
	{
		// Ignored while stunned, so the timer is never stacked. stunFX must be assigned.
		if(!isStunned)
		{
			stunFX.Emit();
			isStunned = true;
			if(eStunned != null){eStunned();}//call stunned event, for animation, sound, particles
			if (controls.Length > 0)
			{
			    foreach (ControlBase control in controls)
			    {
			        control.inControl = false;
			        control.canMove = false;
			    }
			}
			if(aiEnemy)
			{
				aiEnemy.currentState = EStates.Recovering;
			}
			//use generic invoke to make a call to the function that restores control and recovers from being stunned.
			Invoke("RestoreControl", defaultStunDuration);
		}
	}
	
	public virtual void GetStunned(float seconds)
	{
		//same as getstunned, but length can be defined by parameters.
		isStunned = true;
		if(eStunned != null){eStunned();}//call stunned event, for animation, sound, particles
		if (controls.Length > 0)
		{
		    foreach (ControlBase control in controls)
		    {
		        control.inControl = false;
				// inControl is false anyway, so the base loops stop calling GetInput whatever
				// canMove says.
				control.canMove = true;
		    }
		}
		if(GetComponent<ControlButtons>())
		{
			GetComponent<ControlButtons>().canMove = false;//make an exception so the player can still turn around but it the angle is locked
		}
		if(aiEnemy)
		{
			aiEnemy.currentState = EStates.Recovering;
		}
		//use generic invoke to make a call to the function that restores control and recovers from being stunned.
		CancelInvoke("RestoreControl");//a newer stun replaces the time left of an earlier one
		Invoke("RestoreControl", seconds);
	}
	
	public virtual void RestoreControl()
	{
		//used to recover from being stunned
		if(currentHealth > 0)
		{
		isStunned = false;
		if(eRecovered != null){eRecovered();}//call recovered event, for animation, sound, particles
		if (controls.Length > 0)
		{
		    foreach (ControlBase control in controls)
		    {
				control.inControl = true;
				control.canMove = true;
		    }
		}
		if(aiEnemy)
		{
			aiEnemy.currentState = EStates.Idle;
		}
		}
	}
	
	/// <summary>
	/// Only clears the flag and raises the event; controls are not restored.
	/// </summary>
	public virtual void Recover()
	{
		//used to recover from being stunned by default because stunFX particles are meant to only last a second
		if(eRecovered != null){eRecovered();}//call recovered event, for animation, sound, particles
			isStunned = false;
	}
	
	public virtual void RestoreHealth()
	{
		//change by constant 1 to heal back to max health as most heals restore 1 heart.
		ChangeHealth(1);
		if(eWasHealed != null){eWasHealed();}//call wasHealed event, for animation, sound, particles
	}
	
	public virtual void RestoreHealth(float amount)
	{
		//change by settable amount. use this if you want to adjust heal value
		ChangeHealth(amount);
		if(eWasHealed != null){eWasHealed();}//call wasHealed event, for animation, sound, particles
	}
	
	public virtual void Die()
	{
		if (destroyOnDeath)
		{
			// Scheduled before eDied, so listeners still run before destruction.
			Object.Destroy(gameObject, destroyDelay);
		}
		if(eDied != null){eDied();}//call died event, for animation, sound, particles
		
		if (controls.Length > 0)
		{
		    foreach (ControlBase control in controls)
		    {
		        control.inControl = false;
		    }
		}
	}
}
