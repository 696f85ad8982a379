using UnityEngine;

public class EnableDisable : MonoBehaviour
{
	public enum EnableOrDisable
	{
		Enable
		,Disable
		,Toggle
	}

	public EnableOrDisable action;
	public GameObject target;
	public GameObject[] targets;
		
	public bool targetSelf;
	
	// Use this for initialization
	void Start () {
		if( targetSelf == true ){
			target = this.gameObject;
		}
	}
	
	/// <summary>
	/// Toggle flips the single target and each of the targets.
	/// </summary>
	public void OnTrigger () {
		bool onOrOff;
		if( action == EnableOrDisable.Enable ){
			onOrOff = true;
		}else{
			onOrOff = false;
		}
		
		if( target ){
			target.SetActive( action == EnableOrDisable.Toggle ? !target.activeSelf : onOrOff );
		}
		
		if( targets.Length > 0 ){
			foreach( GameObject obj in targets ){
				if( action != EnableOrDisable.Toggle ){
					obj.SetActive( onOrOff );
				}else{
					// Uses activeSelf, so a child under an inactive parent flips its own state.
					obj.SetActive( !obj.activeSelf );
				}
			}
		}
	}
}
