/*
 * Plays whole rounds of the bar game and checks what the player would see. Each test starts from
 * the menu scene and starts a round. It then feeds mouse positions, button state and key presses
 * into the host and steps frames or runs seconds. Finally it asserts on components, UI text,
 * animation names and saved files. Open and Throw hold the shared start and throw sequences, and
 * Shown reads a label by object name. Each throw ends at fixed screen pixels, so it lands in a
 * known way: served, tipped over, off the side, on the bowl or past the end.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The bar game as example/ runs it: its scenes, the menu's button, and the player's mouse and keys
/// through the host.
/// </summary>
public class BarGameTests : HostTest
{
	// Loads the menu, clicks its button, picks the first order and opens the bar.
	static GameStats Open(int firstSeat)
	{
		Scenes.Register();
		Host.Load("Menu");
		// The Step after each load gives the newly loaded scene a frame before Find searches it.
		Host.Step();
		Find<LoadGame>().LoadIt();
		Host.Step();
		// firstSeat picks which seat orders first; the order test passes 1 and then finds the
		// target on seats[1].
		Find<ChooseNextInLine>().ChooseNext(firstSeat);
		Find<GameStats>().GameStart();
		// The round is frozen until GameStart, so the two seconds only pass after it; they let the
		// waiting glass move forward from its frozen spot at z = -8.
		Host.Run(2);
		// ReloadLevel later replaces this object, and a held reference then tests false.
		return Find<GameStats>();
	}

	// Presses on the waiting glass, drags to pixel x, y in one frame and lets go.
	static ThrowGlass Throw(float x, float y)
	{
		ThrowGlass glass = Find<ThrowGlass>();
		// Press, move and release each get their own frame, so the drag from 640, 221 to x, y
		// happens within one frame.
		Host.SetMouse(640, 221);
		Host.SetMouseButton(true);
		Host.Step();
		Host.SetMouse(x, y);
		Host.Step();
		Host.SetMouseButton(false);
		Host.Step();
		return glass;
	}

	static string Shown(string name)
	{
		// Single throws on none or several matches, so a missing or duplicated label fails the
		// test.
		return GameObject.FindObjectsOfType<Text>().Single(t => t.name == name).text;
	}

	[Fact]
	public void RoundStartsFrozenAndCountsDownAfterGameStart()
	{
		Scenes.Register();
		Host.Load("Menu");
		Host.Step();
		Find<LoadGame>().LoadIt();
		// Three seconds before GameStart prove the round stays frozen: the timer still reads 60
		// and the glass is still at z = -8.
		Host.Run(3);
		Assert.True(Active("StartScreen"));
		Assert.Equal(60, Find<GameStats>().timeLeft);
		Assert.Equal(-8, Find<ThrowGlass>().transform.position.z, 2);

		Find<GameStats>().GameStart();
		// 1.1 rather than 1 second makes sure the first whole-second tick has happened, so the
		// label reads 59.
		Host.Run(1.1f);
		Assert.Equal("59s until closing!", Shown("Time"));
		Host.Run(1);
		Assert.Equal("58s until closing!", Shown("Time"));
		Assert.True(Find<ThrowGlass>().transform.position.z > -1);
	}

	[Fact]
	public void ServedGlassPaysTheTipAndANewGlassComes()
	{
		GameStats stats = Open(0);
		ThrowGlass glass = Throw(640, 243.6f);
		TextMesh score = glass.scoreText;
		// At most 500 frames, so a glass that never scores fails the asserts instead of looping
		// forever.
		for (int i = 0; i < 500 && stats.scoredGlasses == 0; i++) { Host.Step(); }

		// Open starts money at 10, so the tip is what the serve added; coins expected are tip
		// times 1.5 rounded, e.g. a 1.20 tip gives 2 coins.
		float tip = stats.money - 10;
		Assert.InRange(tip, 0.5f, 2);
		Assert.Equal("$" + stats.money.ToString("0.00"), Shown("Money"));
		Assert.Equal("+ $" + tip.ToString("0.00"), score.text);
		Assert.Equal(Mathf.RoundToInt(tip * 1.5f), GameObject.FindObjectsOfType<Rigidbody>().Count(b => b.name == "Coin(Clone)"));
		Assert.Equal("TipJar_Wiggle", stats.tipJar.lastPlayed);
		Assert.True(GameObject.FindObjectsOfType<Goal>()[0].myCustomer.bools["Drinking"]);
		Assert.True(stats.fastestServe < 10);
		Assert.Null(glass.GetComponent<Rigidbody>());
		// The served glass loses its Rigidbody; after 5.1 seconds it is destroyed and a new glass
		// stands at z = 0.
		Host.Run(5.1f);
		Assert.False(glass);
		Assert.Equal(0, Find<ThrowGlass>().transform.position.z, 0);
	}

	[Fact]
	public void TiltedGlassSpills()
	{
		GameStats stats = Open(0);
		ThrowGlass glass = Find<ThrowGlass>();
		// One degree past tiltWasteThreshold is enough for a spill on the next frame: one dollar
		// leaves the starting 10.
		glass.transform.rotation = Quaternion.Euler(glass.tiltWasteThreshold + 1, 0, 0);
		Host.Step();
		Assert.Equal(9, stats.money);
		Assert.Equal("- $1.00", glass.scoreText.text);
		Assert.True(glass.spillFX.activeSelf);
		Assert.Equal(ThrowGlass.GlassState.OutOfPlay, glass.myState);
	}

	[Fact]
	public void GlassOffTheSideBreaksOnTheFloor()
	{
		GameStats stats = Open(0);
		// A drag ending at x = 735 sends the glass off the side, and both a spill and a smash are
		// charged for it.
		ThrowGlass glass = Throw(735, 221);
		Host.Run(1);
		Assert.True(glass.hasBroken);
		Assert.Equal(10 - stats.costPerSpill - stats.costPerSmash, stats.money);
		Assert.Equal(1, stats.brokenGlasses);
		Assert.True(glass.shatteredGlass.activeSelf);
	}

	[Fact]
	public void GlassThatHitsHardEnoughBreaks()
	{
		GameStats stats = Open(0);
		ThrowGlass glass = Find<ThrowGlass>();
		// A zero threshold and a chance of 100 make any impact break the glass, so the result
		// rests on neither a roll nor a hard hit.
		glass.smashThreshold = 0;
		glass.chanceToBreak = 100;
		Throw(637.2f, 232);
		Host.Run(5);
		Assert.True(glass.hasBroken);
		Assert.Equal(1, stats.brokenGlasses);
	}

	[Fact]
	public void GlassThatFallsOffTheEndGoesOutOfPlay()
	{
		GameStats stats = Open(0);
		// A drag to y = 275 throws too far: the glass passes z = 19 and goes out of play with no
		// charge, so money stays 10.
		ThrowGlass glass = Throw(640, 275);
		Host.Run(3);
		Assert.Equal(ThrowGlass.GlassState.OutOfPlay, glass.myState);
		Assert.True(glass.transform.position.z > 19);
		Assert.Equal(10, stats.money);
	}

	[Fact]
	public void OrderMovesOnWithWarningAndChooseNextPicksTheSeat()
	{
		Open(1);
		GoalTarget target = Find<GoalTarget>();
		Goal[] seats = GameObject.FindObjectsOfType<Goal>();
		Assert.Equal(seats[1].transform.position, target.transform.position);
		Assert.True(seats[1].myCustomer.bools["Ordering"]);
		// Seat 2 is queued; by 8.5 seconds the spotlight has played its warning, and a second
		// later the order sits on seat 2 while seat 1 turns idle.
		Find<ChooseNextInLine>().ChooseNext(2);
		Host.Run(8.5f);
		Assert.Equal("SpotLight_AlmostGone", target.spotLight.lastPlayed);
		Host.Run(1);
		Assert.Equal(seats[2].transform.position, target.transform.position);
		Assert.True(seats[2].myCustomer.bools["Ordering"]);
		Assert.True(seats[1].myCustomer.bools["Idle"]);
		Assert.False(seats[1].myCustomer.bools["Ordering"]);
		Host.Run(10);
		Assert.NotEqual(seats[2].transform.position, target.transform.position);
	}

	[Fact]
	public void LastCallThenClosingThenTheReceipt()
	{
		GameStats stats = Open(0);
		// At 47 seconds LastCall shows; two seconds later isLastCall is set and three order
		// targets exist together.
		Host.Run(47);
		Assert.True(Active("LastCall"));
		Host.Run(2);
		Assert.True(stats.isLastCall);
		Assert.Equal(3, GameObject.FindObjectsOfType<GoalTarget>().Length);
		Clock clock = Find<Clock>();
		Host.Run(0.5f);
		// Green is sampled twice a second apart and the lower value is checked, so either phase of
		// the clock's flashing passes.
		float green = clock.myRenderer.materials[2].color.g;
		Host.Run(1);
		Assert.True(System.Math.Min(green, clock.myRenderer.materials[2].color.g) < 0.5f);
		// About 61 seconds after GameStart, ClosingTime has replaced LastCall and the light is
		// dimmed, but the game-over screen needs three more seconds.
		Host.Run(8.5f);
		Assert.True(Active("ClosingTime"));
		Assert.False(Active("LastCall"));
		Assert.True(stats.sceneLight.intensity < 1);
		Assert.False(Active("GameOverScreen"));
		Host.Run(3);
		// With nothing served the receipt shows the untouched 10 dollars, "Nope." and zeros, and
		// Fired stays hidden since money is not below zero.
		Assert.Equal("$10.00", Shown("Total"));
		Assert.Equal("0", Shown("Served"));
		Assert.Equal("Nope.", Shown("FastestServe"));
		Assert.Equal(new[] { "$0.00", "0%", "0", "0", "0" }, new[] { "Wasted", "Accuracy", "Broken", "Spilled", "Unserved" }.Select(Shown));
		Assert.False(Active("Fired"));
	}

	[Fact]
	public void LastCallOrdersAtEverySeatAtFullSizeAndTimesTheServe()
	{
		GameStats stats = Open(0);
		// The order moves on just before last call, while its collider is still growing.
		Find<GoalTarget>().timePerGoal = 48.5f;
		Host.Run(49.5f);
		Assert.All(GameObject.FindObjectsOfType<GoalTarget>(), t => Assert.Equal(0.5f, t.GetComponent<SphereCollider>().radius));
		Throw(640, 250);
		for (int i = 0; i < 500 && stats.scoredGlasses == 0; i++) { Host.Step(); }
		Assert.True(GameObject.FindObjectsOfType<Goal>()[2].myCustomer.bools["Drinking"]);
		// The serve comes about 51 seconds into the round, so a fastest serve of 4 to 6 seconds
		// shows the time was counted from the moved order.
		Assert.InRange(stats.fastestServe, 4, 6);
	}

	[Fact]
	public void FiredShowsOnlyBelowZero()
	{
		GameStats stats = Open(0);
		stats.money = -1;
		// 62 seconds runs past closing onto the receipt, which shows the negative total and Fired.
		Host.Run(62);
		Assert.True(Active("Fired"));
		Assert.Equal("$-1.00", Shown("Total"));
	}

	[Fact]
	public void HighScoreIsSavedListedAndReadBackNextRound()
	{
		GameStats stats = Open(0);
		Host.Run(62);
		Assert.True(Active("NameEntry"));
		// The name is written into the field before SubmitName reads it.
		GameObject.FindObjectsOfType<Text>().Single(t => t.name == "NameField").text = "Sam";
		Find<Leaderboard>().SubmitName();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "HighScores")));
		Assert.Equal("1.  Sam \n", Shown("TopTenNames"));
		// Sam's 10 plus guests at 1 to 10 make eleven entries; ten are kept and the lowest kept is
		// 2, so the 1-dollar entry is dropped.
		for (int i = 1; i <= 10; i++) { Find<Leaderboard>().AddEntry("Guest", i); }
		Assert.Equal(10, Find<Leaderboard>().scores.Count);
		Assert.Equal(2, Find<Leaderboard>().scores.Min(score => score.money));

		stats.ReloadLevel();
		Host.Step();
		Find<GameStats>().GameStart();
		// Zero money keeps this round off the list, so NameEntry stays hidden and the list read
		// back from the file still starts with Sam and the 10-dollar guest.
		Find<GameStats>().money = 0;
		Host.Run(64);
		Assert.False(Active("NameEntry"));
		Assert.StartsWith("1.  Sam \n2.  Guest \n", Shown("TopTenNames"));
		Assert.StartsWith("$10.00\n$10.00\n$9.00\n", Shown("TopTenMoney"));
	}

	[Fact]
	public void ReloadStartsAFreshRoundAndEscapeQuits()
	{
		GameStats stats = Open(0);
		Host.Run(5);
		stats.ReloadLevel();
		Host.Step();
		// The old GameStats tests false once destroyed; the reloaded round waits frozen, with time
		// scale 0, on the start screen.
		Assert.False(stats);
		Assert.Equal(60, Find<GameStats>().timeLeft);
		Assert.Equal(0, Time.timeScale);
		Assert.True(Active("StartScreen"));
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.True(Host.quit);
	}

	[Fact]
	public void ClockHandsTurnOverTheRound()
	{
		Open(0);
		Clock clock = Find<Clock>();
		Host.Run(28.1f);
		// Angles are compared to whole degrees, since the precision argument is 0.
		Assert.Equal(270, clock.minuteHand.localEulerAngles.y, 0);
		Assert.Equal(8, clock.hourHand.localEulerAngles.y, 0);
		Host.Run(30);
		Assert.Equal(90, clock.minuteHand.localEulerAngles.y, 0);
		Assert.Equal(17, clock.hourHand.localEulerAngles.y, 0);
	}

	[Fact]
	public void FirstGlassOnTheBowlMakesItLighterAndItStaysLevel()
	{
		Open(0);
		PeanutBowl bowl = Find<PeanutBowl>();
		// The bowl is tipped by hand; one frame later its x tilt has already dropped below 20.
		bowl.transform.rotation = Quaternion.Euler(20, 0, 10);
		Host.Step();
		Assert.True(bowl.transform.eulerAngles.x < 20);
		// This throw lands on the bowl; after it the bowl weighs 0.5 and sits level again.
		Throw(637.2f, 232);
		Host.Run(6);
		Assert.Equal(0.5f, bowl.GetComponent<Rigidbody>().mass);
		Assert.Equal(Vector3.zero, bowl.transform.eulerAngles);
	}
}
