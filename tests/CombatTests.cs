/*
 * Tests the combat components one small scene at a time. Each test builds its objects inside Load,
 * steps the host so they start, then calls methods or sends the TakeDamage message. It asserts on
 * health, control state, events, ammo, velocities and emitted particles. Mob, Particles, Weapon,
 * Bullet and Arc build the colliders, Rigidbodies, child weapons and particle systems that those
 * components work with. Expected values are read against a full health of 3, which every Mortality
 * here starts with.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Health, damage, attacks and hazards, each in a small scene, with damage sent as the scripts send it.
/// </summary>
public class CombatTests : HostTest
{
	/// <summary>
	/// Enemies default to the Enemy tag; callers pass other tags to check what a hazard or bullet
	/// picks out.
	/// </summary>
	static GameObject Mob(string name, Vector3 position, string tag = "Enemy")
	{
		GameObject mob = Make(name, position, tag);
		mob.AddComponent<BoxCollider>();
		mob.AddComponent<Mortality>();
		return mob;
	}

	static ParticleSystem Particles(string name, Transform parent)
	{
		// The system is parented at the parent's position, so it shows among the parent's children
		// and its emitted count can be read.
		GameObject made = Make(name, parent.position);
		made.transform.parent = parent;
		return made.AddComponent<ParticleSystem>();
	}

	/// <summary>
	/// The attack sits on a child of the holder; radius sets that child's SphereCollider, 2 for the
	/// sword and 0.5 for the guns.
	/// </summary>
	static AttackBase Weapon<T>(GameObject holder, float radius) where T : AttackBase
	{
		GameObject weapon = Make("Weapon", holder.transform.position);
		weapon.transform.parent = holder.transform;
		T attack = weapon.AddComponent<T>();
		weapon.GetComponent<SphereCollider>().radius = radius;
		return attack;
	}

	/// <summary>
	/// The bullet gets a Hit effect child and a Body child; after a hit the ranged test expects
	/// only Hit left under it.
	/// </summary>
	static GameObject Bullet()
	{
		GameObject bullet = Host.Prefab("Bullet");
		Projectile projectile = bullet.AddComponent<Projectile>();
		projectile.hitEffect.particleSystem = Particles("Hit", bullet.transform);
		Make("Body", Vector3.zero).transform.parent = bullet.transform;
		return bullet;
	}

	static ProjectileArc Arc(string name, Vector3 position)
	{
		GameObject rock = Make(name, position);
		// Each caller sets throwForce, 5 for a thrown rock and 0 for a dropped stone.
		rock.AddComponent<SphereCollider>().radius = 0.2f;
		rock.AddComponent<Rigidbody>();
		ProjectileArc arc = rock.AddComponent<ProjectileArc>();
		arc.hitEffect.particleSystem = Particles("Dust", rock.transform);
		return arc;
	}

	[Fact]
	public void MortalityClampsHealthRaisesEventsAndDies()
	{
		Load(() => { Mob("Mob", Vector3.zero).AddComponent<ControlButtons>(); });
		Mortality mob = Find<Mortality>();
		mob.destroyOnDeath = true;
		Host.Step();
		int damaged = 0, healed = 0, died = 0;
		mob.eDamaged += () => damaged++;
		mob.eWasHealed += () => healed++;
		mob.eDied += () => died++;
		// Healing past full stops at 3, yet still raises one healed event.
		mob.RestoreHealth(5);
		Assert.Equal(3, mob.currentHealth);
		// The message form with no argument takes one point, 3 to 2.
		mob.gameObject.SendMessage("TakeDamage");
		Assert.Equal(2, mob.currentHealth);
		mob.TakeDamage(5);
		// Overkill clamps to 0, and the hit after death raises neither damaged nor died, so the
		// counts end at 2, 1, 1.
		mob.TakeDamage();
		Assert.Equal(0, mob.currentHealth);
		Assert.Equal((2, 1, 1), (damaged, healed, died));
		// Death takes control away; with destroyOnDeath the object is gone between 0.9 and 1.1
		// seconds later.
		Assert.False(Find<ControlButtons>().inControl);
		Host.Run(0.9f);
		Assert.True(mob);
		Host.Run(0.2f);
		Assert.False(mob);
	}

	[Fact]
	public void FallDamageAndExplosions()
	{
		Load(() => Mob("Mob", Vector3.zero));
		Mortality mob = Find<Mortality>();
		Host.Step();
		// Fall damage is off by default, so 100 does nothing; once on, 60 still does nothing and
		// 100 takes one point.
		mob.HitGround(100);
		Assert.Equal(3, mob.currentHealth);
		mob.takesFallDamage = true;
		mob.HitGround(60);
		mob.HitGround(100);
		Assert.Equal(2, mob.currentHealth);
		bool exploded = false;
		mob.eExploded += () => exploded = true;
		// Explode raises eExploded and takes the given damage; with no argument it takes the last
		// point here.
		mob.Explode(1);
		Assert.True(exploded);
		Assert.Equal(1, mob.currentHealth);
		mob.Explode();
		Assert.Equal(0, mob.currentHealth);
	}

	[Fact]
	public void StunTakesControlUntilRecoveredAndIsNotStacked()
	{
		Load(() =>
		{
			GameObject mob = Make("Mob", Vector3.zero, "Enemy");
			mob.AddComponent<BoxCollider>();
			mob.AddComponent<AIEnemy>().GetComponent<Rigidbody>().useGravity = false;
			mob.AddComponent<ControlButtons>();
		});
		Mortality mob = Find<Mortality>();
		AIEnemy ai = Find<AIEnemy>();
		ControlButtons control = Find<ControlButtons>();
		Host.Step();
		// A stun takes control and sets the AI to Recovering; a second stun at 0.5 seconds does
		// not extend the first, so control returns by 1.02 seconds.
		mob.GetStunned();
		Assert.False(control.inControl);
		Assert.Equal(CGBehaviour.EStates.Recovering, ai.currentState);
		Host.Run(0.5f);
		mob.GetStunned();
		Host.Run(0.52f);
		Assert.True(control.inControl);
		Assert.Equal(CGBehaviour.EStates.Idle, ai.currentState);
		// A 2-second stun is still on at 1.5 seconds.
		mob.GetStunned(2);
		Host.Run(1.5f);
		Assert.False(control.inControl);
		// A newer stun lasts its own time, past the end of the earlier one.
		mob.GetStunned(1);
		Host.Run(0.6f);
		Assert.False(control.inControl);
		Host.Run(0.5f);
		Assert.True(control.inControl && control.canMove);
	}

	[Fact]
	public void PlayerRespawnsWithSavedHealthOrReloadsTheLevel()
	{
		Load(() => { Player(Vector3.zero).AddComponent<PlayerMortality>(); });
		PlayerMortality player = Find<PlayerMortality>();
		Host.Step();
		// Health 2 and position zero are saved; after the lethal hit the player stays dead for 1.9
		// to 2.1 seconds, then respawns there with 2.
		player.TakeDamage(1);
		player.SaveCheckpoint();
		player.transform.position = new Vector3(5, 0, 0);
		player.TakeDamage(2);
		Host.Run(1.9f);
		Assert.Equal(0, player.currentHealth);
		Host.Run(0.2f);
		Assert.Equal(2, player.currentHealth);
		Assert.Equal(Vector3.zero, player.transform.position);

		// With reloadLevelOnDeath the scene reloads at once: the old player tests false and the
		// new one has 3.
		player.reloadLevelOnDeath = true;
		player.TakeDamage(2);
		Assert.False(player);
		Assert.Equal(3, Find<PlayerMortality>().currentHealth);
	}

	[Fact]
	public void AttackableShowsHitsThenDeathAndExplodes()
	{
		Load(() =>
		{
			foreach (string name in new[] { "Crate", "Barrel" })
			{
				GameObject crate = Make(name, Vector3.zero);
				crate.AddComponent<AudioSource>();
				Attackable attackable = crate.AddComponent<Attackable>();
				attackable.health = 2;
				attackable.hitFX.particleSystem = Particles("Hit", crate.transform);
				attackable.deathFX.particleSystem = Particles("Death", crate.transform);
				attackable.hitFX.amountToEmit = attackable.deathFX.amountToEmit = 1;
				attackable.hitSound = new AudioClip();
				attackable.deathSound = new AudioClip();
			}
		});
		Attackable[] both = GameObject.FindObjectsOfType<Attackable>();
		Attackable crate = both[0], barrel = both[1];
		// The first hit emits one hit particle and plays the hit sound.
		crate.gameObject.SendMessage("TakeDamage");
		Assert.Equal(1, crate.hitFX.particleSystem.emitted);
		Assert.Equal(crate.hitSound, crate.GetComponent<AudioSource>().lastPlayed);
		// 3 damage on the last point clamps health to 0 and plays the death effect and sound,
		// leaving the hit count at 1.
		crate.TakeDamage(3);
		Assert.Equal(0, crate.health);
		Assert.Equal(1, crate.deathFX.particleSystem.emitted);
		Assert.Equal(1, crate.hitFX.particleSystem.emitted);
		Assert.Equal(crate.deathSound, crate.GetComponent<AudioSource>().lastPlayed);
		// The crate is destroyed between 0.4 and 0.6 seconds after death.
		Host.Run(0.4f);
		Assert.True(crate);
		Host.Run(0.2f);
		Assert.False(crate);

		// With canExplode off Explode leaves health at 2; on, it empties the last point left after
		// one damage.
		barrel.canExplode = false;
		barrel.Explode();
		Assert.Equal(2, barrel.health);
		barrel.canExplode = true;
		barrel.TakeDamage(1);
		barrel.Explode();
		Assert.Equal(0, barrel.health);
	}

	[Fact]
	public void MeleeLocksControlsWaitsForCooldownAndHitsOnlyTheFirstWithoutSplash()
	{
		Load(() =>
		{
			GameObject hero = Player(Vector3.zero);
			hero.AddComponent<ControlButtons>();
			AttackMelee sword = (AttackMelee)Weapon<AttackMelee>(hero, 2);
			sword.damage = 2;
			sword.knockbackAttack.useKnockback = true;
			sword.knockbackAttack.power = 10;
			Mob("Goblin", new Vector3(0, 0, 1)).AddComponent<Rigidbody>().useGravity = false;
			Mob("Orc", new Vector3(1, 0, 0));
		});
		AttackMelee attack = Find<AttackMelee>();
		Mortality[] mobs = GameObject.FindObjectsOfType<Mortality>();
		Host.Step();
		int attacks = 0;
		attack.eAttack += () => attacks++;
		// eAttack fires and controls lock at once, but damage lands within 0.22 seconds: the
		// goblin 1 unit along z drops 3 to 1 and is pushed forward, while the orc, also in range,
		// keeps 3.
		attack.Attack();
		Assert.False(Find<ControlButtons>().inControl);
		Assert.Equal(1, attacks);
		Host.Run(0.22f);
		Assert.Equal(new float[] { 1, 3 }, mobs.Select(m => m.currentHealth));
		Assert.True(mobs[0].GetComponent<Rigidbody>().velocity.z > 0);
		// An Attack inside the cooldown does nothing; 0.3 seconds later the goblin still has 1 and
		// control has returned.
		attack.Attack();
		Host.Run(0.3f);
		Assert.Equal(1, mobs[0].currentHealth);
		Assert.True(Find<ControlButtons>().inControl);

		// With splash both are hit, 1 to 0 and 3 to 1; DamageAll then takes the orc's last point.
		attack.splashDamage = true;
		attack.Attack();
		Host.Run(0.22f);
		Assert.Equal(new float[] { 0, 1 }, mobs.Select(m => m.currentHealth));
		attack.DamageAll();
		Assert.Equal(0, mobs[1].currentHealth);
	}

	[Fact]
	public void RangedAttackSpendsAmmoAndItsProjectileHitsTheFirstTaggedTarget()
	{
		Load(() =>
		{
			AttackRanged gun = (AttackRanged)Weapon<AttackRanged>(Player(Vector3.zero), 0.5f);
			gun.projectile = Bullet();
			gun.unlimitedAmmo = false;
			gun.ammo = 1;
			gun.attackDelay = 0;
			gun.overrideProjectileTags = new[] { "Orc" };
			Mob("Goblin", new Vector3(0, 0, 2));
			Mob("Orc", new Vector3(0, 0, 4), "Orc");
		});
		AttackRanged gun = Find<AttackRanged>();
		Host.Step();
		// attackDelay 0 fires the one round at once; overrideProjectileTags makes the bullet
		// ignore the goblin at z = 2 and hit the Orc-tagged mob at z = 4.
		gun.Attack();
		Assert.Equal(0, gun.ammo);
		Projectile bullet = Find<Projectile>();
		Host.Run(0.6f);
		Assert.Equal(new float[] { 3, 2 }, GameObject.FindObjectsOfType<Mortality>().Select(m => m.currentHealth));
		// The landed bullet stops flying and keeps only its Hit child, then is destroyed within
		// 1.1 seconds more.
		Assert.False(bullet.inFlight);
		Assert.Equal(new[] { "Bullet(Clone)", "Hit" }, bullet.GetComponentsInChildren<Transform>().Select(t => t.name));
		Host.Run(1.1f);
		Assert.False(bullet);

		// With no ammo no projectile appears; GetAmmo(2) then GetAmmo() bring 0 to 3.
		gun.Attack();
		Host.Step();
		Assert.Null(Find<Projectile>());
		gun.GetAmmo(2);
		gun.GetAmmo();
		Assert.Equal(3, gun.ammo);
	}

	[Fact]
	public void ProjectileStopsAtMaxDistanceAndArcStunsWhatItHits()
	{
		Load(() =>
		{
			GameObject bullet = Make("Bullet", Vector3.zero);
			bullet.AddComponent<Projectile>().hitEffect.particleSystem = Particles("Hit", bullet.transform);
			Arc("Rock", new Vector3(10, 1, 0)).throwForce = 5;
			GameObject mob = Mob("Goblin", new Vector3(10, 0, 0));
			mob.AddComponent<ControlButtons>();
			// A stone dropped on plain ground, which an enemy then walks into.
			Arc("Stone", new Vector3(20, 1, 0)).throwForce = 0;
			Make("Ground", new Vector3(20, -0.5f, 0)).AddComponent<BoxCollider>();
			Mob("Orc", new Vector3(25, 0.5f, 0));
		});
		Projectile bullet = Find<Projectile>();
		ProjectileArc arc = Find<ProjectileArc>();
		Host.Step();
		// The rock with throwForce 5 leaves upward, pitched 310 to 340 degrees; forcing it down
		// onto the goblin below takes one point and stuns it.
		Assert.True(arc.GetComponent<Rigidbody>().velocity.y > 0);
		Assert.InRange(arc.transform.eulerAngles.x, 310, 340);
		arc.GetComponent<Rigidbody>().velocity = Vector3.down;
		Host.Run(0.5f);
		Mortality mob = Find<Mortality>();
		Assert.Equal(2, mob.currentHealth);
		Assert.True(mob.isStunned);
		Mortality orc = GameObject.FindObjectsOfType<Mortality>()[1];
		// The orc walks onto the stone dropped with no force and keeps full health.
		orc.transform.position = new Vector3(20, 0.5f, 0);
		Host.Step();
		Assert.Equal(3, orc.currentHealth);
		Host.Run(1.3f);
		// The bullet at the origin has stopped flying with z between 10 and 10.2.
		Assert.False(bullet.inFlight);
		Assert.InRange(bullet.transform.position.z, 10, 10.2f);
	}

	[Fact]
	public void TurretFiresAlwaysInsideItsTriggerOrWithinRange()
	{
		AttackRanged[] guns = new AttackRanged[3];
		Load(() =>
		{
			GameObject bullet = Bullet();
			for (int i = 0; i < 3; i++)
			{
				GameObject turret = Make("Turret" + i, new Vector3(20 * i, 0, 0));
				turret.AddComponent<SphereCollider>().isTrigger = true;
				RangedTurret shooter = turret.AddComponent<RangedTurret>();
				// i sets both the attack style, as the enum value i, and the position, 20 times i
				// along x.
				shooter.attackStyle = (RangedTurret.AttackStyle)i;
				shooter.startAttackingAt = 1;
				guns[i] = shooter.attackRanged = (AttackRanged)Weapon<AttackRanged>(turret, 0.5f);
				guns[i].projectile = bullet;
				guns[i].attackDelay = 0;
				guns[i].unlimitedAmmo = false;
			}
			Player(new Vector3(0, 0, 30));
		});
		Host.Run(3.1f);
		// The guns start with 10 rounds. Turret 0 spends rounds wherever the player is. Turret 1
		// spends only while the player stands at x = 20, and turret 2 only once the player is at
		// 40, 0, 5.
		Assert.Equal(new[] { 8, 10, 10 }, guns.Select(g => g.ammo));
		Transform player = GameObject.FindWithTag("Player").transform;
		player.position = new Vector3(20, 0, 0);
		Host.Run(3.1f);
		Assert.Equal(new[] { 7, 8, 10 }, guns.Select(g => g.ammo));
		player.position = new Vector3(40, 0, 5);
		Host.Run(3.1f);
		Assert.Equal(new[] { 5, 8, 8 }, guns.Select(g => g.ammo));
	}

	[Fact]
	public void HazardHurtsTaggedObjectsOncePerCooldownWithKnockback()
	{
		Load(() =>
		{
			GameObject spikes = Make("Spikes", Vector3.zero);
			spikes.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
			DamageOnTouch hazard = spikes.AddComponent<DamageOnTouch>();
			hazard.knockback.useKnockback = true;
			hazard.knockback.power = 50;
			Mob("Player", new Vector3(0, 3, 0), "Player").AddComponent<Rigidbody>().useGravity = false;
			Mob("Crate", new Vector3(1, 1.5f, 1), "Untagged").AddComponent<Rigidbody>().useGravity = false;
		});
		Mortality[] both = GameObject.FindObjectsOfType<Mortality>();
		Mortality player = both[0], crate = both[1];
		// Both bodies float above the spikes, then fall; the loop steps at most 100 frames until
		// the player is hurt.
		Host.Run(1.1f);
		crate.GetComponent<Rigidbody>().useGravity = player.GetComponent<Rigidbody>().useGravity = true;
		for (int i = 0; i < 100 && player.currentHealth == 3; i++) { Host.Step(); }
		// Only the Player-tagged body is hurt, stunned and knocked upward; the untagged crate
		// keeps 3.
		Assert.Equal(2, player.currentHealth);
		Assert.True(player.isStunned);
		Assert.True(player.GetComponent<Rigidbody>().velocity.y > 0);
		Assert.Equal(3, crate.currentHealth);

		DamageOnTouch hazard = Find<DamageOnTouch>();
		// With OverlapSphere the player resting on the spikes is hurt again only after the
		// cooldown: still 2 at 0.5 seconds, 1 by 1.1.
		hazard.collisionDetectionStyle = CGBehaviour.DetectStyle.OverlapSphere;
		Host.Run(0.5f);
		Assert.Equal(2, player.currentHealth);
		Host.Run(0.6f);
		Assert.Equal(1, player.currentHealth);
	}

	[Fact]
	public void BombGoesOffOnceAndSetsOffTheOthers()
	{
		Load(() =>
		{
			GameObject blast = Host.Prefab("Blast");
			for (int i = 0; i < 2; i++)
			{
				GameObject bomb = Make("Bomb" + i, new Vector3(2 * i, 0, 0));
				bomb.AddComponent<BoxCollider>().isTrigger = true;
				Bomb fuse = bomb.AddComponent<Bomb>();
				fuse.explosionFX = blast;
				fuse.knockback.useKnockback = true;
				fuse.knockback.power = 50;
			}
			GameObject mob = Mob("Goblin", new Vector3(4, 0, 0));
			mob.AddComponent<Rigidbody>().useGravity = false;
		});
		Mortality mob = Find<Mortality>();
		int exploded = 0;
		mob.eExploded += () => exploded++;
		Host.Run(1.1f);
		// The goblin starts out of reach at x = 4; moved to x = -1 it sets off bomb 0, and within
		// that frame bomb 1 goes off too.
		mob.transform.position = new Vector3(-1, 0, 0);
		Host.Step();
		// Each bomb goes off once: two blasts, both bombs gone, two eExploded events, health 0,
		// and knockback toward negative x.
		Assert.Equal(2, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "Blast(Clone)"));
		Assert.Empty(GameObject.FindObjectsOfType<Bomb>());
		Assert.Equal(2, exploded);
		Assert.Equal(0, mob.currentHealth);
		Assert.True(mob.GetComponent<Rigidbody>().velocity.x < 0);
	}

	[Fact]
	public void EffectEmittedAtAPlaceGoesThereWithoutASocket()
	{
		Load(() => Particles("Sparks", Make("Holder", Vector3.zero).transform));
		CGBehaviour.FX fx = new CGBehaviour.FX { particleSystem = Find<ParticleSystem>(), amountToEmit = 2 };
		// Emitting at a place moves and turns the particle system's own transform, then emits
		// amountToEmit particles.
		fx.Emit(new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0));
		Assert.Equal(new Vector3(1, 2, 3), fx.particleSystem.transform.position);
		Assert.Equal(90, fx.particleSystem.transform.eulerAngles.y, 2);
		Assert.Equal(2, fx.particleSystem.emitted);
	}
}
