using UnityEngine;
using System.Runtime;
using System;

public class CGBehaviour : MonoBehaviour {
	public enum DetectStyle { OnCollision, OverlapSphere, Both }
	public enum UpdateStyle { LateUpdate, FixedUpdate, Update }
	public enum EStates { Idle, Walking, Running, Chasing, Attacking, Recovering, Dead }
	public enum AttackSlot { Attack1, Attack2, Attack3 }
	
	[System.Serializable]
	public class FX {
		public ParticleSystem particleSystem;
		public int amountToEmit;
		public Transform socket;
		
		public void Emit() {
			if (particleSystem) {
				if (socket) {
					particleSystem.transform.position = socket.position;
					particleSystem.transform.rotation = socket.rotation;	
				}
				particleSystem.Emit(amountToEmit);
			}
		}
		
		public void Emit(Vector3 position, Quaternion rotation) {
			if (particleSystem) {
				particleSystem.transform.position = position;
				particleSystem.transform.rotation = rotation;	
				particleSystem.Emit(amountToEmit);
			}
		}
	}
	
	[System.Serializable]
	public class Knockback {
		public bool useKnockback = false;
		public float power = 100000f;
		public float radius = 3f;
	}
	
	[System.Serializable]
	public class GUIWindow {
		public Vector2 position;
		public Vector2 size;
		public Texture2D image;
		public GUIStyle style;
	}
	
	public Transform FindPlayer () {
		if (GameObject.FindGameObjectWithTag("Player")) {
			return GameObject.FindGameObjectWithTag("Player").transform;
		}
		return null;
	}
		
    public void LookAtY (Transform target) {
        Vector3 oldTarget = new Vector3(target.position.x,transform.position.y,target.position.z);
        transform.LookAt(oldTarget);
    }
    
	public float GetRounded (float value, float toNearest) {
		// Rounds to the nearest multiple; for example 7.4 to nearest 5 gives 1 × 5 = 5.
		// Convert.ToInt32 rounds halves to even, so 2.5 steps become 2.
		return Convert.ToInt32(value / toNearest) * toNearest;	
	}
	
	public float GetDifference (float a, float b) {
		if (a > b) {
			return a-b;
	      }
	    else {
	      return b-a;
	      }
	}
	
	public Vector3 ChangeX (Vector3 vector,float newXValue) {
		return new Vector3(newXValue, vector.y, vector.z);
	}
	
	public Vector3 ChangeY (Vector3 vector,float newYValue) {
		return new Vector3(vector.x, newYValue, vector.z);
	}
	
	public Vector3 ChangeZ (Vector3 vector,float newZValue) {
		return new Vector3(vector.x, vector.y, newZValue);
	}
	
    /// <summary>
    /// Creates a new prefab object if it exists
    /// </summary>
    public void SafeInstantiate(GameObject prefab,Vector3 position,Quaternion rotation) {
     if (prefab) {
         Instantiate(prefab,position,rotation);
      }
     }
    
    /// <summary>
    /// Creates a new prefab object if it exists, and parents it to another object
    /// </summary>
    public void SafeInstantiate(GameObject prefab,Vector3 position,Quaternion rotation,Transform parent) {
     if (prefab) {
         GameObject newInstance = Instantiate(prefab,position,rotation) as GameObject;
         newInstance.transform.parent = parent;
      }
     }
    
    public Rect ScreenRect (float left, float top, float width, float height) {
        // Arguments are percentages of the screen; height scales by screen width, so square sizes
        // stay square.
        return new Rect(Screen.width * (left * 0.01f), Screen.height * (top * 0.01f), Screen.width * (width * 0.01f), Screen.width * (height * 0.01f));
        }
    
    /// <summary>
    /// User created debug log that outputs time - message
    /// </summary>
    public void LogDebug(string message) {
    	Debug.Log(Time.time+": "+message);
    	}
    
    /// <summary>
    /// Formats Vector3 string. Easier for debug log.
    /// </summary>
    public string LogVector3(Vector3 value) {
    	return " Vector3("+value.x+", "+value.y+", "+value.z+") ";
    	}
		
    /// <summary>
    /// Overrides the horizontal velocity (x,z) but leaves vertical velocity (y) intact
    /// </summary>
    public void SetVelocityHorizontal(Vector3 velocity) {
		GetComponent<Rigidbody>().velocity = new Vector3(velocity.x,GetComponent<Rigidbody>().velocity.y,velocity.z);
	}
	    
    /// <summary>
    /// Plays an audio clip if it exists, and the source exists.
    /// </summary>
    public void SafeAudioPlay(AudioClip clipName) {
	  if (clipName && GetComponent<AudioSource>()) {
		  GetComponent<AudioSource>().PlayOneShot(clipName);
		  }
	}

	/// <summary>
	/// Sets the active state of an object if it exists
	/// </summary>
	public void SafeSetActive(GameObject obj,bool value) {
		if (obj) {
			obj.SetActive(value);
		}
	}

	/// <summary>
	/// Destroys a gameObject if it exists
	/// </summary>
	public void SafeDestroy(GameObject destroyThis) {
		if (destroyThis) {
			Destroy(destroyThis);
		}
	}
	
	/// <summary>
	/// Destroys this gameObject
	/// </summary>
	public void Suicide () {
		if (gameObject) { 	
			Destroy(gameObject);
		}
	}	
	
	/// <summary>
	/// Destroys this gameObject after a number of seconds
	/// </summary>
	public void DestroyInSeconds(float seconds) {
		Invoke("Suicide",seconds);
	}
    	    	
	/// <summary>
	/// Gets if this object is directly standing on the ground
	/// </summary>
    public virtual bool IsGrounded() {
    	// Casts down from the collider centre for just over half its height, so it only hits
    	// ground right under the base.
    	if (Physics.Raycast(new Ray(GetComponent<Collider>().bounds.center,Vector3.down),GetComponent<Collider>().bounds.size.y*0.501f)) {
            return true;
        }
        return false; 
    }
    
    public bool WasClickedOn () {
        bool clickBool = false;
        if (Input.GetMouseButtonDown(0) && GetHoverObject() == gameObject) {
            clickBool = true;
        }
        return clickBool;
    }
    
    public GameObject GetHoverObject () {
        Ray ray;
        RaycastHit hit;
        GameObject target = null;
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit)){
            target = hit.collider.gameObject;
        }
        return target;
    }
    
    /// <summary>
    /// Use Horizontal and Vertical axes to determine a rotation
    /// </summary>
    public Quaternion AxisToRotation () {
		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");
		// Atan2(h, v) yields 0 for straight up the vertical axis and 90 for full horizontal.
		return Quaternion.Euler(0,(Mathf.Atan2(h,v) * Mathf.Rad2Deg)+0,0);
		}
		
	/// <summary>
	/// Use x and y axis values to determine a rotation
	/// </summary>
    public Quaternion AxisToRotation (float valueX,float valueY) {
		return Quaternion.Euler(0,(Mathf.Atan2(valueX,valueY) * Mathf.Rad2Deg)+0,0);
		}
}
