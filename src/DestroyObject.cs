/*
 * Destroys the chosen object, or this object when none is set, plus every entry in destroyTargets,
 * after destroyDelay seconds, either on demand or automatically at Start.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour, ICGAction
{
	public bool triggerAutomatically;
	public GameObject destroyTarget;
	public GameObject[] destroyTargets;
	public float destroyDelay = 0f;
	
	// Use this for initialization
	public void Start () {
		if( triggerAutomatically == true ){
			this.OnTrigger();
		}
	}
	
	public void OnTrigger(){
		if( destroyTarget ){
			Destroy( destroyTarget, destroyDelay );
		}else{
			// Leaving destroyTarget empty makes this object destroy itself, and the destroyTargets
			// list below is still processed.
			Destroy( this.gameObject, destroyDelay );		
		}
		if( destroyTargets.Length > 0 ){
			foreach( GameObject obj in destroyTargets ){
				Destroy( obj, destroyDelay );
			}
		}
	}
}
