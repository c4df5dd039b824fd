/*
 * Xunit tests that build the example's Unity scene with Scene.Build and advance it with
 * Player.Frame and Player.Run, then check engine fields, UI activity, train positions and static
 * counters. Every test starts from Begin, which resets the static flags and coin count and seeds
 * Random, because these statics carry over from one test to the next; the assembly attribute keeps
 * tests from running at the same time for the same reason. SetDown, Go and AssertRoundEnded stand
 * in for steps the game takes itself: placing a train, letting it run, and checking the end of a
 * round. The entries table gives each entry name's spawn position, and tests compare it with a
 * train's startedAt.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene and drives it as the player and the engine do.
public class GameTests
{
	/// <summary>
	/// Left entries sit at x = -60 and right ones at x = 60, with z = 9, 0 and -9 for Up, Middle
	/// and Down. Tests turn a name into an index with Keys.ToList().IndexOf, so they depend on the
	/// keys coming out in the order written here: RightMiddle is index 4, for example.
	/// </summary>
	static readonly Dictionary<string, Vector3> entries = new Dictionary<string, Vector3> {
		{ "LeftUp", new Vector3(-60, 0, 9) }, { "LeftMiddle", new Vector3(-60, 0, 0) }, { "LeftDown", new Vector3(-60, 0, -9) },
		{ "RightUp", new Vector3(60, 0, 9) }, { "RightMiddle", new Vector3(60, 0, 0) }, { "RightDown", new Vector3(60, 0, -9) } };

	// The scene after its first frame (Start), with the game's statics reset and a fixed seed.
	static Engine Begin()
	{
		Engine.isPlaying = false;
		Engine.inGame = false;
		coinScript.count = 0;
		// A fixed seed makes drop slots and respawn choices repeat from run to run, so assertions
		// on exact slots hold.
		Random.InitState(1);
		Engine engine = Scene.Build();
		Player.Frame();
		return engine;
	}

	/// <summary>
	/// Only indices 0 and 2 are used as the two trains.
	/// </summary>
	static driver Train(Engine engine, int index) { return engine.trainPrefabs[index].GetComponent<driver>(); }

	// Sets a parked train down on a checker, as the respawn does, so that the checker's contact routes it.
	static void SetDown(driver train, bool direction, float x, float z)
	{
		train.direction = direction;
		train.transform.position = new Vector3(x, 0, z);
		// The frame lets the checker's contact happen before the test reads the train's route.
		Player.Frame();
	}

	// Lets these trains run, as the countdown's end and the respawn do.
	static void Go(params driver[] trains)
	{
		// Both flags are set; a train moves only with its own isEnabled also true.
		Engine.isPlaying = Engine.inGame = true;
		foreach (driver train in trains)
			train.isEnabled = true;
	}

	// The round is over: play stopped, an explosion for 3 s, the menu with retry back and the switches off.
	static void AssertRoundEnded(Engine engine)
	{
		Assert.False(Engine.isPlaying);
		Assert.False(Engine.inGame);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.True(engine.retryButton.gameObject.activeSelf);
		Assert.False(GameObject.Find("Rail2").GetComponent<ToggleRail>().railOn);
		// The explosion lasts 3 s, so it is gone once that time has run.
		Player.Run(3f);
		Assert.Null(GameObject.Find("Explosion(Clone)"));
	}

	[Fact]
	public void StartUpHidesTheCounterReadsTheRailsAndOpensTheMenu()
	{
		Engine engine = Begin();
		Assert.False(engine.count.activeSelf);
		// There are 21 rail paths; PathCodesDependOnTheDirection also asks for index 21 and gets
		// code 0.
		Assert.Equal(21, Engine.railPaths.Length);
		Assert.True(engine.track.isPlaying);
		Assert.False(engine.playButton.interactable);
		// The menu buttons become clickable 0.5 s after start.
		Player.Run(0.5f);
		Assert.True(engine.playButton.interactable && engine.quitButton.interactable && engine.shareButton.interactable && engine.musicButtonPanel.interactable);
	}

	[Fact]
	public void PlayCountsDownThenSendsTheTrainsFromTheirEntries()
	{
		Engine engine = Begin();
		// Command returns an error text while the button can't be clicked and null once the click
		// went through.
		Assert.Equal("playButton can't be clicked now", Program.Command(engine, "play"));
		Player.Run(0.5f);
		Assert.Null(Program.Command(engine, "play"));
		Image[] countdown = { engine.CD3, engine.CD2, engine.CD1, engine.CDGO };
		// 0.32 s after the click CD3 shows; each second after that the next image takes its place,
		// exactly one at a time, and play starts only after GO.
		Player.Run(0.32f);
		foreach (Image number in countdown)
		{
			Assert.Equal(new[] { number }, countdown.Where(image => image.gameObject.activeSelf));
			Assert.False(Engine.isPlaying);
			Player.Run(1f);
		}
		Assert.True(Engine.isPlaying && Engine.inGame);
		Assert.False(engine.banner.gameObject.activeSelf || engine.playButton.gameObject.activeSelf || engine.quitButton.gameObject.activeSelf);
		Assert.True(engine.pauseButton1.gameObject.activeSelf && engine.musicButtonInGame.gameObject.activeSelf && engine.count.activeSelf);
		Assert.Equal("0", GameObject.Find("Money").GetComponentsInChildren<Text>()[0].text);
		driver train0 = Train(engine, 0), train2 = Train(engine, 2);
		Assert.Equal(entries[train0.startedAt], train0.transform.position);
		Assert.Contains(engine.coins, coin => coin.GetComponent<coinScript>().active && coin.name == "coin");
		// At 0.5 s into the round train 0 is held and the arrow of its entry shows; another second
		// later it runs.
		Player.Run(0.5f);
		Assert.False(train0.isEnabled);
		Assert.True(engine.arrows[entries.Keys.ToList().IndexOf(train0.startedAt)].transform.GetComponentInChildren<MeshRenderer>().enabled);
		Player.Run(1f);
		Assert.True(train0.isEnabled);
		Assert.False(train2.isEnabled);
		// The second train starts about 7.5 s into the round.
		Player.Run(6f);
		Assert.True(train2.isEnabled);
		Assert.True(entries.ContainsKey(train2.startedAt));
	}

	[Fact]
	public void ABombDropPlacesTheCentreBombAndOneOnItsListAndATrainMeetingOneEndsTheRound()
	{
		Engine engine = Begin();
		driver train = Train(engine, 0);
		Train(engine, 2).direction = false;
		engine.drop("RightMiddle", "bomb", 0.2f);
		// Slot 7 is the centre bomb, and the other one comes from the six slots that RightMiddle's
		// list allows.
		int[] placed = Enumerable.Range(0, 15).Where(i => engine.bombs[i].GetComponent<bombScript>().active).ToArray();
		Assert.Equal(2, placed.Length);
		Assert.Contains(7, placed);
		Assert.Contains(placed.First(i => i != 7), new[] { 0, 3, 6, 2, 5, 8 });
		// Switch 2 is turned on before the left-going train is set down at x = 30, and it meets a
		// placed bomb within 2.2 s.
		engine.click(2);
		SetDown(train, false, 30, 0);
		Go(train);
		Player.Run(2.2f);
		Assert.False(train.isEnabled);
		AssertRoundEnded(engine);
	}

	[Fact]
	public void ShowArrowBeatsTheArrowOfThatEntryAndHidesItAgain()
	{
		Engine engine = Begin();
		// Index 4 in the entries order is RightMiddle.
		MeshRenderer mesh = engine.arrows[4].transform.GetComponentInChildren<MeshRenderer>();
		Assert.False(mesh.enabled);
		engine.showArrow("RightMiddle");
		Player.Run(1f);
		Assert.True(mesh.enabled);
		Assert.True(engine.arrows[4].transform.localScale.z > 0);
		Player.Run(1f);
		Assert.False(mesh.enabled);
	}

	[Fact]
	public void ASwitchClickTurnsItsRailOnAndASecondOneOff()
	{
		Engine engine = Begin();
		ToggleRail rail = GameObject.Find("Rail3").GetComponent<ToggleRail>();
		MeshRenderer mesh = rail.transform.GetComponentInChildren<MeshRenderer>();
		Assert.False(mesh.enabled);
		// The first click shows the rail at once; the second leaves it shown until its hide has
		// run.
		engine.click(3);
		Assert.True(rail.railOn && mesh.enabled);
		Player.Run(0.5f);
		engine.click(3);
		Assert.False(rail.railOn);
		Assert.True(mesh.enabled);
		// Turned on again while its hide still runs, the rail stays shown.
		Player.Run(0.2f);
		engine.click(3);
		Player.Run(0.5f);
		Assert.True(rail.railOn && mesh.enabled);
		engine.click(3);
		Player.Run(0.5f);
		Assert.False(mesh.enabled);
	}

	[Fact]
	public void ATrainTakesTheRailThatTheSwitchesGiveAndRespawnsAtTheTrackEnd()
	{
		Engine engine = Begin();
		driver rightGoing = Train(engine, 2), leftGoing = Train(engine, 0);
		// With switch 1 on, the right-going train at (-45, 9) is routed to path 7 and the
		// left-going one at (45, 9) to path 9.
		engine.click(1);
		SetDown(rightGoing, true, -45, 9);
		SetDown(leftGoing, false, 45, 9);
		Assert.Equal(7, rightGoing.globalPosition);
		Assert.Equal(9, leftGoing.globalPosition);
		Go(rightGoing, leftGoing);
		Player.Run(0.4f);
		rightGoing.isEnabled = false;
		// After 0.4 s the right-going train has left the z = 9 line, while the left-going one is
		// still on it.
		Assert.True(rightGoing.transform.position.z < 8 && rightGoing.transform.position.x > -44);
		Assert.True(leftGoing.transform.position.z == 9 && leftGoing.transform.position.x < 44);
		// At most 1000 frames, so the test ends even if the train never reaches the track end.
		for (int i = 0; i < 1000 && leftGoing.isEnabled; i++)
			Player.Frame();
		Assert.False(leftGoing.isEnabled);
		Assert.Equal(entries[leftGoing.startedAt], leftGoing.transform.position);
	}

	[Fact]
	public void ATrainCatchesACoinAndAnUntouchedCoinRemovesItself()
	{
		Engine engine = Begin();
		coinScript caught = engine.coins[4].GetComponent<coinScript>(), untouched = engine.coins[0].GetComponent<coinScript>();
		// The two calls differ only in their second argument; the coin with 1.2 goes inactive
		// between 1.9 s and 2.0 s.
		caught.toggleCoin(20f, 0.2f);
		untouched.toggleCoin(20f, 1.2f);
		driver train = Train(engine, 0);
		SetDown(train, false, 30, 0);
		Go(train);
		Player.Run(1.9f);
		// The caught coin raises the static count to 1 and the Money text shows it.
		Assert.Equal(1, coinScript.count);
		Assert.Equal("1", GameObject.Find("Money").GetComponentsInChildren<Text>()[0].text);
		Assert.False(caught.GetComponent<MeshRenderer>().enabled);
		Assert.True(untouched.active);
		Player.Run(0.1f);
		Assert.False(untouched.active);
	}

	[Fact]
	public void TwoRunningTrainsMeetingEndTheRound()
	{
		Engine engine = Begin();
		driver train0 = Train(engine, 0), train2 = Train(engine, 2);
		// Switch 2 puts both trains on the middle line heading at each other from x = -30 and x =
		// 30.
		engine.click(2);
		SetDown(train0, true, -30, 0);
		SetDown(train2, false, 30, 0);
		Go(train0, train2);
		Player.Run(2.5f);
		AssertRoundEnded(engine);
	}

	[Fact]
	public void PauseInARoundStopsTimeAndTheTrainsAndASecondResumes()
	{
		Engine engine = Begin();
		Player.Run(0.5f);
		// Outside a round the pause toggle leaves time running.
		engine.togglePause();
		Assert.Equal(1f, Time.timeScale);
		engine.initGame();
		Player.Run(8f);
		driver train = Train(engine, 0);
		Assert.True(train.train.isPlaying);
		Vector3 at = train.transform.position;
		// Paused, time scale is 0, so after a full second the train is still where it was.
		engine.togglePause();
		Player.Run(1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(at, train.transform.position);
		Assert.False(engine.track.isPlaying || train.train.isPlaying);
		Assert.Same(engine.play, engine.pauseButton1.GetComponent<Image>().sprite);
		engine.togglePause();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Engine.isPlaying && engine.track.isPlaying && train.train.isPlaying);
		Assert.Same(engine.pause, engine.pauseButton1.GetComponent<Image>().sprite);
	}

	[Fact]
	public void TheMenuMusicButtonMutesEverySoundAndTheInGameOneUnmutes()
	{
		Engine engine = Begin();
		// The menu button sets the track and train crash volumes to 0; the in-game button sets
		// them back to 1.
		engine.toggleAudio();
		Assert.Equal(new[] { 0f, 0f }, new[] { engine.track.volume, Train(engine, 2).crash.volume });
		engine.toggleAudio2();
		Assert.Equal(new[] { 1f, 1f }, new[] { engine.track.volume, Train(engine, 2).crash.volume });
	}

	[Fact]
	public void ShareSendsTheIntentWithTheScreenshotOnceItIsWritten()
	{
		Engine engine = Begin();
		AndroidJavaObject.startedIntent = null;
		// The intent is sent only once the screenshot has been written, so none has started yet.
		engine.shareImage();
		Assert.Null(AndroidJavaObject.startedIntent);
		Player.Run(0.1f);
		// Each recorded call becomes one string of its method name and arguments, which the checks
		// below match.
		string[] first = AndroidJavaObject.startedIntent.calls.Select(call => call.Key + " " + string.Join(" ", call.Value)).ToArray();
		Assert.Contains("setAction android.content.Intent.ACTION_SEND", first);
		Assert.Contains("setType image/*", first);
		Assert.Contains("putExtra android.content.Intent.EXTRA_SUBJECT Can you beat me?", first);
		Assert.Contains(first, call => call.StartsWith("putExtra android.content.Intent.EXTRA_TITLE "));
		Assert.Contains(first, call => call.StartsWith("putExtra android.content.Intent.EXTRA_TEXT "));
		Assert.Contains(first, call => call.StartsWith("putExtra android.content.Intent.EXTRA_STREAM "));
		// A second share waits for its own screenshot, not the one the first left.
		AndroidJavaObject.startedIntent = null;
		engine.shareImage();
		Assert.Null(AndroidJavaObject.startedIntent);
		Player.Run(0.1f);
		Assert.Contains(AndroidJavaObject.startedIntent.calls, call => call.Value[0].Equals("android.content.Intent.EXTRA_STREAM"));
	}

	[Fact]
	public void QuitEndsTheGameOnceTheButtonsPopHasEnded()
	{
		Engine engine = Begin();
		// Quitting takes effect between 0.38 s and 0.42 s after the call.
		engine.quitGame();
		Player.Run(0.38f);
		Assert.False(Player.quit);
		Player.Run(0.04f);
		Assert.True(Player.quit);
	}

	[Fact]
	public void PathCodesDependOnTheDirection()
	{
		driver train = Train(Begin(), 0);
		train.direction = true;
		// Codes for positions 0, 4, 9, 15, 19 and 21; the two directions differ only at 9 (7
		// against 0) and 15 (12 against 7).
		Assert.Equal(new[] { 0, 7, 7, 12, 14, 0 }, new[] { 0, 4, 9, 15, 19, 21 }.Select(train.getPathfromCurrentIndex));
		train.direction = false;
		Assert.Equal(new[] { 0, 7, 0, 7, 14, 0 }, new[] { 0, 4, 9, 15, 19, 21 }.Select(train.getPathfromCurrentIndex));
	}

	[Fact]
	public void ARespawnNeverChoosesAnEntryThatTheOtherTrainHolds()
	{
		Engine engine = Begin();
		driver train = Train(engine, 0), other = Train(engine, 2);
		// Play is on, but neither train is enabled, so only the respawn choice is tested.
		Engine.isPlaying = true;
		// Each placement of the other train holds one entry: heading right on the z = 9 line holds
		// RightUp, on z = -9 RightDown, and heading left on the middle line holds LeftMiddle.
		SetDown(other, true, 45, 9);
		AssertRespawnsAvoid(engine, train, "RightUp");
		SetDown(other, true, 15, 9);
		AssertRespawnsAvoid(engine, train, "RightUp");
		SetDown(other, true, 15, -9);
		AssertRespawnsAvoid(engine, train, "RightDown");
		SetDown(other, true, 45, -9);
		AssertRespawnsAvoid(engine, train, "RightDown");
		SetDown(other, false, -30, 0);
		AssertRespawnsAvoid(engine, train, "LeftMiddle");
		SetDown(other, false, 30, 0);
		AssertRespawnsAvoid(engine, train, "LeftMiddle");
	}

	static void AssertRespawnsAvoid(Engine engine, driver train, string held)
	{
		HashSet<string> chosen = new HashSet<string>();
		for (int i = 0; i < 30; i++)
		{
			// StartCoroutine runs the respawn up to its first yield, so startedAt is already
			// chosen when it is read on the next line.
			engine.StartCoroutine(train.waitAndGoToStartPoint(5f));
			chosen.Add(train.startedAt);
		}
		// With the seed fixed, 30 tries reach all five entries other than the held one, compared
		// in the table's order.
		Assert.Equal(entries.Keys.Where(entry => entry != held), chosen.OrderBy(entry => entries.Keys.ToList().IndexOf(entry)));
	}

	[Fact]
	public void ACoinDropAvoidsTheTrainsLineAndTakenSlots()
	{
		Engine engine = Begin();
		// A bomb already in slot 8 keeps coins out of that slot.
		engine.bombs[8].GetComponent<bombScript>().toggleBomb(15f, 0.2f);
		for (int i = 0; i < 40; i++)
			engine.drop("LeftUp", "coin", 0.2f);
		int[] placed = Enumerable.Range(0, 15).Where(i => engine.coins[i].GetComponent<coinScript>().active).ToArray();
		// Forty drops from LeftUp fill only these five slots.
		Assert.Equal(new[] { 7, 10, 11, 13, 14 }, placed);
	}

	[Fact]
	public void DifficultyRisesToItsCapAndResetsAndTheSecondTrainStillWaitsToRespawn()
	{
		Engine engine = Begin();
		driver train = Train(engine, 0);
		Go(train);
		Player.Run(3f);
		// After 3 s of running the threshold has reached its cap of 0.6; the reset brings it back
		// to 0.3.
		Assert.Equal(0.6f, train.dropBombTreshold);
		train.resetDifficulty();
		Assert.Equal(0.3f, train.dropBombTreshold);
		// Ten seconds into a round, the second train at the track end waits at least 4 s there.
		driver second = Train(engine, 2);
		// The timer is set to ten seconds so the respawn wait matches that point of a round.
		second.difficultyTimer = 10f;
		SetDown(second, false, -45, 9);
		Go(second);
		Player.Run(3.5f);
		// Heading left from x = -45, the train reaches the left end and is parked at LeftUp, where
		// it still stands 3.5 s later.
		Assert.Equal(new Vector3(-60, 0, 9), second.transform.position);
	}
}
