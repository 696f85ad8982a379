/*
 * Acts as a distance-triggered checkpoint that, on its first trigger by a player carrying
 * PlayerMortality, saves the checkpoint and emits its effect; DoReset rearms it.
 */
using UnityEngine;

public class Checkpoint : TriggerByDistance
{
	public bool activated;
	public FX checkpointFX;

	public override void DoTrigger(){
		if( !activated && player.GetComponent<PlayerMortality>() ){
			Debug.Log( "Checkpoint saved to "+this.gameObject.name+" (at Position "+transform.position+")." );
			activated = true;
			player.GetComponent<PlayerMortality>().SaveCheckpoint();
			checkpointFX.Emit();
		}
	}

	public override void DoReset(){
		activated = false;
	}
}
