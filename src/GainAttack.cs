/*
 * When triggered, instantiates an attack prefab and parents it to the character controller, at the
 * socket pose or at the controller's origin. It then records the new AttackBase in the
 * controller's attacks array and, if destroyAfterUse is set, removes this pickup.
 */
using UnityEngine;

public class GainAttack : MonoBehaviour, ICGAction
{
	public GameObject attackPrefab;
	public ControlBase characterController;
	public Transform attackSocket;
	public bool destroyAfterUse = true;
	
	public void OnTrigger () {
		GameObject newAttackBG = Instantiate( attackPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
		newAttackBG.transform.parent = characterController.transform;
		if( attackSocket == null ){
			newAttackBG.transform.localPosition = Vector3.zero;
			// localPosition zero puts it on the parent's origin, while the rotation is set to
			// world identity.
			newAttackBG.transform.rotation = Quaternion.Euler( Vector3.zero );
		}else{
			newAttackBG.transform.position = attackSocket.position;
			newAttackBG.transform.rotation = attackSocket.rotation;
		}
		if( characterController.attacks.Length == 0 ){
			characterController.attacks = new AttackBase[1];
			characterController.attacks[0] = newAttackBG.GetComponent<AttackBase>();
		}else{
			// The array never exceeds two entries: [A, B] becomes [A, New], so any attack after
			// the first is replaced.
			AttackBase firstAttack = characterController.attacks[0];
			characterController.attacks = new AttackBase[2]; 
			characterController.attacks[0] = firstAttack;
			characterController.attacks[1] = newAttackBG.GetComponent<AttackBase>();
		}
		if( destroyAfterUse == true ){
			Destroy( this.gameObject );
		}
	}
}
