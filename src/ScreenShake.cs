/*
 * Jitters a camera's position for duration seconds when triggered, with the jitter shrinking to
 * zero over that time. The original position is restored at the end. Random offsets are applied
 * only on the enabled axes.
 */
using UnityEngine;
using System.Collections;

public class ScreenShake : MonoBehaviour, ICGAction
{
	public Transform targetCamera;
	public bool useMainCamera;
	public bool shakeX = true;
	public bool shakeY = true;
	public bool shakeZ = true;
	public float magnitude = 5.0f;
	public float duration = 0.5f;
	
	private Vector3 camOrigPos;
	
	public void OnTrigger ()
	{
		// useMainCamera overrides an assigned camera, and the main camera stays stored in
		// targetCamera afterwards.
		if( targetCamera == null || useMainCamera ){
			targetCamera = Camera.main.transform;
		}
		
		camOrigPos = targetCamera.transform.position;

		StartCoroutine( DoShake() );
	}
	
	IEnumerator DoShake() {
		float t = duration;
		while( t > 0f ){
			Vector3 shake = Vector3.zero;
			
			if( shakeX ){
				shake.x = UnityEngine.Random.Range( -magnitude, magnitude );
			}
			
			if( shakeY ){
				shake.y = UnityEngine.Random.Range( -magnitude, magnitude );
			}
			
			if( shakeZ ){
				shake.z = UnityEngine.Random.Range( -magnitude, magnitude );
			}
			
			// The factor falls from 1 to 0 as time runs out: with duration 0.5 and magnitude 5, at
			// t = 0.25 offsets lie within plus or minus 2.5.
			shake *= t / duration;
			
			targetCamera.transform.position = new Vector3( camOrigPos.x + shake.x
			                                              ,camOrigPos.y + shake.y
		                                                  ,camOrigPos.z + shake.z );
			// The coroutine waits one frame per step, so it makes one jitter per rendered frame.
			yield return null;
			t -= Time.deltaTime;
		}
			
		targetCamera.transform.position = camOrigPos;
	}
}
