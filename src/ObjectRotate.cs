/*
 * Eases the local Euler angles toward a target while active and back to the starting angles when
 * not. Start fixes both angle sets once, and Update interpolates every frame. OnTrigger, OnReset
 * and OnToggle set the flag and play effects and sound.
 */
using UnityEngine;

public class ObjectRotate : CGBehaviour, ICGAction
{
	public Vector3 rotateTo;
	public bool rotateRelative;
	public float rotateSpeed = 4f;
	public AudioClip rotateToSound;
	public AudioClip rotateBackSound;
	public FX rotateFX;
	
	bool isActive = false;
	Vector3 rTo;
	Vector3 origRotate;
	
	// Use this for initialization
	void Start () {
		origRotate = transform.localEulerAngles;
		if(rotateRelative == false){
			rTo = rotateTo;
		}else{
			// A relative target is the starting angles plus rotateTo, computed once; a start of Y
			// 30 with rotateTo Y 90 targets Y 120.
			rTo = transform.localEulerAngles + rotateTo;
		}
	}
	
	public void OnTrigger () {
		rotateFX.Emit();
		SafeAudioPlay( rotateToSound );
		isActive = true;
	}
	
	void Update(){
		if( isActive == true ){
			// Each angle is interpolated as a plain number, so moving Y from 350 to 10 sweeps down
			// through 180 instead of turning 20 degrees.
			transform.localEulerAngles = Vector3.Lerp( transform.localEulerAngles
			                                            ,rTo
			                                            ,Time.deltaTime * rotateSpeed );
		}
		if( isActive == false && transform.localEulerAngles != origRotate ){
			transform.localEulerAngles = Vector3.Lerp( transform.localEulerAngles
			                                            ,origRotate
			                                            ,Time.deltaTime * rotateSpeed );
		}
	}
	
	public void OnReset (){
		rotateFX.Emit();
		SafeAudioPlay( rotateBackSound );
		isActive = false;
	}
	
	public void OnToggle(){
		rotateFX.Emit();
		SafeAudioPlay( rotateToSound );
		isActive = !isActive;
	}
}
