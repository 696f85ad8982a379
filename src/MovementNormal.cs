using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class MovementNormal : MovementBase
{
	//Way the rigidbody is moved
	public enum MoveStyle
	{
		SetVelocity,
		AddForce
	}
	public MoveStyle moveStyle;
	public float gravityPower = 3f;

	public override void MoveForward(Vector3 direction)
	{
		//only move if nothing solid is right in front of us
		RaycastHit hit;
		// Probes 55% of collider depth from the centre, just past the front face. Solid hits block
		// the move; triggers do not.
		Physics.Raycast(new Ray(transform.position, transform.forward), out hit, myCollider.bounds.size.z * 0.55f);
		if (hit.collider == null || hit.collider.isTrigger)
		{
			if (moveStyle == MoveStyle.AddForce)
			{
				if (isRunning)
				{
					// Pushes only while the speed is below the limit, so runSpeedMax 40 caps it near 40.
					if (Mathf.Abs(myRigidbody.velocity.magnitude) < runSpeedMax)
					{
						myRigidbody.AddForce(direction * acceleration * 100f, ForceMode.Acceleration);
					}
				}
				else if (Mathf.Abs(myRigidbody.velocity.magnitude) < moveSpeedMax)
				{
					myRigidbody.AddForce(direction * acceleration * 100f, ForceMode.Acceleration);
				}
			}
			else if (moveStyle == MoveStyle.SetVelocity)
			{
				moveSpeedCurrent = MoveSpeed();
				Vector3 velocity = direction * moveSpeedCurrent;
				velocity.y = myRigidbody.velocity.y;//keep the falling speed
				myRigidbody.velocity = velocity;
			}
		}
	}

	/// <summary>
	/// Move stamps lastMoveTime. Any frame without a Move call resets speed to the minimum.
	/// </summary>
	void LateUpdate()
	{
		//reset the speed when not moving
		if (Time.time > lastMoveTime)
		{
			moveSpeedCurrent = moveSpeedMin;
		}
		//apply extra gravity while in the air
		if (!isGrounded)
		{
			myRigidbody.AddForce(Physics.gravity * gravityPower, ForceMode.Acceleration);
		}
	}

	public override void Move(Vector3 direction)
	{
		lastMoveTime = Time.time;
		if (useEdgeDetection && isGrounded)
		{
			// Also allows the move while rising faster than 1, so a jump can carry past an edge.
			if (EdgeDetect() || myRigidbody.velocity.y > 1f)
			{
				MoveForward(direction);
			}
		}
		else
		{
			MoveForward(direction);
		}
	}
}
