/*
 * Slides the object toward a destination while moverActive is true, and back toward its start
 * while it is false. Start fixes both points once, and Update moves the object every frame.
 * OnTrigger, OnReset and OnToggle only flip the flag and play effects and sound. useCoords selects
 * local or world coordinates for every read and write. Smooth eases out by covering a share of the
 * remaining gap each frame; Linear moves at a constant speed.
 */
using UnityEngine;

public class ObjectMove : CGBehaviour, ICGAction
{
	public enum LocalGlobal{local, global}
	public LocalGlobal useCoords = LocalGlobal.global;

	public Vector3 moveToPosition;
	public bool moveRelative;
	public float moveSpeed = 4f;
	public AudioClip moveToSound;
	public AudioClip moveBackSound;
	public FX moveFX;
	public enum MoveStyle{Linear, Smooth}
	public MoveStyle moveStyle;
	
	bool moverActive = false;
	Vector3 moveTo;
	Vector3 originalPosition;
	
	Vector3 GetPosition(){
		if(useCoords == LocalGlobal.local){
			return transform.localPosition;
		}else{
			return transform.position;
		}
	}
	
	void SetPosition(Vector3 newPosition){
		if(useCoords == LocalGlobal.local){
			transform.localPosition = newPosition;
		}else if(useCoords == LocalGlobal.global){
			transform.position = newPosition;
		}
	}

	// Use this for initialization
	void Start () {
		originalPosition = GetPosition();
		if(moveRelative == false){
			moveTo = moveToPosition;
		}else{
			// A relative target is captured once: a start of (0,1,0) with an offset of (0,3,0)
			// gives (0,4,0), and later triggers do not add to it.
			moveTo = GetPosition() + moveToPosition;
		}
	}
	
	public void OnTrigger () {
		moveFX.Emit();
		SafeAudioPlay( moveToSound );
		moverActive = true;
	}
	
	void Update(){
		if( moverActive == true ){
			if( moveStyle == MoveStyle.Smooth ){
				// Each frame covers deltaTime*moveSpeed of the remaining gap, about 6.7% at 60 fps
				// with speed 4, so the object approaches the target without ever landing on it
				// exactly.
				SetPosition( Vector3.Lerp( GetPosition(), moveTo, Time.deltaTime * moveSpeed ) );
			}else if( moveStyle == MoveStyle.Linear ){
				// MoveTowards travels at most moveSpeed units per second and stops exactly on the
				// target.
				SetPosition( Vector3.MoveTowards( GetPosition(), moveTo, Time.deltaTime * moveSpeed ) );
			}
		}
		if( moverActive == false && transform.position != originalPosition ){
			if( moveStyle == MoveStyle.Smooth ){
				SetPosition( Vector3.Lerp( GetPosition(), originalPosition, Time.deltaTime * moveSpeed ) );
			}else if( moveStyle == MoveStyle.Linear ){
				SetPosition( Vector3.MoveTowards( GetPosition(), originalPosition, Time.deltaTime * moveSpeed ) );
			}
		}
	}
	
	public void OnReset (){
		moveFX.Emit();
		SafeAudioPlay( moveBackSound );
		moverActive = false;
	}
	
	public void OnToggle(){
		moveFX.Emit();
		SafeAudioPlay( moveToSound );
		moverActive = !moverActive;
	}
}
