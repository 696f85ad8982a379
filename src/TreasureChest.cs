/*
 * Extends the loot dropper into a chest that opens once. An object with one of the allowed tags
 * opens it by collision, by trigger entry, or by being found within overlapRadius during Update,
 * as triggerWhen selects. Opening plays sound and effect, optionally disables the collider, plays
 * the "open" animation and drops loot. DropLoot then destroys the chest only when
 * destroyWhenOpened was copied into selfDestruct at Start.
 */
using UnityEngine;

public class TreasureChest : DropLoot, ICGAction
{
	public DetectStyle triggerWhen;
	public string[] tagsThatCanOpen = { "Player" };
	public float overlapRadius = 2.0f;
	public FX openFX;
	public AudioClip chestSound;
	public GameObject animationTarget;
	public bool turnOffColliderWhenOpened = true;
	public bool destroyWhenOpened;

	bool opened;
	
	// Use this for initialization
	void Start () {
		// Drop reads selfDestruct, so this copy decides whether opening removes the chest.
		selfDestruct = destroyWhenOpened;
		// Warns only when no animation target is assigned or found on this object.
		if( !animationTarget && GetComponent<Animation>() ){
			animationTarget = this.gameObject;
		}else if( !animationTarget ){
			Debug.LogWarning( this.gameObject.name+" (TreasureChest) has no animation target." );
		}
	}
	
	void OnCollisionEnter( Collision who ){
		if(!opened){
			// Collision, trigger and overlap checks all accept the tags in tagsThatCanOpen.
			if( triggerWhen == DetectStyle.OnCollision || triggerWhen == DetectStyle.Both ){
				if( System.Array.IndexOf( tagsThatCanOpen, who.collider.tag ) >= 0 ){
					OpenChest();
				}
			}
		}
	}

	void OnTriggerEnter( Collider who ){
		if(!opened){
			if( triggerWhen == DetectStyle.OnCollision || triggerWhen == DetectStyle.Both ){
				if( System.Array.IndexOf( tagsThatCanOpen, who.GetComponent<Collider>().tag ) >= 0 ){
					OpenChest();
				}
			}
		}
	}
	
	void Update(){
		if(!opened){
			if( triggerWhen == DetectStyle.OverlapSphere || triggerWhen == DetectStyle.Both ){
				// The scan repeats every frame until the chest opens; several matches in one scan
				// are harmless because OpenChest checks opened first.
				Collider[] possibleTriggerers = Physics.OverlapSphere(transform.position, overlapRadius);
				foreach( Collider col in possibleTriggerers ){
					foreach( string tag in tagsThatCanOpen ){
						if( tag == col.tag ){
							OpenChest();
						}
					}
				}
			}
		}
	}
	
	void OpenChest(){
		if(!opened){
			SafeAudioPlay( chestSound );
			openFX.Emit();
			opened = true;
			// The collider stays enabled only when turnOffColliderWhenOpened is false.
			GetComponent<Collider>().enabled = !turnOffColliderWhenOpened;
			if( animationTarget && animationTarget.GetComponent<Animation>() ){
				animationTarget.GetComponent<Animation>().Play( "open" );
			}
			Drop();
		}
	}
	
	/// <summary>
	/// Triggering through the interface calls DropLoot's OnTrigger, which drops loot directly
	/// without the sound, animation or the opened flag.
	/// </summary>
	void ICGAction.OnTrigger(){ OnTrigger(); }
}
