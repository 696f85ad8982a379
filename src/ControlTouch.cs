using UnityEngine;

/// <summary>
/// Treats mouse button 0 as a touch. Holding moves toward the pointer; a press within
/// doubleClickSensitivity of the last release fires attacks[0].
/// </summary>
public class ControlTouch : ControlBase
{
	float lastClickTime;
	[Header("Movement")]
	public bool noControlsInAir;
	public bool moveIn2D;
	[Header("Other")]
	public Camera sceneCamera;
	[Header("Click Settings")]
	public float doubleClickSensitivity = 0.1f;
	public float clickDeadZoneRadius = 1f;
	public float jumpDetection = 1f;

	/// <summary>
	/// Replaces the base Start, so movement has to be fetched here too.
	/// </summary>
	public override void Start ()
	{
		movement = GetComponent<MovementBase>();
		//Setup camara
		if(sceneCamera == null)
		{
			sceneCamera = Camera.main;
		}
	}
	
	public virtual bool GetPrimaryTouch()
	{
		return Input.GetMouseButton(0);
	}

    public override void GetInput()
    {
        if (GetPrimaryTouch())
        {
            //Did the player tap the screen twice?
            if (Time.time - lastClickTime <= doubleClickSensitivity)
            {
                //tell the ranged attack to trigger:
                lastClickTime = 0;
                if (attacks.Length > 0)
                {
                    if (attacks[0] != null)
                    {
                        attacks[0].Attack();
                    }
                }
            }
            else
            {
                TouchMove();
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            lastClickTime = Time.time;
        }
    }


	public virtual void TouchMove()
	{
		if(sceneCamera)
		{
			//Detect if in the air from Movement, if so, return unless can move in Air
			if(movement.IsGrounded() || !noControlsInAir)
			{
				Plane playerPlane;
				
				//Create a plane that follow the player based on Settings
				playerPlane = new Plane();
				// The plane passes through the player: the XY plane in 2D, otherwise the
				// horizontal plane at the player's height.
				if(moveIn2D)
				{
					playerPlane = new Plane(Vector3.forward, transform.position);
				}
				else
				{
					playerPlane = new Plane(Vector3.up, transform.position);
				}
				
				//Create a ray from the Mouse click position
				Ray ray = sceneCamera.ScreenPointToRay(Input.mousePosition);
				
				float hitdist = 0.0f;
				
				// If the ray is parallel to the plane, Raycast will return false.
				if (playerPlane.Raycast(ray, out hitdist))
				{
					// Get the point along the ray that hits the calculated distance.
					Vector3 targetPoint = ray.GetPoint(hitdist);
					
					// Determine the target rotation.  
					float playerDistance = Vector3.Distance(transform.position, targetPoint);
					Quaternion targetRotation = Quaternion.LookRotation(targetPoint - transform.position);

					//detect clicks in a certian radius and only call if greater then this radius
					if(playerDistance > clickDeadZoneRadius)
					{
						//if 2d, change the component of Z to 0, to ignore tilts
						if(moveIn2D)
						{
							// Keeps only yaw, so the character does not tilt toward the point.
							targetRotation = Quaternion.Euler(0, targetRotation.eulerAngles.y, 0);
							
							if(movement.isGrounded)
							{
								//Check if the ray target is higher than the player i.e. walking towards it would mean jumping
								if(targetPoint.y > transform.position.y + jumpDetection)
								{
									movement.Jump();
									return;
								}
							}
						}
						movement.Turn(targetRotation);
						movement.Move(transform.forward);
					}
				}
			}
		}
	}
}
