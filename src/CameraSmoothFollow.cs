/*
 * Keeps the camera at a fixed offset from a target, measured once at Start from their starting
 * positions. With no target assigned it falls back to the Player-tagged object, and with none
 * found it disables itself. In the chosen update callback, UpdateCamera moves toward target plus
 * offset by snapping or easing. The x or y axis can be locked to the target's starting values.
 */
using UnityEngine;

public class CameraSmoothFollow : CGBehaviour {

	private Vector3 offset;
	public Transform target;
	public bool smoothFollow = true;
	public float easeSpeed = 4.0f;
	public int maxFrameRate = 48;
	public UpdateStyle updateStyle = UpdateStyle.FixedUpdate;
	public bool dontFollowX = false;
	public bool dontFollowY = false;
	private float targetDefaultX;
	private float targetDefaultY;
	public bool useOrthographicSorting = false;
	
	
	/// <summary>
	/// Sets up a camera to follow a target.
	/// </summary>
	
	void Start () {
		// This frame cap applies to the whole application, not only to this camera.
		Application.targetFrameRate = maxFrameRate;
		if (useOrthographicSorting == true) {
			GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
		}
		
		if (target == null) {
    		target = FindPlayer();
    	}
    		
    	if (target) {
			targetDefaultY = target.position.y;
			targetDefaultX = target.position.x;
			// The offset is captured once, so the camera keeps this relative position for the rest
			// of play.
			offset = transform.position - target.position;
			}
		else {
			Debug.Log(gameObject.name+" has no target. Disabling CameraSmoothFollow component.");
			gameObject.GetComponent<CameraSmoothFollow>().enabled = false;
			}
	}
	
	void UpdateCamera() {
		if (target) {
			Vector3 targetPos = target.position;
			if (dontFollowY == true) {
				targetPos.y = targetDefaultY;
			}
			if (dontFollowX == true) {
				targetPos.x = targetDefaultX;
			}
			if (smoothFollow == true) {
				// Lerp moves a fraction easeSpeed*deltaTime of the gap: 4 × 0.02 = 0.08, so 8% per
				// step; Lerp clamps factors above 1 to a snap.
				transform.position = Vector3.Lerp(transform.position,targetPos+offset,easeSpeed*Time.deltaTime);
				} 
				else {
				transform.position = targetPos+offset;
				}
    	}
	}
	
    /// <summary>
    /// Only one of the three callbacks does work, chosen by updateStyle.
    /// </summary>
    void LateUpdate () {
    	if (updateStyle == UpdateStyle.LateUpdate) {
    		UpdateCamera();
    	}
    }
    
    void FixedUpdate () {
    	if (updateStyle == UpdateStyle.FixedUpdate) {
    		UpdateCamera();
    	}
    }
    
    void Update () {
    	if (updateStyle == UpdateStyle.Update) {
    		UpdateCamera();
    	}
    }
}
