/*
 * Turns Unity input into calls on the attached MovementBase and attacks, run from whichever update
 * ControlBase's updateStyle selects. Each call reads the axes into valueX and valueY, optionally
 * reduces them to one axis and sets the run flag. It then turns and moves, then handles jump,
 * interaction and up to three attack buttons. Jump and the actions are still read when canMove is
 * false.
 */
using UnityEngine;

public class ControlButtons : ControlBase
{
	[HideInInspector]public float valueX;
	[HideInInspector]public float valueY;
	public bool useCameraDirection;
	public bool noControlsInAir;
	public HorizUse leftRightControls;
    [HideInInspector]
    public float inputSpeedModifier;

	public enum HorizUse
	{
		movePlayer,
		rotatePlayer
	}

	//Settings
    [Header("Control Settings")]
    public bool useHorizontalAxis = true;
	public bool useVerticalAxis = true;
	public bool canJump = true;
	public bool moveDiagonally = true;
	public bool useJoystickSensitivity = true;

	//Button Mapping

	[Header("Button Mappings")]
    public string horizontalAxis = "Horizontal";
    public string verticalAxis = "Vertical";
    public string JumpButton = "Jump";
	public string runButton = string.Empty;
	public string runAxis = string.Empty;
    public string InteractionButton = "Fire3";
    public string[] AttackButtons = {"Fire1","Fire2"};

	//Interaction
    [Header("Interaction")]
    public float interactionRange = 1f;
	public float interactionDistance = 0.5f;

	public override void GetInput ()
	{
		if (inControl)
		{
			if(canMove)
			{
				//Get the Axis to Use.
				if(useHorizontalAxis)
				{
					valueX = Input.GetAxisRaw(horizontalAxis);
				}
				else
				{
					valueX = 0;
				}
				
				if(useVerticalAxis)
				{
					valueY = Input.GetAxisRaw(verticalAxis);
				}
				else
				{
					valueY = 0;
				}
				
				// With diagonals off the larger axis wins, and equal magnitudes cancel both, so a
				// stick at (0.7, 0.7) produces no movement at all.
				if(!moveDiagonally)
				{
					if (Mathf.Abs(valueX) > Mathf.Abs(valueY))
					{
						valueY = 0;
					}
					else if (Mathf.Abs(valueY) > Mathf.Abs(valueX))
					{
						valueX = 0;
					}
					else if(Mathf.Abs(valueY) == Mathf.Abs(valueX))
					{
						valueX = 0;
						valueY = 0;
					}
				}
				
				if(runButton != string.Empty)
				{
					movement.isRunning = Input.GetButton(runButton);
				}
				
				// Checked after the run button, so when both names are set the axis decides
				// isRunning.
				if(runAxis != string.Empty)
				{
					movement.isRunning = Mathf.Abs(Input.GetAxis(runAxis)) > 0.5f;
				}
				
				
				
				if (valueX != 0 || valueY != 0 )
				{
					if(movement.IsGrounded() ||!noControlsInAir)
					{
						if(leftRightControls == HorizUse.movePlayer)
						{
							if(!useCameraDirection)
							{
								// Atan2(x, y) measures the heading clockwise from world forward:
								// right gives 90 degrees, down gives 180. Move then uses
								// transform.forward after the turn, which under LerpRotation is
								// only part way to that heading.
								movement.Turn(Mathf.Atan2(valueX, valueY) * Mathf.Rad2Deg);
								movement.Move(transform.forward * JoyStickSensitivity());
							}
							else
							{
								// Adding the camera's yaw makes up on the stick mean away from the
								// camera.
								movement.Turn(Mathf.Atan2(valueX, valueY) * Mathf.Rad2Deg + Camera.main.transform.localEulerAngles.y);
								movement.Move(transform.forward * JoyStickSensitivity());
							}
						}
						else if(leftRightControls == HorizUse.rotatePlayer)
						{
							if(valueX != 0)
							{
								// In this mode the horizontal axis spins the player relative to
								// its current yaw instead of choosing a heading.
								movement.Turn(transform.localEulerAngles.y + valueX * movement.rotationSpeed * Time.deltaTime *10f);
							}
							if(valueY != 0)
							{
								// Uses the smoothed axis directly, so backward input gives a
								// negative direction and JoyStickSensitivity is not applied.
								Vector3 direction = transform.forward * Input.GetAxis(verticalAxis);
								movement.Move(direction);
							}
						}
					}
				}
			}
			if(canJump && Input.GetButtonDown(JumpButton))
			{
				movement.Jump();
			}
			
			if(canAct)
			{
				if (Input.GetButtonDown (InteractionButton))
				{
				    Interact();
				}
				
				// Attack buttons pair with the attacks array by index. Only the first three slots
				// are checked, and an empty name or a missing attack skips that slot.
				if (AttackButtons.Length > 0 && attacks.Length > 0)
				{
				    if (AttackButtons [0] != string.Empty && Input.GetButtonDown (AttackButtons [0]) && attacks [0] != null)
				    {
				        attacks [0].Attack ();
				    }
				}
				
				if (AttackButtons.Length > 1 && attacks.Length > 1)
				{
				    if (AttackButtons [1] != string.Empty && Input.GetButtonDown (AttackButtons [1]) && attacks [1] != null)
				    {
				        attacks [1].Attack ();
				    }
				}
				
				if (AttackButtons.Length > 2 && attacks.Length > 2)
				{
				    if (AttackButtons [2] != string.Empty && Input.GetButtonDown (AttackButtons [2]) && attacks [2] != null)
				    {
				        attacks [2].Attack ();
				    }
				}
			}
		}
	}
	
	float JoyStickSensitivity()
	{
		// The factor is kept in the public field as well as returned.
		inputSpeedModifier = 1f;
	    if (useJoystickSensitivity)
	    {
	        // Reads the mapped axes. A half-tilted stick gives 0.5; a full diagonal of 1.41 is
	        // clamped to 1.
	        inputSpeedModifier = Mathf.Clamp01 (new Vector2 (Input.GetAxis (horizontalAxis), Input.GetAxis (verticalAxis)).magnitude);
	    }
	    return inputSpeedModifier;
	}
	
	void Interact()
	{
		Vector3 objectPosition = transform.position + (transform.forward * interactionDistance);
		// The sphere sits interactionDistance ahead of the player, and an object with several
		// colliders inside it receives OnPlayerInteract once per collider.
		Collider[] colliders = Physics.OverlapSphere(objectPosition, interactionRange);
		foreach (Collider collider in colliders) {
            if(collider.GetComponent(typeof(ICGInteractive)))
            {
                ICGInteractive interactive = (collider.GetComponent(typeof(ICGInteractive)) as ICGInteractive);
                interactive.OnPlayerInteract();
            }
        }
	}
}
