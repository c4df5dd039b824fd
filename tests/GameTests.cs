using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene and drives it as the player and the engine do.
public class GameTests
{
	static readonly Dictionary<string, Vector3> entries = new Dictionary<string, Vector3> {
		{ "LeftUp", new Vector3(-60, 0, 9) }, { "LeftMiddle", new Vector3(-60, 0, 0) }, { "LeftDown", new Vector3(-60, 0, -9) },
		{ "RightUp", new Vector3(60, 0, 9) }, { "RightMiddle", new Vector3(60, 0, 0) }, { "RightDown", new Vector3(60, 0, -9) } };

	// The scene after its first frame (Start), with the game's statics reset and a fixed seed.
	static Engine Begin()
	{
		Engine.isPlaying = false;
		Engine.inGame = false;
		coinScript.count = 0;
		Random.InitState(1);
		Engine engine = Scene.Build();
		Player.Frame();
		return engine;
	}

	static driver Train(Engine engine, int index) { return engine.trainPrefabs[index].GetComponent<driver>(); }

	// Sets a parked train down on a checker, as the respawn does, so that the checker's contact routes it.
	static void SetDown(driver train, bool direction, float x, float z)
	{
		train.direction = direction;
		train.transform.position = new Vector3(x, 0, z);
		Player.Frame();
	}

	static void Go(params driver[] trains)
	{
		Engine.isPlaying = Engine.inGame = true;
		foreach (driver train in trains)
			train.isEnabled = true;
	}

	static void AssertRoundEnded(Engine engine)
	{
		Assert.False(Engine.isPlaying);
		Assert.False(Engine.inGame);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.True(engine.retryButton.gameObject.activeSelf);
		Assert.False(GameObject.Find("Rail2").GetComponent<ToggleRail>().railOn);
		Player.Run(3f);
		Assert.Null(GameObject.Find("Explosion(Clone)"));
	}

	[Fact]
	public void StartUpHidesTheCounterReadsTheRailsAndOpensTheMenu()
	{
		Engine engine = Begin();
		Assert.False(engine.count.activeSelf);
		Assert.Equal(21, Engine.railPaths.Length);
		Assert.True(engine.track.isPlaying);
		Assert.False(engine.playButton.interactable);
		Player.Run(0.5f);
		Assert.True(engine.playButton.interactable && engine.quitButton.interactable && engine.shareButton.interactable && engine.musicButtonPanel.interactable);
	}

	[Fact]
	public void PlayCountsDownThenSendsTheTrainsFromTheirEntries()
	{
		Engine engine = Begin();
		Assert.Equal("playButton can't be clicked now", Program.Command(engine, "play"));
		Player.Run(0.5f);
		Assert.Null(Program.Command(engine, "play"));
		Image[] countdown = { engine.CD3, engine.CD2, engine.CD1, engine.CDGO };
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
		Player.Run(0.5f);
		Assert.False(train0.isEnabled);
		Assert.True(engine.arrows[entries.Keys.ToList().IndexOf(train0.startedAt)].transform.GetComponentInChildren<MeshRenderer>().enabled);
		Player.Run(1f);
		Assert.True(train0.isEnabled);
		Assert.False(train2.isEnabled);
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
		int[] placed = Enumerable.Range(0, 15).Where(i => engine.bombs[i].GetComponent<bombScript>().active).ToArray();
		Assert.Equal(2, placed.Length);
		Assert.Contains(7, placed);
		Assert.Contains(placed.First(i => i != 7), new[] { 0, 3, 6, 2, 5, 8 });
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
		MeshRenderer mesh = engine.arrows[4].transform.GetComponentInChildren<MeshRenderer>();
		Assert.False(mesh.enabled);
		engine.showArrow("RightMiddle");
		Player.Run(1f);
		Assert.True(mesh.enabled);
		Assert.True(engine.arrows[4].transform.localScale.z > 0);
		Player.Run(1f);
		Assert.False(mesh.enabled);
	}
}
