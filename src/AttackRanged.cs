/*
 * Ranged attack that spawns the projectile prefab at this transform when the delayed hit fires.
 * Each shot spends one ammo unless ammo is unlimited, and the shot can replace the projectile's
 * hit tags.
 */
using UnityEngine;

public class AttackRanged : AttackBase {
	public GameObject projectile;
	public string[] overrideProjectileTags;
	public bool unlimitedAmmo = true;
	public int ammo = 10;

	public virtual void Awake () {
		if (projectile == null) {
			Debug.LogWarning(gameObject.name+" AttackRanged will not function without a Projectile");
			// With no projectile set, the component removes itself at Awake.
			Destroy(GetComponent<AttackRanged>());
			}
	}
	
	public override void AttackAfterDelay() {
		if (ammo > 0 || unlimitedAmmo) {
			if (unlimitedAmmo == false) { ammo--; }
			
			SafeAudioPlay(attackSFX);
			attackFX.Emit();

			GameObject instantiatedProjectile = Instantiate(projectile,transform.position,transform.rotation) as GameObject;

			if (overrideProjectileTags.Length > 0) {
				// Overriding tags requires a Projectile component on the spawned prefab.
				instantiatedProjectile.GetComponent<Projectile>().OverrideTags(overrideProjectileTags);				
			}

		}
	}	
	
	public void GetAmmo(int amount) {
		ammo += amount;
	}
	
	public void GetAmmo() {
		ammo += 1;
	}
}
