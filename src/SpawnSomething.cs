/*
 * On trigger or toggle, spawns a prefab at this object, or at the socket when one is set. A
 * cooldown makes calls within spawnCooldown seconds of the last spawn do nothing.
 */
using UnityEngine;

public class SpawnSomething : CGBehaviour, ICGAction
{
	public GameObject spawnThis;
	public Transform spawnSocket;
	public float spawnCooldown = 1.0f;
	public FX spawnFX;
	
	private float cooldown;
	
	public void OnTrigger(){
		Spawn();
	}
	
	public void OnReset(){
	}
	
	public void OnToggle(){
		Spawn();
	}
	
	public void Spawn(){
		if( Time.time > cooldown ){
			// cooldown holds the time the next spawn unlocks: a spawn at 10 s with 1.0 blocks
			// until Time.time exceeds 11.
			cooldown = spawnCooldown + Time.time;
			spawnFX.Emit();
			GameObject newObj = Instantiate( spawnThis, transform.position, this.transform.rotation ) as GameObject;
			if( spawnSocket ){
				newObj.transform.position = spawnSocket.position;
				newObj.transform.rotation = spawnSocket.rotation;
			}
		}
	}
}
