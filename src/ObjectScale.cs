/*
 * Eases localScale toward a target while active and back to the original scale when not, with the
 * targets fixed in Start and the interpolation running in Update. OnTrigger, OnReset and OnToggle
 * set the flag and play effects and sound.
 */
using UnityEngine;

public class ObjectScale : CGBehaviour, ICGAction
{
	public Vector3 scaleToPosition;
	public bool scaleRelative;
	public float scaleSpeed = 4f;
	public AudioClip scaleToSound;
	public AudioClip scaleBackSound;
	public FX scaleFX;
	
	bool scaleActive = false;
	Vector3 scaleTo;
	Vector3 originalScale;
	
	// Use this for initialization
	void Start () {
		originalScale = transform.localScale;
		if(scaleRelative == false){
			scaleTo = scaleToPosition;
		}else{
			// Relative mode multiplies the whole starting scale by scaleToPosition.x alone:
			// (1,2,1) with x = 3 gives (3,6,3), and the y and z values are not used.
			scaleTo = transform.localScale * scaleToPosition.x;
		}
	}
	
	public void OnTrigger () {
		scaleFX.Emit();
		SafeAudioPlay( scaleToSound );
		scaleActive = true;
	}
	
	void Update(){
		if( scaleActive == true ){
			transform.localScale = Vector3.Lerp( transform.localScale
			                                    ,scaleTo
			                                    ,Time.deltaTime * scaleSpeed );
		}
		if( scaleActive == false && transform.localScale != originalScale ){
			// Lerp closes a fraction of the gap each frame, so the scale approaches the original
			// without reaching it exactly.
			transform.localScale = Vector3.Lerp( transform.localScale,originalScale,Time.deltaTime * scaleSpeed );
		}
	}
	
	public void OnReset (){
		scaleFX.Emit();
		SafeAudioPlay( scaleBackSound );
		scaleActive = false;
	}
	
	public void OnToggle(){
		scaleFX.Emit();
		SafeAudioPlay( scaleToSound );
		scaleActive = !scaleActive;
	}
}
