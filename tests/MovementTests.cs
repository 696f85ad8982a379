/*
 * Sets up small scenes through the host and checks how player controls, movement, enemy AI,
 * animation sync and camera follow respond. Each test builds its scene in Load, then finds the
 * components it needs. It then alternates host input (axes, buttons, mouse) with Host.Step or
 * Host.Run, asserting on velocity, facing, state or animator output in between. The static helpers
 * build the shared pieces: a flat ground and a one-unit walker carrying MovementNormal, optionally
 * with ControlButtons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Controls, movement, enemy AI, animation sync and camera follow, each in a small scene on a flat
/// ground, with the player's axes, buttons and mouse set through the host.
/// </summary>
public class MovementTests : HostTest
{
	/// <summary>
	/// Lays a 40 by 40 box whose top face sits at y 0, so a one-unit walker placed at y 0.5 starts
	/// resting on it, and the ground's edges lie at x and z of plus or minus 20, which the
	/// edge-detection test relies on.
	/// </summary>
	static void Ground()
	{
		Make("Ground", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
	}

	// A one-unit box standing at position with a MovementNormal, tagged as given.
	static MovementNormal Walker(Vector3 position, string tag = "Player")
	{
		GameObject walker = Make("Walker", position, tag);
		walker.AddComponent<BoxCollider>();
		MovementNormal movement = walker.AddComponent<MovementNormal>();
		movement.jumpPower = 5;
		return movement;
	}

	/// <summary>
	/// Builds the ground plus a Player-tagged walker at position and adds ControlButtons to it;
	/// tests then reach the walker's Rigidbody through GetComponent.
	/// </summary>
	static ControlButtons Buttons(Vector3 position)
	{
		Ground();
		return Walker(position).gameObject.AddComponent<ControlButtons>();
	}

	[Fact]
	public void StickTurnsAndMovesScaledByTiltOnTheMappedAxes()
	{
		Load(() =>
		{
			ControlButtons control = Buttons(new Vector3(0, 0.5f, 0));
			control.horizontalAxis = "MoveX";
			control.verticalAxis = "MoveY";
			GameObject camera = Make("Camera", new Vector3(0, 5, -5), "MainCamera");
			camera.AddComponent<Camera>();
			camera.transform.rotation = Quaternion.Euler(0, 90, 0);
		});
		ControlButtons buttons = Find<ControlButtons>();
		Rigidbody body = buttons.GetComponent<Rigidbody>();
		// With the camera yawed to 90, half tilt on MoveX turns the walker to yaw 90 and gives
		// about 2.5 units per second along x, while full tilt gives about 5, so speed scales with
		// tilt.
		Host.Run(0.1f);
		Host.SetAxis("MoveX", 0.5f);
		Host.Run(0.1f);
		Assert.Equal(90, buttons.transform.eulerAngles.y, 1);
		Assert.InRange(body.velocity.x, 2.4f, 2.6f);
		Host.SetAxis("MoveX", 1);
		Host.Run(0.1f);
		Assert.InRange(body.velocity.x, 4.9f, 5.3f);

		// In camera-direction mode, pushing MoveY forward keeps yaw 90, matching the camera's yaw;
		// once canMove is false, pulling MoveY back leaves the facing unchanged.
		buttons.useCameraDirection = true;
		Host.SetAxis("MoveX", 0);
		Host.SetAxis("MoveY", 1);
		Host.Run(0.1f);
		Assert.Equal(90, buttons.transform.eulerAngles.y, 1);
		buttons.canMove = false;
		Host.SetAxis("MoveY", -1);
		Host.Run(0.1f);
		Assert.Equal(90, buttons.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void RotateStyleDiagonalsAndNoControlsInAir()
	{
		Load(() => Buttons(new Vector3(0, 0.5f, 0)).leftRightControls = ControlButtons.HorizUse.rotatePlayer);
		ControlButtons buttons = Find<ControlButtons>();
		Rigidbody body = buttons.GetComponent<Rigidbody>();
		// In rotate style one step at full Horizontal turns the walker by 2 degrees rather than
		// snapping it, and Vertical -1 then gives a velocity against its forward.
		Host.Run(0.1f);
		Host.SetAxis("Horizontal", 1);
		Host.Step();
		Assert.Equal(2, buttons.transform.eulerAngles.y, 1);
		Host.SetAxis("Horizontal", 0);
		Host.SetAxis("Vertical", -1);
		Host.Step();
		Assert.True(Vector3.Dot(body.velocity, buttons.transform.forward) < 0);

		// With diagonals off, 0.3 sideways against 0.8 forward keeps facing at 0, and with both
		// axes at 0.3 the x velocity still stays zero.
		buttons.leftRightControls = ControlButtons.HorizUse.movePlayer;
		buttons.moveDiagonally = false;
		Host.SetAxis("Horizontal", 0.3f);
		Host.SetAxis("Vertical", 0.8f);
		Host.Step();
		Assert.Equal(0, buttons.transform.eulerAngles.y, 1);
		Host.SetAxis("Vertical", 0.3f);
		Host.Step();
		Assert.Equal(0, body.velocity.x, 3);

		// Lifted to y 5 and stopped, the walker falls for 0.1 seconds with full Horizontal input
		// yet gains no x velocity.
		buttons.noControlsInAir = true;
		buttons.transform.position = new Vector3(0, 5, 0);
		body.velocity = Vector3.zero;
		Host.SetAxis("Horizontal", 1);
		Host.Run(0.1f);
		Assert.Equal(0, body.velocity.x, 3);
	}

	[Fact]
	public void ButtonsRunJumpAttackAndInteract()
	{
		Load(() =>
		{
			ControlButtons control = Buttons(new Vector3(0, 0.5f, 0));
			control.runButton = "Run";
			AttackBase[] attacks = new AttackBase[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject weapon = Make("Weapon" + i, Vector3.zero);
				weapon.transform.parent = control.transform;
				attacks[i] = weapon.AddComponent<AttackMelee>();
			}
			control.attacks = attacks;
			GameObject door = Make("Door", new Vector3(0, 0.5f, 1));
			door.AddComponent<BoxCollider>().isTrigger = true;
			door.AddComponent<TriggerByDistance>();
			door.AddComponent<ObjectMove>().moveToPosition = new Vector3(0, 5, 1);
		});
		ControlButtons buttons = Find<ControlButtons>();
		Host.Run(1.1f);
		// Holding Run and Jump in the same step both sets isRunning and gives upward velocity.
		Host.SetButton("Run", true);
		Host.SetButton("Jump", true);
		Host.Step();
		Assert.True(buttons.movement.isRunning);
		Assert.True(buttons.GetComponent<Rigidbody>().velocity.y > 0);
		Host.SetButton("Run", false);
		Host.SetButton("Jump", false);
		// With runAxis set, a reading of 0.7 on that axis also counts as running.
		buttons.runAxis = "Trigger";
		Host.SetAxis("Trigger", 0.7f);
		// With Fire2 and Fire3 held, only the second attack starts its cooldown. A second later,
		// the door one unit ahead (trigger collider, TriggerByDistance, ObjectMove toward y 5) has
		// risen above y 1.
		Host.SetButton("Fire2", true);
		Host.SetButton("Fire3", true);
		Host.Step();
		Assert.True(buttons.movement.isRunning);
		AttackBase[] attacks = buttons.attacks;
		Assert.True(attacks[0].cooldown == 0 && attacks[1].cooldown > 0);
		Host.Run(1);
		Assert.True(Find<ObjectMove>().transform.position.y > 1);
	}

	[Fact]
	public void TouchTurnsTowardThePointerMovesAndDoubleClickAttacks()
	{
		Load(() =>
		{
			Ground();
			GameObject camera = Make("Camera", new Vector3(0, 10, -10), "MainCamera");
			camera.AddComponent<Camera>().transform.LookAt(Vector3.zero);
			ControlTouch touch = Walker(new Vector3(-5, 0.5f, 0)).gameObject.AddComponent<ControlTouch>();
			GameObject weapon = Make("Weapon", Vector3.zero);
			weapon.transform.parent = touch.transform;
			touch.attacks = new AttackBase[] { weapon.AddComponent<AttackMelee>() };
		});
		ControlTouch touch = Find<ControlTouch>();
		// The camera at (0, 10, -10) looks at the origin; pressing at screen point (640, 360)
		// turns the walker at x -5 to a yaw between 80 and 100 and moves it along +x, while a
		// single press starts no attack.
		Host.Run(0.1f);
		Host.SetMouse(640, 360);
		Host.SetMouseButton(true);
		Host.Run(0.1f);
		Assert.InRange(touch.transform.eulerAngles.y, 80, 100);
		Assert.True(touch.GetComponent<Rigidbody>().velocity.x > 1);
		Assert.Equal(0, touch.attacks[0].cooldown);
		// Releasing and pressing again within two steps counts as a double click and starts the
		// attack's cooldown.
		Host.SetMouseButton(false);
		Host.Step();
		Host.SetMouseButton(true);
		Host.Step();
		Assert.True(touch.attacks[0].cooldown > 0);
	}

	[Fact]
	public void TouchIn2DJumpsTowardAHigherPoint()
	{
		Load(() =>
		{
			Ground();
			Make("Camera", new Vector3(0, 1, -10), "MainCamera").AddComponent<Camera>();
			Walker(new Vector3(0, 0.5f, 0)).gameObject.AddComponent<ControlTouch>().moveIn2D = true;
		});
		// In 2D mode, a press at screen point (900, 700) gives the walker upward velocity within
		// one step.
		Host.Run(1.1f);
		Host.SetMouse(900, 700);
		Host.SetMouseButton(true);
		Host.Step();
		Assert.True(Find<ControlTouch>().GetComponent<Rigidbody>().velocity.y > 0);
	}

	[Fact]
	public void SetVelocityRampsRunsFasterAndStopsAtEdges()
	{
		Load(() => Buttons(new Vector3(0, 0.5f, -18)).runButton = "Run");
		MovementNormal movement = Find<MovementNormal>();
		// With acceleration 10 and drag 20, one second of full forward brings moveSpeedCurrent to
		// between 14 and 15.1, and a single step holding Run sets it to 20.
		movement.acceleration = 10;
		movement.GetComponent<Rigidbody>().drag = 20;
		Host.SetAxis("Vertical", 1);
		Host.Run(1);
		Assert.InRange(movement.moveSpeedCurrent, 14, 15.1f);
		Host.SetButton("Run", true);
		Host.Step();
		Assert.Equal(20, movement.moveSpeedCurrent, 1);
		// Two more seconds carry the walker from near z -18 to the far edge at z 20, where edge
		// detection holds it between 18 and 19.6; walking back for three seconds stops it between
		// -19.6 and -18.
		Host.Run(2);
		Assert.InRange(movement.transform.position.z, 18, 19.6f);
		Host.SetButton("Run", false);
		Host.SetAxis("Vertical", -1);
		Host.Run(3);
		Assert.InRange(movement.transform.position.z, -19.6f, -18);
		// Without edge detection, half a second carries it past z -20, off the ground; releasing
		// the axis then resets the current speed to moveSpeedMin.
		movement.useEdgeDetection = false;
		Host.Run(0.5f);
		Assert.True(movement.transform.position.z < -20);
		Host.SetAxis("Vertical", 0);
		Host.Step();
		Assert.Equal(movement.moveSpeedMin, movement.moveSpeedCurrent);
	}

	[Fact]
	public void TurnStylesAndForceLimit()
	{
		Load(() => { Ground(); Walker(new Vector3(0, 0.5f, 0)); });
		MovementNormal movement = Find<MovementNormal>();
		Host.Step();
		// Turn(90f) sets the yaw in one call, whereas LerpRotation moves only part of the way
		// toward 180, landing between 100 and 110.
		movement.Turn(90f);
		Assert.Equal(90, movement.transform.eulerAngles.y, 1);
		movement.turnStyle = MovementBase.TurnStyle.LerpRotation;
		movement.Turn(new Vector3(0, 180, 0));
		Assert.InRange(movement.transform.eulerAngles.y, 100, 110);

		// AddForce pushes forward on each of 100 steps, yet the asserted speed of 3.9 to 5 stays
		// near moveSpeedMax of 4.
		movement.moveStyle = MovementNormal.MoveStyle.AddForce;
		movement.moveSpeedMax = 4;
		for (int i = 0; i < 100; i++) { movement.Move(Vector3.forward); Host.Step(); }
		Assert.InRange(movement.GetComponent<Rigidbody>().velocity.magnitude, 3.9f, 5);
	}

	[Fact]
	public void JumpsOnlyFromTheGroundAndLandingHurts()
	{
		Load(() =>
		{
			Mortality mortality = Buttons(new Vector3(0, 0.5f, 0)).gameObject.AddComponent<Mortality>();
			mortality.takesFallDamage = true;
			mortality.fallDamageVelocity = 8;
		});
		MovementNormal movement = Find<MovementNormal>();
		Mortality mortality = Find<Mortality>();
		// Jump timing as traced: a Jump 0.1 seconds in leaves vertical velocity at 0; after
		// another second Jump returns false; 0.12 seconds later the walker is not grounded and
		// Jump returns true.
		Host.Run(0.1f);
		movement.Jump();
		Assert.Equal(0, movement.GetComponent<Rigidbody>().velocity.y);
		Host.Run(1);
		Assert.False(movement.Jump());
		Host.Run(0.12f);
		Assert.False(movement.isGrounded);
		Assert.True(movement.Jump());
		// Landing after that jump leaves health at 3, while a drop from y 4 with
		// fallDamageVelocity 8 costs one point.
		Host.Run(1);
		Assert.True(movement.isGrounded);
		Assert.Equal(3, mortality.currentHealth);
		movement.transform.position = new Vector3(0, 4, 0);
		Host.SetAxis("Horizontal", 1);
		Host.Run(1);
		Assert.True(movement.isGrounded);
		Assert.Equal(2, mortality.currentHealth);
	}

	[Fact]
	public void FollowWalksToItsTargetAndCatchesUpThroughWalls()
	{
		Load(() =>
		{
			Ground();
			Follow follow = Walker(new Vector3(0, 0.5f, 0), "Untagged").gameObject.AddComponent<Follow>();
			follow.target = Make("Target", new Vector3(0, 0.5f, 2)).transform;
		});
		Follow pet = GameObject.FindObjectsOfType<Follow>().Single();
		// With the target two units ahead, the follower has not moved along z after half a second.
		// At 6 units along x it moves toward +x and faces yaw 90. At 20 units it switches gravity
		// off and its collider to a trigger within one step.
		Host.Run(0.5f);
		Assert.Equal(0, pet.transform.position.z, 2);
		pet.target.position = new Vector3(6, 0.5f, 0);
		Host.Run(0.1f);
		Assert.True(pet.GetComponent<Rigidbody>().velocity.x > 0);
		Assert.Equal(90, pet.transform.eulerAngles.y, 1);
		pet.target.position = new Vector3(20, 0.5f, 0);
		Host.Step();
		Assert.False(pet.GetComponent<Rigidbody>().useGravity);
		Assert.True(pet.GetComponent<Collider>().isTrigger);
	}

	[Fact]
	public void EnemyChasesAttacksInRangeAndClosesIn()
	{
		Load(() =>
		{
			Ground();
			AIEnemy ai = Walker(new Vector3(0, 0.5f, 0), "Enemy").gameObject.AddComponent<AIEnemy>();
			ai.GetComponent<Rigidbody>().drag = 20;
			GameObject claw = Make("Claw", Vector3.zero), bow = Make("Bow", Vector3.zero);
			claw.transform.parent = bow.transform.parent = ai.transform;
			AttackRanged ranged = bow.AddComponent<AttackRanged>();
			ranged.projectile = Host.Prefab("Arrow");
			ai.attacks = new AttackBase[] { claw.AddComponent<AttackMelee>(), ranged };
			Player(new Vector3(0, 0.5f, 10));
		});
		AIEnemy ai = Find<AIEnemy>();
		Transform player = GameObject.FindWithTag("Player").transform;
		// With the player 10 away the enemy stays Idle. At 3 it chases and fires only the ranged
		// attack. At 0.9 the melee attack runs. At 4.9 it moves toward the player past z 0.5.
		Host.Run(0.1f);
		Assert.Equal(CGBehaviour.EStates.Idle, ai.currentState);
		player.position = new Vector3(0, 0.5f, 3);
		Host.Run(0.1f);
		Assert.Equal(CGBehaviour.EStates.Chasing, ai.currentState);
		Assert.True(ai.attacks[1].cooldown > 0 && ai.attacks[0].cooldown == 0);
		player.position = new Vector3(0, 0.5f, 0.9f);
		Host.Run(0.6f);
		Assert.True(ai.attacks[0].cooldown > 0);
		player.position = new Vector3(0, 0.5f, 4.9f);
		Host.Run(0.2f);
		Assert.True(ai.transform.position.z > 0.5f);

		// Once stunned and given 0.1 seconds to settle, it moves less than 0.05 units in half a
		// second; three damage points then put it in Dead within one step.
		ai.GetComponent<Mortality>().GetStunned();
		Host.Run(0.1f);
		float z = ai.transform.position.z;
		Host.Run(0.5f);
		Assert.InRange(ai.transform.position.z, z, z + 0.05f);
		ai.GetComponent<Mortality>().TakeDamage(3);
		Host.Step();
		Assert.Equal(CGBehaviour.EStates.Dead, ai.currentState);
	}

	[Fact]
	public void WanderingEnemyWalksOnRandomTurns()
	{
		Load(() =>
		{
			Ground();
			Walker(new Vector3(0, 0.5f, 0), "Enemy").gameObject.AddComponent<AIEnemy>().wandering = true;
		});
		AIEnemy ai = Find<AIEnemy>();
		bool walked = false;
		// Walked latches true if any of the 500 steps was Walking; afterward StartWander must
		// still be scheduled through Invoke, and the walker must have left its start.
		for (int i = 0; i < 500; i++)
		{
			Host.Step();
			walked |= ai.currentState == CGBehaviour.EStates.Walking;
		}
		Assert.True(walked);
		Assert.True(ai.IsInvoking("StartWander"));
		Assert.NotEqual(Vector3.zero, ai.transform.position - new Vector3(0, 0.5f, 0));
	}

	[Fact]
	public void AnimatorFollowsMovementEventsAndAttacks()
	{
		Load(() =>
		{
			Ground();
			GameObject hero = Walker(new Vector3(0, 0.5f, 0)).gameObject;
			hero.AddComponent<Mortality>();
			GameObject sword = Make("Sword", Vector3.zero);
			sword.transform.parent = hero.transform;
			sword.AddComponent<AttackMelee>().attackAnimation = CGBehaviour.AttackSlot.Attack2;
			hero.AddComponent<CharAnimSync>().animator = hero.AddComponent<Animator>();
			Make("Statue", Vector3.zero).AddComponent<CharAnimSync>();
		});
		CharAnimSync[] syncs = GameObject.FindObjectsOfType<CharAnimSync>();
		Animator animator = syncs[0].animator;
		Mortality mortality = syncs[0].GetComponent<Mortality>();
		// A velocity of 2 along x gives HorizontalSpeed 4 after one step.
		Host.Run(0.1f);
		mortality.GetComponent<Rigidbody>().velocity = new Vector3(2, 0, 0);
		Host.Step();
		Assert.Equal(4, animator.floats["HorizontalSpeed"], 1);
		Assert.True(animator.bools["Grounded"]);
		mortality.TakeDamage();
		mortality.RestoreHealth();
		mortality.Explode(1);
		mortality.GetStunned();
		Assert.True(animator.bools["Stunned"]);
		Find<AttackMelee>().Attack();
		mortality.TakeDamage(3);
		Assert.True(animator.bools["Dead"]);
		// Each call adds one trigger in order: damage Hurt, restore Healed, Explode Exploded, stun
		// Hurt, the melee attack its slot Attack2, fatal damage Hurt; the statue, which has no
		// animator, ends disabled.
		Assert.Equal(new[] { "Hurt", "Healed", "Exploded", "Hurt", "Attack2", "Hurt" }, animator.triggers);
		Assert.False(syncs[1].enabled);
	}

	[Fact]
	public void LegacyAnimationPlaysClipsBySpeedAndEvents()
	{
		Load(() =>
		{
			Ground();
			GameObject hero = Walker(new Vector3(0, 0.5f, 0)).gameObject;
			hero.AddComponent<Mortality>();
			CharAnimSyncLegacy sync = hero.AddComponent<CharAnimSyncLegacy>();
			sync.animationComponent = hero.AddComponent<Animation>();
			// Clips are created by name and stored by reflection into the public fields of the
			// same names, so renaming one of those fields breaks this setup.
			foreach (string clip in new[] { "idle", "walk", "run", "jumpUp", "hurt" })
			{
				AnimationClip made = new AnimationClip();
				made.name = clip;
				typeof(CharAnimSyncLegacy).GetField(clip).SetValue(sync, made);
			}
			Make("Statue", Vector3.zero).AddComponent<CharAnimSyncLegacy>();
		});
		CharAnimSyncLegacy[] syncs = GameObject.FindObjectsOfType<CharAnimSyncLegacy>();
		Animation animation = syncs[0].animationComponent;
		Rigidbody body = syncs[0].GetComponent<Rigidbody>();
		// At rest idle plays, at speed 1 walk, at speed 5 run; damage plays hurt at once without a
		// step; lifted to y 3 with upward velocity 5 it plays jumpUp; the statue without an
		// Animation ends disabled.
		Host.Run(0.1f);
		Assert.Equal("idle", animation.lastPlayed);
		body.velocity = new Vector3(1, 0, 0);
		Host.Step();
		Assert.Equal("walk", animation.lastPlayed);
		body.velocity = new Vector3(5, 0, 0);
		Host.Step();
		Assert.Equal("run", animation.lastPlayed);
		syncs[0].GetComponent<Mortality>().TakeDamage();
		Assert.Equal("hurt", animation.lastPlayed);
		body.transform.position = new Vector3(0, 3, 0);
		body.velocity = new Vector3(0, 5, 0);
		Host.Step();
		Assert.Equal("jumpUp", animation.lastPlayed);
		Assert.False(syncs[1].enabled);
	}

	[Fact]
	public void CameraKeepsItsOffsetToThePlayerEasedOrAtOnce()
	{
		Load(() =>
		{
			Player(Vector3.zero);
			Make("Camera", new Vector3(0, 5, -5)).AddComponent<CameraSmoothFollow>();
			Make("Other", Vector3.zero).AddComponent<CameraSmoothFollow>().updateStyle = CGBehaviour.UpdateStyle.Update;
		});
		CameraSmoothFollow[] cameras = GameObject.FindObjectsOfType<CameraSmoothFollow>();
		Transform player = GameObject.FindWithTag("Player").transform;
		Host.Step();
		player.position = new Vector3(4, 2, 0);
		Host.Step();
		// Each camera closes 0.08 of the gap per step: the player's move of (4, 2, 0) times 0.08
		// is (0.32, 0.16, 0), added to offsets (0, 5, -5) and (0, 0, 0) under either update style.
		Assert.Equal(new Vector3(0.32f, 5.16f, -5), cameras[0].transform.position);
		Assert.Equal(new Vector3(0.32f, 0.16f, 0), cameras[1].transform.position);
		cameras[0].dontFollowY = true;
		// With smoothing off and dontFollowY on, the camera snaps to x 4 while y stays at 5.
		cameras[0].smoothFollow = false;
		Host.Step();
		Assert.Equal(new Vector3(4, 5, -5), cameras[0].transform.position);

		// In a fresh scene with no player, the follow camera is disabled after one step.
		Load(() => Make("Camera", Vector3.zero).AddComponent<CameraSmoothFollow>());
		Host.Step();
		Assert.False(Find<CameraSmoothFollow>().enabled);
	}
}
