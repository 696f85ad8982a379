/*
 * Checks checkpoint respawn and ammo pickup in small host scenes by moving the player through
 * velocity or position and then reading the saved respawn point, health and ammo counts.
 */
using UnityEngine;
using Xunit;

public class TriggerTests : HostTest
{
	[Fact]
	public void CheckpointIsWhereThePlayerRespawns()
	{
		Load(() =>
		{
			Player(Vector3.zero).AddComponent<PlayerMortality>();
			GameObject checkpoint = Make("Checkpoint", new Vector3(0, 0, 5));
			checkpoint.AddComponent<BoxCollider>().isTrigger = true;
			checkpoint.AddComponent<Checkpoint>();
		});
		PlayerMortality player = Find<PlayerMortality>();
		// Moving at 5 units per second for two seconds carries the player through the checkpoint
		// trigger at z 5; the saved z lies between 3.9 and 4.2.
		player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 5);
		Host.Run(2);
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		float saved = player.checkPointPosition.z;
		Assert.InRange(saved, 3.9f, 4.2f);

		// Three damage points are fatal here, and 2.5 seconds later the player is back at the
		// saved z with health 3.
		player.TakeDamage(3);
		Host.Run(2.5f);
		Assert.Equal(saved, player.transform.position.z, 3);
		Assert.Equal(3, player.currentHealth);
	}

	[Fact]
	public void AmmoGivesItsAmmoToTheRangedAttacksAndIsGone()
	{
		AttackRanged gun = null;
		Load(() =>
		{
			GameObject player = Player(Vector3.zero);
			gun = Make("Gun", Vector3.zero).AddComponent<AttackRanged>();
			gun.transform.parent = player.transform;
			gun.projectile = Host.Prefab("Bullet");
			gun.ammo = 2;
			player.AddComponent<ControlButtons>().attacks = new AttackBase[] { gun };
			Make("Ammo", new Vector3(0, 0, 5)).AddComponent<Ammo>().amountOfAmmo = 3;
		});
		Host.Step();
		Assert.Equal(2, gun.ammo);
		// Placing the player at z 4, one unit from the pickup, adds its 3 to the gun's 2 and
		// removes the pickup.
		Find<ControlButtons>().transform.position = new Vector3(0, 0, 4);
		Host.Step();
		Assert.Equal(5, gun.ammo);
		Assert.Null(Find<Ammo>());
	}
}
