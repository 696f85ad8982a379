/*
 * Each test builds its scene inside a Load callback, then advances time with Host.Step and
 * Host.Run and asserts on positions, active flags and component fields. Locals from the callback
 * are gone afterwards, so objects are fetched again with Find, Active or GameObject.FindWithTag.
 * Objects from Host.Prefab act only as originals; their copies appear under names ending in
 * "(Clone)", which the tests count. Each test runs one Host.Step after loading before it fires any
 * action.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Triggers, actions, pickups and loot, each in a small scene: actions are fired through
/// TriggerByDistance where they are ICGActions, or by their own public call as a button would.
/// </summary>
public class ActionTests : HostTest
{
	/// <summary>
	/// Makes a named object at the position and adds T to it, returning the component so a test can
	/// set its fields in one line.
	/// </summary>
	static T Action<T>(string name, Vector3 position) where T : Component
	{
		return Make(name, position).AddComponent<T>();
	}

	[Fact]
	public void TriggerFiresItsActionsByDistanceOrEntryAndResetsOnLeaving()
	{
		Load(() =>
		{
			// The player starts 10 units from the lift, outside its 5-unit trigger distance, so
			// nothing moves until the player is moved to 4 units.
			Player(new Vector3(0, 0, 10)).AddComponent<PlayerMortality>();
			GameObject lift = Make("Lift", Vector3.zero);
			TriggerByDistance near = lift.AddComponent<TriggerByDistance>();
			near.useDistanceToPlayer = true;
			near.triggerDistance = 5;
			ObjectMove move = lift.AddComponent<ObjectMove>();
			move.moveToPosition = new Vector3(0, 3, 0);
			move.moveStyle = ObjectMove.MoveStyle.Linear;
			GameObject pad = Make("Pad", new Vector3(10, 0, 0));
			// The pad's collider is a trigger and the crate above it is the only body with a
			// Rigidbody, so the crate falls into the pad instead of landing on it.
			pad.AddComponent<BoxCollider>().isTrigger = true;
			pad.AddComponent<AudioAction>().audioClip = new AudioClip();
			pad.AddComponent<TriggerByDistance>();
			pad.AddComponent<Checkpoint>();
			Make("Crate", new Vector3(10, 5, 0)).AddComponent<BoxCollider>().gameObject.AddComponent<Rigidbody>();
		});
		Transform player = GameObject.FindWithTag("Player").transform;
		ObjectMove lift = Find<ObjectMove>();
		Host.Step();
		player.position = new Vector3(0, 0, 4);
		Host.Run(1);
		// Within one second of the player coming in range, the linear move is expected to have
		// reached its goal exactly.
		Assert.Equal(new Vector3(0, 3, 0), lift.transform.position);
		player.position = new Vector3(0, 0, 10);
		Host.Run(1);
		// Moving the player back out to 10 units is expected to return the lift to its start
		// within a second.
		Assert.Equal(Vector3.zero, lift.transform.position);

		Host.Run(1);
		// The falling crate entering the trigger pad is expected to have played the AudioAction's
		// clip, while the Checkpoint on the same pad stays unactivated by the crate.
		Assert.NotNull(Find<AudioAction>().GetComponent<AudioSource>().lastPlayed);
		Assert.False(Find<Checkpoint>().activated);
	}

	[Fact]
	public void PlainActionsDoTheirWorkOnTrigger()
	{
		Load(() =>
		{
			Action<AudioAction>("Radio", Vector3.zero).action = AudioAction.AudioActionType.Pause;
			DestroyObject wrecker = Action<DestroyObject>("Wrecker", Vector3.zero);
			wrecker.destroyTarget = Make("Wall", Vector3.zero);
			wrecker.destroyTargets = new[] { Make("Brick", Vector3.zero) };
			wrecker.destroyDelay = 0.5f;
			// The Fuse has triggerAutomatically on and no targets, so the test expects it to be
			// gone after the first step.
			Action<DestroyObject>("Fuse", Vector3.zero).triggerAutomatically = true;
			EnableDisable toggle = Action<EnableDisable>("Switch", Vector3.zero);
			toggle.action = EnableDisable.EnableOrDisable.Toggle;
			toggle.target = Make("Lamp", Vector3.zero);
			toggle.targets = new[] { Make("Fan", Vector3.zero) };
			toggle.targets[0].SetActive(false);
			MessageAction message = Action<MessageAction>("Bell", Vector3.zero);
			message.target = Make("Guard", Vector3.zero);
			message.target.AddComponent<Mortality>();
			message.message = "TakeDamage";
			Action<QuitApplication>("Exit", Vector3.zero);
			Action<LoadLevel>("Door", Vector3.zero);
		});
		Host.Scene("Cellar", () => Make("Barrel", Vector3.zero));
		Host.Step();
		Assert.False(Active("Fuse"));
		// Adding the AudioAction is expected to have added an AudioSource with playOnAwake turned
		// off.
		Assert.False(Find<AudioSource>().playOnAwake);
		Find<AudioAction>().OnTrigger();
		Assert.True(Find<AudioSource>().paused);
		Find<DestroyObject>().OnTrigger();
		Host.Run(0.4f);
		// With a 0.5 s delay, both targets still exist at 0.4 s and are gone by 0.6 s, while the
		// Wrecker itself stays because it had targets.
		Assert.True(Active("Wall") && Active("Brick"));
		Host.Run(0.2f);
		Assert.False(Active("Wall") || Active("Brick"));
		Assert.True(Active("Wrecker"));

		EnableDisable toggle = Find<EnableDisable>();
		// Toggle flips each target on its own: the active Lamp turns off while the inactive Fan
		// turns on, and a second trigger flips both back.
		toggle.OnTrigger();
		Assert.False(toggle.target.activeSelf);
		Assert.True(toggle.targets[0].activeSelf);
		toggle.OnTrigger();
		Assert.True(toggle.target.activeSelf);
		Assert.False(toggle.targets[0].activeSelf);
		Find<MessageAction>().OnTrigger();
		// A single TakeDamage message through MessageAction is expected to leave the guard at
		// health 2.
		Assert.Equal(2, Find<Mortality>().currentHealth);
		Find<QuitApplication>().OnTrigger();
		Assert.True(Host.quit);

		LoadLevel door = Find<LoadLevel>();
		door.levelName = "Attic";
		// Only "Cellar" is registered with Host.Scene, so this call only has to not throw.
		door.OnTrigger();
		door.levelName = "Cellar";
		door.loadAdditively = true;
		door.OnTrigger();
		// An additive load keeps the current scene, so the Door remains beside the Cellar's
		// Barrel.
		Assert.True(Active("Door") && Active("Barrel"));
		door.loadAdditively = false;
		door.OnTrigger();
		// A plain load replaces the current scene, removing the Door while the newly loaded Barrel
		// is present.
		Assert.False(Active("Door"));
		Assert.True(Active("Barrel"));
	}

	[Fact]
	public void MoversEaseToTheirGoalAndBackAndToggle()
	{
		Load(() =>
		{
			ObjectMove move = Action<ObjectMove>("Door", new Vector3(1, 0, 0));
			move.moveToPosition = new Vector3(0, 2, 0);
			// With moveRelative on, the goal (0, 2, 0) is added to the start (1, 0, 0), giving (1,
			// 2, 0).
			move.moveRelative = true;
			move.moveSpeed = 10;
			ObjectRotate rotate = Action<ObjectRotate>("Hatch", Vector3.zero);
			rotate.rotateTo = new Vector3(0, 90, 0);
			rotate.rotateSpeed = 10;
			ObjectScale scale = Action<ObjectScale>("Balloon", Vector3.zero);
			scale.scaleToPosition = new Vector3(3, 0, 0);
			scale.scaleRelative = true;
			// The test expects a relative scaleToPosition of (3, 0, 0) to end at a uniform scale
			// of (3, 3, 3).
			scale.scaleSpeed = 10;
		});
		ObjectMove move = Find<ObjectMove>();
		ObjectRotate rotate = Find<ObjectRotate>();
		ObjectScale scale = Find<ObjectScale>();
		Host.Step();
		move.OnTrigger();
		rotate.OnTrigger();
		scale.OnTrigger();
		Host.Step();
		// After one step the door has covered 0.2 of its 2-unit path at moveSpeed 10.
		Assert.Equal(new Vector3(1, 0.2f, 0), move.transform.position);
		Host.Run(2);
		Assert.Equal(new Vector3(1, 2, 0), move.transform.position);
		// The last argument makes the euler angle match to one decimal place.
		Assert.Equal(90, rotate.transform.localEulerAngles.y, 1);
		Assert.Equal(new Vector3(3, 3, 3), scale.transform.localScale);
		// OnReset sends the mover home and OnToggle sends the rotator and scaler back, since each
		// of them is at its goal.
		move.OnReset();
		rotate.OnToggle();
		scale.OnToggle();
		Host.Run(2);
		Assert.Equal(new Vector3(1, 0, 0), move.transform.position);
		Assert.Equal(0, rotate.transform.localEulerAngles.y, 1);
		Assert.Equal(Vector3.one, scale.transform.localScale);
		// From the start position, OnToggle sends the mover to its goal again.
		move.OnToggle();
		Host.Run(2);
		Assert.Equal(new Vector3(1, 2, 0), move.transform.position);
	}

	[Fact]
	public void AnimationShakeSpawnAndSwitch()
	{
		Load(() =>
		{
			PlayLegacyAnimation play = Action<PlayLegacyAnimation>("Gate", Vector3.zero);
			play.legacyAnim = play.gameObject.AddComponent<Animation>();
			play.animClipName = new AnimationClip();
			play.animClipName.name = "open";
			Make("Camera", new Vector3(0, 5, 0), "MainCamera").AddComponent<Camera>();
			Action<ScreenShake>("Quake", Vector3.zero).useMainCamera = true;
			SpawnSomething spawner = Action<SpawnSomething>("Spawner", Vector3.zero);
			spawner.spawnThis = Host.Prefab("Slime");
			spawner.spawnSocket = Make("Socket", new Vector3(0, 0, 3)).transform;
			SwitchBetween lights = Action<SwitchBetween>("Lights", Vector3.zero);
			lights.switchBetweenThese = new[] { Make("Red", Vector3.zero), Make("Green", Vector3.zero), Make("Blue", Vector3.zero) };
			lights.notifyOnSwitch = Make("Panel", Vector3.zero);
			lights.notifyOnSwitch.AddComponent<Mortality>();
			lights.notifyMessage = "TakeDamage";
		});
		Host.Step();
		Find<PlayLegacyAnimation>().OnTrigger();
		Assert.True(Find<Animation>().IsPlaying("open"));

		Transform camera = Camera.main.transform;
		Find<ScreenShake>().OnTrigger();
		Host.Run(0.2f);
		Assert.NotEqual(new Vector3(0, 5, 0), camera.position);
		// After 0.2 s the camera is expected off its rest point but within the bound written here.
		Assert.InRange(Vector3.Distance(camera.position, new Vector3(0, 5, 0)), 0, 5 * 1.74f * 0.7f);
		Host.Run(0.4f);
		// By 0.6 s in total the shake is expected to be over, with the camera exactly back at (0,
		// 5, 0).
		Assert.Equal(new Vector3(0, 5, 0), camera.position);

		SpawnSomething spawner = Find<SpawnSomething>();
		spawner.OnTrigger();
		spawner.OnToggle();
		// Two clones in total means the OnToggle right after the first trigger spawned nothing,
		// while the trigger after 1.1 s spawned one more.
		Host.Run(1.1f);
		spawner.OnTrigger();
		Transform[] slimes = GameObject.FindObjectsOfType<Transform>().Where(t => t.name == "Slime(Clone)").ToArray();
		Assert.Equal(2, slimes.Length);
		// Clones are placed at the spawn socket, not at the spawner.
		Assert.Equal(new Vector3(0, 0, 3), slimes[0].position);

		SwitchBetween lights = Find<SwitchBetween>();
		lights.OnTrigger();
		// One trigger moves the active light from the first to the second.
		Assert.Equal(new[] { false, true, false }, lights.switchBetweenThese.Select(o => o.activeSelf));
		lights.OnPrevious();
		lights.OnPrevious();
		// Two steps back from the second light wrap around to the last one.
		Assert.Equal(new[] { false, false, true }, lights.switchBetweenThese.Select(o => o.activeSelf));
		lights.OnNext();
		lights.OnReset();
		// OnNext wraps from the last light to the first, and OnReset leaves the first light on.
		Assert.Equal(new[] { true, false, false }, lights.switchBetweenThese.Select(o => o.activeSelf));
		// The Panel receives a TakeDamage notification on these switches and is expected to end at
		// health 0.
		Assert.Equal(0, Find<Mortality>().currentHealth);
	}

	[Fact]
	public void PickupsHealGiveAttacksAndUpgradeMovement()
	{
		Load(() =>
		{
			GameObject player = Player(Vector3.zero);
			player.AddComponent<Mortality>().currentHealth = 1;
			player.AddComponent<ControlButtons>();
			player.AddComponent<MovementNormal>();
			GameObject sword = Make("Sword", Vector3.zero);
			sword.transform.parent = player.transform;
			// The sword is parented to the player, so the first attack belongs to the player's
			// hierarchy.
			player.GetComponent<ControlButtons>().attacks = new AttackBase[] { sword.AddComponent<AttackMelee>() };
			RestoreHealth potion = Action<RestoreHealth>("Potion", Vector3.zero);
			potion.healAmount = 1;
			potion.destroyAfterUse = false;
			potion.gameObject.AddComponent<BoxCollider>();
			GainAttack scroll = Action<GainAttack>("Scroll", Vector3.zero);
			scroll.characterController = player.GetComponent<ControlButtons>();
			scroll.attackPrefab = Host.Prefab("Fireball");
			scroll.attackPrefab.AddComponent<AttackRanged>().projectile = Host.Prefab("Flame");
			scroll.attackSocket = Make("Hand", new Vector3(0.5f, 1, 0)).transform;
			for (int i = 0; i < 2; i++)
			{
				UpgradeMovement boots = Action<UpgradeMovement>("Boots" + i, Vector3.zero);
				boots.movementTarget = player.GetComponent<MovementNormal>();
				boots.changeType = (UpgradeMovement.ChangeType)i;
				boots.moveMinSpeedChange = 1;
				boots.moveMaxSpeedChange = 10;
				boots.jumpPowerChange = 100;
				// Boots0 uses change type 0 and is single-use; Boots1 uses type 1 and can be
				// reused.
				boots.singleUseOnly = i == 0;
			}
		});
		Mortality health = Find<Mortality>();
		Host.Step();
		RestoreHealth potion = Find<RestoreHealth>();
		potion.OnTrigger();
		potion.OnTrigger();
		// Starting at 1, two uses of a heal of 1 are expected to leave health at 2, not 3.
		Assert.Equal(2, health.currentHealth);
		// With destroyAfterUse off, the potion is expected to stay but have its collider disabled.
		Assert.False(potion.GetComponent<Collider>().enabled);

		ControlButtons control = Find<ControlButtons>();
		AttackBase first = control.attacks[0];
		Find<GainAttack>().OnTrigger();
		// GainAttack appends the new attack and keeps the existing one at index 0.
		Assert.Equal(first, control.attacks[0]);
		Assert.IsType<AttackRanged>(control.attacks[1]);
		// The new attack is placed at the Hand socket's position and parented to the player.
		Assert.Equal(new Vector3(0.5f, 1, 0), control.attacks[1].transform.position);
		Assert.Equal(control.transform, control.attacks[1].transform.parent);

		MovementNormal movement = Find<MovementNormal>();
		UpgradeMovement[] boots = GameObject.FindObjectsOfType<UpgradeMovement>();
		// The test takes boots[0] to be Boots0 and boots[1] to be Boots1, in the order they were
		// made.
		boots[0].OnTrigger();
		Assert.Equal((6, 30, 1600), (movement.moveSpeedMin, movement.moveSpeedMax, movement.jumpPower));
		boots[1].OnTrigger();
		// Type 1 is expected to set the three values to exactly the changes given.
		Assert.Equal((1, 10, 100), (movement.moveSpeedMin, movement.moveSpeedMax, movement.jumpPower));
		Host.Step();
		// After a step the used Scroll and the single-use Boots0 are gone, while the reusable
		// Boots1 stays.
		Assert.False(Active("Scroll") || Active("Boots0"));
		Assert.True(Active("Boots1"));
	}

	[Fact]
	public void LootDropsAndTheChestOpensOnce()
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured during loading and the first step to count warnings, and it
		// is restored in finally so a failing load cannot leave it redirected.
		Console.SetOut(log);
		try
		{
			Load(() =>
			{
				GameObject coin = Host.Prefab("Coin"), gem = Host.Prefab("Gem");
				DropLoot crate = Action<DropLoot>("Crate", new Vector3(10, 0, 0));
				crate.loot = new[] { coin, gem };
				crate.dropMethod = DropLoot.DropType.DropEverything;
				GameObject chest = Make("Chest", Vector3.zero);
				chest.AddComponent<BoxCollider>();
				chest.AddComponent<AudioSource>();
				TreasureChest treasure = chest.AddComponent<TreasureChest>();
				treasure.loot = new[] { gem };
				treasure.numberOfItemsToDrop = 3;
				treasure.chestSound = new AudioClip();
				treasure.openFX.particleSystem = chest.AddComponent<ParticleSystem>();
				treasure.openFX.amountToEmit = 1;
				treasure.triggerWhen = CGBehaviour.DetectStyle.Both;
				treasure.tagsThatCanOpen = new[] { "Thief" };
				treasure.animationTarget = Make("Lid", Vector3.zero);
				treasure.animationTarget.AddComponent<Animation>();
				GameObject box = Make("Box", new Vector3(20, 0, 0));
				box.AddComponent<BoxCollider>();
				box.AddComponent<TreasureChest>().loot = new[] { coin };
				// The player starts 3 units from Box and moves toward it at 5 units per second.
				Player(new Vector3(20, 0, 3)).GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -5);
			});
			Host.Step();
		}
		finally
		{
			Console.SetOut(console);
		}
		// Only Box lacks an animation target, so exactly one such warning line is expected.
		Assert.Single(log.ToString().Split('\n'), l => l.Contains("has no animation target"));
		Find<DropLoot>().OnTrigger();
		Host.Step();
		Transform[] dropped = GameObject.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("(Clone)")).ToArray();
		// DropEverything drops one copy of each loot entry in list order, near the crate at x =
		// 10, and then the crate is removed.
		Assert.Equal(new[] { "Coin(Clone)", "Gem(Clone)" }, dropped.Select(t => t.name));
		Assert.All(dropped, t => Assert.InRange(t.position.x, 9, 11));
		Assert.False(Active("Crate"));

		TreasureChest chest = Find<TreasureChest>();
		GameObject thief = Make("Thief", new Vector3(0, 0, 1.5f), "Thief");
		// The thief's unit box spans z from 1 to 2 and the chest's from -0.5 to 0.5, so their
		// boxes do not overlap; the chest is still expected to open for the Thief tag within two
		// steps.
		thief.AddComponent<BoxCollider>();
		Host.Step();
		Host.Step();
		// One Gem clone comes from the crate and three from the chest's numberOfItemsToDrop.
		Assert.Equal(1 + 3, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "Gem(Clone)"));
		Assert.Equal("open", chest.animationTarget.GetComponent<Animation>().lastPlayed);
		Assert.Equal(1, chest.openFX.particleSystem.emitted);
		Assert.False(chest.GetComponent<Collider>().enabled);
		// After opening, the chest stays in the scene but disables its collider, so it opens only
		// once.
		Assert.True(Active("Chest"));
		Host.Run(0.5f);
		// One Coin clone comes from the crate; the second comes from Box, which the player has
		// reached by now.
		Assert.Equal(2, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "Coin(Clone)"));
	}
}
