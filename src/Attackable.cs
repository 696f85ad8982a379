/*
 * Holds health. TakeDamage lowers it, showing hit effects while health remains and death effects
 * once it reaches zero. A coroutine then destroys the object after deathDelay. baseHealth keeps
 * the starting health so Explode can deal all of it in one blow.
 */
using UnityEngine;
using System.Collections;

public class Attackable : CGBehaviour {
	public float deathDelay = 0.5f;
	public FX hitFX;
	public FX deathFX;
	public AudioClip hitSound;
	public AudioClip deathSound;
	public float health = 1.0f;
	[HideInInspector] public float baseHealth;
	public bool canExplode = true;
	
	public void Awake() {
		baseHealth = health;	
	}
		
	public virtual void TakeDamage(float amount) {
		// Already destroyed: further hits show nothing again.
		if (health <= 0) { return; }
		// The clamp stops health going negative: health 1 taking 3 ends at 0.
		health = Mathf.Clamp(health -= amount,0,Mathf.Infinity);
		if (health > 0) {
			ShowHit();	
		}
		else {
			ShowDestroy();
		}
	}
	
	public virtual void Explode() {
		if (canExplode == true) { TakeDamage(baseHealth); }
	}
	
	/// <summary>
	/// SendMessage("TakeDamage") callers reach this overload, so each message costs exactly one
	/// point.
	/// </summary>
	public virtual void TakeDamage() {
		if (health <= 0) { return; }
		health = Mathf.Clamp(health -= 1,0,Mathf.Infinity);
		if (health > 0) {
			ShowHit();	
		}
		else {
			ShowDestroy();
		}
	}
	

	public virtual void ShowHit() {
		hitFX.Emit();
		SafeAudioPlay(hitSound);
	}
	
	public virtual void ShowDestroy() {
		health = 0;
		deathFX.Emit();
		SafeAudioPlay(deathSound);
		StartCoroutine(WaitToDie());
	}
	
	public virtual IEnumerator WaitToDie() {
		float timer = deathDelay;
		// The timer is lowered once per frame, so destruction comes after about deathDelay
		// seconds.
		while (timer >= 0) {
			yield return 0;
			timer -= Time.deltaTime;
		}
		SafeDestroy(gameObject);
	}
}
