/*
 * Register gives Host one builder method per scene name, and Host.Load runs that builder and then
 * wakes the objects it created. BuildGame lays out the colliders, the throw zone, a glass
 * template, a peanut bowl, three customer seats, the goal target and the clock. Stats then adds
 * the text labels, screens, coin template and clips handed to GameStats, the receipt and the
 * leaderboard. The helpers at the end create, parent and place objects, box colliders, text labels
 * and name-only audio clips.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar game's two scenes, built in code with what the scripts reference, as the engine would load
/// them from their scene files. The bar runs along +z from the throw area at the origin; its top is at
/// y = 0.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// Host.Scene appends each new name in call order, so Menu becomes scene 0 and Game scene
		// 1, the numbers Application.loadedLevel and LoadLevel(int) use.
		Host.Scene("Menu", BuildMenu);
		Host.Scene("Game", BuildGame);
	}

	static void BuildMenu()
	{
		MakeCamera();
		Make("Menu", Vector3.zero).AddComponent<LoadGame>().levelname = "Game";
		Label("Title", "Slide the beer to the customer who ordered. Press Start.", null);
	}

	static void BuildGame()
	{
		MakeCamera();
		MakeClock();

		// A box collider is centred on its object, so the bar spans y -1 to 0 and z -9 to 19, and
		// the floor's top lies at y -1.5, half a unit below the bar's base.
		Solid("Bar", new Vector3(0, -0.5f, 5), new Vector3(2, 1, 28), "Untagged");
		Solid("Floor", new Vector3(0, -2, 5), new Vector3(40, 1, 28), "AlwaysBreakGlass");
		// This box covers z 19 to 24, beginning where the bar ends; Solid returns the collider so
		// isTrigger can be set here.
		Solid("OutOfBounds", new Vector3(0, -1, 21.5f), new Vector3(12, 6, 5), "OutOfBounds").isTrigger = true;

		GameObject throwArea = Make("ThrowArea", Vector3.zero);
		throwArea.tag = "ThrowArea";
		SphereCollider throwZone = throwArea.AddComponent<SphereCollider>();
		throwZone.radius = 4.5f;
		throwZone.isTrigger = true;
		// Glass() returns a prefab, which Host keeps out of the scene, so AnotherGlass holds a
		// template. Host.Copy remaps a copy's public references to the template's children onto
		// the copy's own children.
		Make("AnotherGlass", Vector3.zero).AddComponent<AnotherGlass>().anotherGlass = Glass();

		GameObject bowl = Make("PeanutBowl", new Vector3(-0.6f, 0, 5));
		bowl.AddComponent<Rigidbody>().mass = 2;
		// Raising the 0.2-high box by 0.1 puts its base at the bowl's pivot, on the bar top at y =
		// 0.
		Box(bowl, new Vector3(0.4f, 0.2f, 0.4f)).center = new Vector3(0, 0.1f, 0);
		bowl.AddComponent<PeanutBowl>();
		bowl.AddComponent<StayLevel>();

		Transform[] seats = new Transform[3];
		for (int i = 0; i < seats.Length; i++)
		{
			// Seats sit at z 11, 13 and 15; each customer, 1.6 to the side and 0.5 up, is a child
			// of its seat, and its 1-high box spans y 0 to 1.
			GameObject seat = Make("Seat" + i, new Vector3(0, 0, 11 + 2 * i));
			GameObject customer = Make("Customer" + i, new Vector3(1.6f, 0.5f, 11 + 2 * i), seat.transform);
			customer.tag = "Customer";
			Box(customer, new Vector3(0.6f, 1, 0.6f));
			seat.AddComponent<Goal>().myCustomer = customer.AddComponent<Animator>();
			seats[i] = seat.transform;
		}
		GameObject target = Make("GoalTarget", seats[0].position);
		target.AddComponent<SphereCollider>().radius = 0.5f;
		GoalTarget goalTarget = target.AddComponent<GoalTarget>();
		goalTarget.possiblePositions = seats;
		// As a child of the target it moves with it, staying 3 above.
		goalTarget.spotLight = Make("SpotLight", seats[0].position + Vector3.up * 3, target.transform).AddComponent<Animation>();
		goalTarget.audioSource = target.AddComponent<AudioSource>();
		goalTarget.sound_order = new AudioClip[] { Clip("order_1"), Clip("order_2") };
		Make("ChooseNextInLine", Vector3.zero).AddComponent<ChooseNextInLine>();

		Stats(Make("Light", new Vector3(0, 5, 5)).AddComponent<Light>());
	}

	static void Stats(Light light)
	{
		GameStats stats = Make("GameStats", Vector3.zero).AddComponent<GameStats>();
		stats.moneyLabel = Label("Money", "$10.00", null);
		stats.timeLabel = Label("Time", "60s until closing!", null);
		stats.gameStartScreen = Panel("StartScreen", "Slide each beer to the customer who ordered. Press Start!", true);
		stats.lastCallTitle = Panel("LastCall", "Last call!", false);
		stats.closingTimeTitle = Panel("ClosingTime", "Closing time!", false);
		stats.gameOverScreen = Panel("GameOverScreen", "Game over", false);
		stats.gameOverText = stats.gameOverScreen.GetComponent<Text>();
		Transform over = stats.gameOverScreen.transform;

		// Receipt and leaderboard are children of the inactive game-over panel, so they are out of
		// the active hierarchy until it is shown.
		GameOverReceipt receipt = Make("Receipt", Vector3.zero, over).AddComponent<GameOverReceipt>();
		stats.gameOverReceipt = receipt;
		receipt.l_totalScore = Label("Total", "", receipt.transform);
		receipt.l_beersServed = Label("Served", "", receipt.transform);
		receipt.l_beersWasted = Label("Wasted", "", receipt.transform);
		receipt.l_accuracy = Label("Accuracy", "", receipt.transform);
		receipt.l_fastestServe = Label("FastestServe", "", receipt.transform);
		receipt.l_brokenGlasses = Label("Broken", "", receipt.transform);
		receipt.l_spilledDrinks = Label("Spilled", "", receipt.transform);
		receipt.l_unserved = Label("Unserved", "", receipt.transform);
		receipt.fired = Label("Fired", "You're fired!", receipt.transform).gameObject;
		// Deactivated on its own too, so it stays hidden when the panel is shown.
		receipt.fired.SetActive(false);

		Leaderboard board = Make("Leaderboard", Vector3.zero, over).AddComponent<Leaderboard>();
		board.view = Make("HighScoreTable", Vector3.zero, board.transform);
		board.topTenNames = Label("TopTenNames", "", board.view.transform);
		board.topTenMoney = Label("TopTenMoney", "", board.view.transform);
		board.enter = Make("NameEntry", Vector3.zero, board.transform);
		Label("NamePrompt", "New high score! Type your name.", board.enter.transform);
		board.userName = Label("NameField", "", board.enter.transform);

		// Another prefab, outside the scene; coinOrigin sits 1 above the tip jar.
		GameObject coin = Host.Prefab("Coin");
		coin.AddComponent<Rigidbody>();
		Box(coin, new Vector3(0.05f, 0.01f, 0.05f));
		stats.coin = coin;
		stats.coinOrigin = Make("CoinOrigin", new Vector3(-1.5f, 1, 0)).transform;
		stats.tipJar = Make("TipJar", new Vector3(-1.5f, 0, 0)).AddComponent<Animation>();
		stats.sceneLight = light;
		stats.audioSource = stats.gameObject.AddComponent<AudioSource>();
		stats.clockAudio = Make("ClockAudio", Vector3.zero).AddComponent<AudioSource>();
		stats.sound_coinClink = Clip("coin_clink");
		stats.sound_clockTick = Clip("clock_tick");
		stats.sound_lastCall = Clip("last_call");
	}

	static GameObject Glass()
	{
		GameObject glass = Host.Prefab("Glass");
		glass.tag = "Glass";
		Rigidbody body = glass.AddComponent<Rigidbody>();
		body.mass = 0.1f;
		body.drag = 1;
		BoxCollider box = Box(glass, new Vector3(0.2f, 0.3f, 0.2f));
		box.center = new Vector3(0, 0.15f, 0);
		ThrowGlass throwGlass = glass.AddComponent<ThrowGlass>();
		throwGlass.audioSource = glass.AddComponent<AudioSource>();
		throwGlass.sound_smash = Clip("smash");
		throwGlass.sound_spill = Clip("spill");
		throwGlass.sound_slide = Clip("slide");
		throwGlass.sound_clink = Clip("clink");
		throwGlass.liquid = Make("Liquid", Vector3.zero, glass.transform);
		throwGlass.normalGlass = Make("NormalGlass", Vector3.zero, glass.transform);
		throwGlass.bubbleFX = Make("BubbleFX", Vector3.zero, glass.transform);
		throwGlass.spillFX = Make("SpillFX", Vector3.zero, glass.transform);
		// SpillFX, ShatteredGlass and ScoreText start inactive; Host.Copy gives each copy the same
		// active flags and enabled states.
		throwGlass.spillFX.SetActive(false);
		throwGlass.shatteredGlass = Make("ShatteredGlass", Vector3.zero, glass.transform);
		throwGlass.shatteredGlass.SetActive(false);
		throwGlass.moneyFX = Make("MoneyFX", Vector3.zero, glass.transform).AddComponent<ParticleSystem>();
		GameObject score = Make("ScoreText", new Vector3(0, 0.5f, 0), glass.transform);
		throwGlass.scoreText = score.AddComponent<TextMesh>();
		// Disabled as well as inactive, so activating ScoreText's object alone does not run it.
		score.AddComponent<ScoreText>().enabled = false;
		score.SetActive(false);
		return glass;
	}

	static void MakeClock()
	{
		GameObject clock = Make("Clock", new Vector3(0, 3, 20));
		Clock hands = clock.AddComponent<Clock>();
		hands.minuteHand = Make("MinuteHand", clock.transform.position, clock.transform).transform;
		hands.hourHand = Make("HourHand", clock.transform.position, clock.transform).transform;
		hands.myRenderer = clock.AddComponent<MeshRenderer>();
		hands.myRenderer.materials = new Material[] { new Material(), new Material(), new Material() };
	}

	static void MakeCamera()
	{
		GameObject camera = Make("Main Camera", new Vector3(0, 3, -6));
		// The stub's Camera.main finds the camera by this tag and returns null without it.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.LookAt(new Vector3(0, 0, 6));
	}

	static GameObject Panel(string name, string caption, bool shown)
	{
		GameObject screen = Label(name, caption, null).gameObject;
		screen.SetActive(shown);
		return screen;
	}

	static BoxCollider Solid(string name, Vector3 position, Vector3 size, string tag)
	{
		GameObject solid = Make(name, position);
		solid.tag = tag;
		return Box(solid, size);
	}

	static BoxCollider Box(GameObject owner, Vector3 size)
	{
		BoxCollider box = owner.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	/// <summary>
	/// The parent is set first, so the given position is in world space whatever the parent.
	/// </summary>
	static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		GameObject made = new GameObject(name);
		made.transform.SetParent(parent);
		made.transform.position = position;
		return made;
	}

	static Text Label(string name, string text, Transform parent)
	{
		Text label = Make(name, Vector3.zero, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}
}
