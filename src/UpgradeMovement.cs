/*
 * When triggered, changes five movement values on the target, by adding to them or by overwriting
 * them. It then destroys this object if singleUseOnly is set.
 */
using UnityEngine;

public class UpgradeMovement : MonoBehaviour, ICGAction
{
	public enum ChangeType{ Relative, Absolute }
	public ChangeType changeType;
	public MovementBase movementTarget;
	public float moveMinSpeedChange;
	public float moveMaxSpeedChange;
	public float accelerationChange;
	public float jumpPowerChange;
	public float rotationSpeedChange;
	public bool singleUseOnly = true;
	
	public void OnTrigger(){
		if( movementTarget ){
			if( changeType == ChangeType.Relative ){
				// Relative adds each change to the current value, and Absolute overwrites it.
				movementTarget.moveSpeedMin += moveMinSpeedChange;
				// In relative mode, a max speed of 6 with a change of 2 becomes 8; in absolute
				// mode it becomes 2.
				movementTarget.moveSpeedMax += moveMaxSpeedChange;
				movementTarget.acceleration += accelerationChange;
				movementTarget.jumpPower += jumpPowerChange;
				movementTarget.rotationSpeed += rotationSpeedChange;
			}else if( changeType == ChangeType.Absolute ){
				// Absolute writes all five fields, so any change left at 0 sets that value to 0.
				movementTarget.moveSpeedMin = moveMinSpeedChange;
				movementTarget.moveSpeedMax = moveMaxSpeedChange;
				movementTarget.acceleration = accelerationChange;
				movementTarget.jumpPower = jumpPowerChange;
				movementTarget.rotationSpeed = rotationSpeedChange;
			}
		}
		// The destroy runs even when no movement target was set.
		if( singleUseOnly == true ){
			Destroy( this.gameObject );
		}
	}
}
