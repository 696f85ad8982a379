using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class MovementBase : CGBehaviour
{
	//----Declarations

	//Turning style. Insta = classic roguelike. Lerp = Modern towar defense.
	public enum TurnStyle
	{
		SetRotation,
		LerpRotation
	}
    public TurnStyle turnStyle;
    private Mortality mortality;

	[HideInInspector]
    public Rigidbody myRigidbody;
	[HideInInspector]
    public Collider myCollider;
	[HideInInspector]
    public float lastMoveTime;//Used to reset values used in movement, between actually moving

	//Speed Settings
	public float moveSpeedCurrent;
	[Header("Movement Speed")]
	public float moveSpeedMin = 5;
	public float moveSpeedMax = 20;
	public float runSpeedMin = 20;
	public float runSpeedMax = 40;
	//Movement and Speed
	public float acceleration = 0.5f;
	public bool isRunning;
	
	//Jumping
	[Header("Jumping")]
	public float jumpPower = 1500;
	public AudioClip jump;
	/// <summary>
	/// Holds the earliest time the next jump may start, not a duration. Starting at 1 blocks jumps
	/// during the first second.
	/// </summary>
	private float jumpCooldown = 1;
	
	//Turning
	[Header("Turning")]
	public float rotationSpeed = 10;

	//Other Settings
	[HideInInspector]
	public float groundDetect;
	[HideInInspector]
	public float yVelo;
	[HideInInspector]
	public bool isGrounded;
	//Edge Detect
	[Header("Other")]
	public bool useEdgeDetection = true;
	public float edgeDetectAmount = 1.1f;
	float lastFrameYVelocity;
	//----Functions


	public void Start()
	{
		myCollider = GetComponent <Collider>();//get all the colliders of this object
		myRigidbody = GetComponent <Rigidbody>();//get link to rigidbody
		//get the ground detection amount based off the size of the collider;
		groundDetect = myCollider.bounds.size.y * 0.125f;
		mortality = GetComponent<Mortality>();
   	}

	public virtual void Turn(float value)//inputs an angle number
	{
		if(turnStyle == TurnStyle.SetRotation)
		{
			transform.rotation = Quaternion.Euler(0,value,0);
		}
		else if(turnStyle == TurnStyle.LerpRotation)
		{
			// Blends rotationSpeed times deltaTime of the remaining angle: at 10 and 60 fps, about
			// 17% per call. The factor is capped at 1.
			transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.Euler(0,value,0),rotationSpeed * Time.deltaTime);
		}
	}

	public virtual void Turn(Vector3 value)//inputs a vector 
	{
		if(turnStyle == TurnStyle.SetRotation)
		{
			transform.rotation = Quaternion.Euler(value);
		}
		else if(turnStyle == TurnStyle.LerpRotation)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.Euler(value),rotationSpeed * Time.deltaTime);
		}
	}

	public virtual void Turn(Quaternion value)//inputs a quaternion
	{
		if(turnStyle == TurnStyle.SetRotation)
		{
			transform.rotation = value ;
		}
		else if(turnStyle == TurnStyle.LerpRotation)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation,value,rotationSpeed * Time.deltaTime);
		}
	}
	
	public virtual void MoveForward(Vector3 direction)
	{
		// Translate works in local space, so direction is taken relative to the object's own axes.
		transform.Translate (direction * moveSpeedCurrent * Time.deltaTime);
	}

	public virtual void Move(Vector3 direction)
	{
		lastMoveTime = Time.time;
		if (useEdgeDetection && isGrounded)//check if edge detect is on
		{
			if (EdgeDetect())//if not about to fall of something then move
	        {
	            MoveForward(direction);
	        }
		}
		else//edge detection is off so move
		{
		    MoveForward(direction);
		}

	}
	
	/// <summary>
	/// Returns true only when off cooldown but not grounded. A successful jump returns false. Every
	/// attempt restarts the 0.1 second cooldown.
	/// </summary>
	public virtual bool Jump()
	{
		if(Time.time > jumpCooldown)
		{
			jumpCooldown = Time.time + 0.1f;
			
		    if (IsGrounded() == true )
		    {
		        SafeAudioPlay(jump);
		        myRigidbody.AddForce(new Vector3(0,jumpPower,0), ForceMode.Impulse); 
				// we dont need to ever reset the player to inair or jumping or whatever. our grouncheck used in fixed update does this for us....
				return false;
		    }
		    return true;
		}
		return false;
	}
	
	public bool EdgeDetect()
	{
		// Starts one unit past the front of the bounds, in the facing direction, at centre height. The
		// ray length is height times edgeDetectAmount: a height of 2 gives 2.2, reaching 1.2 below the
		// feet.
		Vector3 pos = myCollider.bounds.center + transform.forward * (myCollider.bounds.extents.z + 1);
        Ray ray = new Ray(pos, Vector3.down);
        if (Physics.Raycast(ray, myCollider.bounds.size.y * edgeDetectAmount))//detect the ground if it was the exact distance of the collider
        {
            return true;
        }
        return false;
	}
	
	public void FixedUpdate()
	{
		// Cached each physics step; other scripts read the field.
		isGrounded = IsGrounded();
		yVelo = myRigidbody.velocity.y;
	}

	public override bool IsGrounded()
	{
		//Ground Check: below is a cascading group of different tests to tell IF we are on the ground or not.
		bool isGrounded = false;//always assume we are not grounded.
		if (Mathf.Abs(myRigidbody.velocity.y) < 0.01f)
		{
			isGrounded = true;//if our Y velocity = nothing, then we are on the ground, brilliant!
		}
		else//we must be in the air, or are we?
		{
			RaycastHit hit;
			// Length is height times (0.5 + groundDetect): a height of 2 gives 1.5, reaching 0.5
			// below the feet.
			if (Physics.Raycast(new Ray(myCollider.bounds.center, Vector3.down), out hit, myCollider.bounds.size.y * (0.5f + groundDetect)))
			{
				isGrounded = true;//if we hit the ground right below the player, yay we are on the ground.
			}
			else//are we hitting something close by?
			{
				if (Physics.SphereCast(new Ray(myCollider.bounds.min - new Vector3(0,groundDetect,0), Vector3.down), groundDetect, .001f))
				{
					isGrounded = true;//we hit something using sphere cast, so we are on the ground
				}
				else//so we are not hitting anything, we are in the air or something
				{
					// The last airborne vertical speed is kept for fall damage on landing.
					lastFrameYVelocity = myRigidbody.velocity.y;
					isGrounded = false;
				}
			}
		}
		//So if were are not grounded but just earlier we were, call the Hit ground function to do things that happen when you hit the ground
		if(!this.isGrounded && mortality && isGrounded)//The is grounded because we are on the ground, and the player script which uses this function, didn't detect it yet
		{
			this.isGrounded = true;//the landing is taken now, so a later check before the next FixedUpdate doesn't hurt again
			mortality.HitGround(Mathf.Abs(lastFrameYVelocity));
		}
		//Return answer
		return isGrounded;
   	}
	
	public float MoveSpeed()
	{
		if(isRunning)
		{
			// Ramps toward max at acceleration units per second, clamped between min and max.
			// Walking from 5 at 0.5 takes 30 seconds to reach 20; running jumps straight to
			// runSpeedMin.
			moveSpeedCurrent = Mathf.Clamp(Mathf.MoveTowards(moveSpeedCurrent, runSpeedMax, Time.deltaTime * acceleration), runSpeedMin, runSpeedMax);
	    }
		else
		{
			moveSpeedCurrent = Mathf.Clamp(Mathf.MoveTowards(moveSpeedCurrent, moveSpeedMax, Time.deltaTime * acceleration), moveSpeedMin, moveSpeedMax);
		}
		return moveSpeedCurrent;
  	}
}
