/*
 * Spawns loot prefabs around this object. It either drops every prefab once or makes
 * numberOfItemsToDrop random picks, then destroys itself if selfDestruct is set. With scatter on,
 * each item lands at a random point in a flat square centred on the object and gets a random yaw.
 */
using UnityEngine;

public class DropLoot : CGBehaviour
{
	public enum DropType
	{
		DropEverything = 1,
		DropRandomThings = 2
	}
	
	public DropType dropMethod = DropType.DropRandomThings;
	public GameObject[] loot;
	public int numberOfItemsToDrop = 1;
	public bool scatter = true;
	public float scatterRadius = 2.0f;
	public bool UseOnTrigger = true;
	
	/// <summary>
	/// Hidden from the Inspector because subclasses set it at runtime.
	/// </summary>
	[HideInInspector]
	public bool selfDestruct = true;
	
	public void OnTrigger(){ 
		Drop();
	}
	
	public void Drop(){
		if( loot.Length > 0 ){
			if( dropMethod == DropType.DropEverything ){
				for( int i = 0; i < loot.Length; i++ ){
					SafeInstantiate( loot[i], LootPosition(), LootRotation() );
				}
			}else if( dropMethod == DropType.DropRandomThings ){
				for( int i = 0; i < numberOfItemsToDrop; i++ ){
					// The integer overload excludes the upper bound, so indices run from 0 to
					// Length-1, and the same prefab can be picked more than once.
					int whichOne = Random.Range( 0, loot.Length );
					SafeInstantiate( loot[whichOne], LootPosition(), LootRotation() );
				}
			}
			if( selfDestruct == true ){
				// The object is destroyed only after loot spawns; an empty loot array just warns
				// and keeps it.
				SafeDestroy( this.gameObject );
			}
		}else{
			Debug.LogWarning( this.gameObject.name+" (DropLoot) has no loot to drop!" );
		}
	}
	
	Vector3 LootPosition(){
		if( scatter == true ){
			// The offset spans half of scatterRadius on each side: at x = 10 with radius 2, x
			// falls between 9 and 11. Height is unchanged.
			return new Vector3(Random.Range(transform.position.x - ( scatterRadius * 0.5f ), transform.position.x + ( scatterRadius * 0.5f ))
				               ,transform.position.y
				               ,Random.Range(transform.position.z - ( scatterRadius * 0.5f ), transform.position.z + ( scatterRadius * 0.5f ))); 
		}else{
			return transform.position;
		}	
	}
	
	Quaternion LootRotation(){
		if( scatter == true ){
			return Quaternion.Euler(0f,Random.Range(0,360),0f);
		}else{
			return transform.rotation;
		}
	}
}
