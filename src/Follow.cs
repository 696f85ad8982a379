/*
 * Steers toward target each frame. Between followDistance and maxDistance it moves with gravity
 * and solid collisions. Beyond maxDistance it turns gravity off and makes its collider a trigger,
 * so it neither falls nor collides. Within followDistance it issues no move.
 */
using UnityEngine;

public class Follow : MovementNormal
{
	public Transform target;
	public float distanceToTarget;
	public float followDistance = 3f;
	public float maxDistance = 8f;

	public void Update()
	{
		distanceToTarget = Vector3.Distance(transform.position, target.position);
		
		if(distanceToTarget > followDistance && distanceToTarget < maxDistance) {
			Vector3 direction = (target.position - transform.position);
			Turn(Quaternion.LookRotation(direction));
			GetComponent<Collider>().isTrigger = false;
			GetComponent<Rigidbody>().useGravity = true;
			Move(transform.forward);
        }
		else if (distanceToTarget >= maxDistance)
		{
			Vector3 direction = (target.position - transform.position);
			Turn (Quaternion.LookRotation(direction));
			GetComponent<Rigidbody>().useGravity = false;
			GetComponent<Collider>().isTrigger = true;
			Move(transform.forward);
		}
	}
}
