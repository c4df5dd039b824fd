/*
 * Builds the game's whole world in code after clearing the Player. It creates straight rail curves
 * under the Engine object, tagged trigger boxes at junctions and track ends, and eight switch
 * rails, each with a button. It adds two trains, fifteen slots each holding a coin and a bomb, one
 * UI coin, six arrows, UI images and buttons, and eight audio sources, and stores each in the
 * Engine field its scripts read. The Engine component is added first, so its Awake runs before any
 * field is filled; its Start waits for the first Player frame, after Build has returned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene as the engine would load it, with Engine's fields wired as in the Inspector.
/// x grows to the right; the track lies at y = 0 on the lines z = 9, 0 and -9.
/// </summary>
public static class Scene
{
	// Rail curves by index: from x, z to x, z.
	static readonly float[,] rails = {
		{ -60, 9, -45, 9 }, { -60, 0, -30, 0 }, { -60, -9, -45, -9 }, { -45, -9, -15, -9 }, { -30, 0, 30, 0 },
		{ -45, 9, -15, 9 }, { 15, 9, 45, 9 }, { 30, 0, 60, 0 }, { 15, -9, 45, -9 }, { -45, 9, -30, 0 },
		{ -30, 0, -15, -9 }, { 30, 0, 45, -9 }, { 15, 9, 30, 0 }, { -45, -9, -30, 0 }, { -30, 0, -15, 9 },
		{ 30, 0, 45, 9 }, { 15, -9, 30, 0 }, { -15, 9, 15, 9 }, { -15, -9, 15, -9 }, { 45, -9, 60, -9 },
		{ 45, 9, 60, 9 } };
	/// <summary>
	/// Paired by index with checkerPlaces, so "LeftUp" sits at x -45, z 9; every place is an end of
	/// one of the diagonal curves, where two lines meet.
	/// </summary>
	static readonly string[] checkers = { "LeftUp", "LeftDown", "LeftCenter", "CenterLeftUp", "CenterLeftDown", "CenterRightUp", "CenterRightDown", "RightCenter", "RightUp", "RightDown" };
	static readonly float[,] checkerPlaces = { { -45, 9 }, { -45, -9 }, { -30, 0 }, { -15, 9 }, { -15, -9 }, { 15, 9 }, { 15, -9 }, { 30, 0 }, { 45, 9 }, { 45, -9 } };
	static readonly int[] switchRails = { 9, 13, 10, 14, 12, 16, 11, 15 };	// Rail1..Rail8 open these curves

	public static Engine Build()
	{
		// Player.Clear empties the object, behaviour, timer and tween lists and resets time, so a
		// second build keeps nothing from the first.
		Player.Clear();
		Engine engine = new GameObject("Engine").AddComponent<Engine>();
		// Each curve object stands at its start point under the Engine transform, but its two
		// points are world positions; curve 4, for one, runs straight from (-30, 0, 0) to (30, 0,
		// 0).
		for (int i = 0; i < rails.GetLength(0); i++)
			Make("Curve" + i, At(rails[i, 0], rails[i, 1]), engine.transform).AddComponent<BezierCurve>().points = new Vector3[] { At(rails[i, 0], rails[i, 1]), At(rails[i, 2], rails[i, 3]) };
		for (int i = 0; i < checkers.Length; i++)
			Make(checkers[i] + "_Checker", At(checkerPlaces[i, 0], checkerPlaces[i, 1]), null, "checker").AddComponent<BoxCollider>();
		// A depth of 20 gives a half-extent of 10 in z, so one box at z 0 covers all three lines
		// at z 9, 0 and -9.
		Make("endOfTrackLeft", At(-60, 0), null, "endOfTrackLeft").AddComponent<BoxCollider>().size = new Vector3(1, 1, 20);
		Make("endOfTrackRight", At(60, 0), null, "endOfTrackRight").AddComponent<BoxCollider>().size = new Vector3(1, 1, 20);

		engine.InputButton = new List<Button>();
		for (int i = 0; i < 8; i++)
		{
			int r = switchRails[i];
			// Each rail stands at the midpoint of the curve it opens: Rail1 takes curve 9, from
			// (-45, 9) to (-30, 0), so it sits at x -37.5, z 4.5.
			GameObject rail = Make("Rail" + (i + 1), At((rails[r, 0] + rails[r, 2]) / 2, (rails[r, 1] + rails[r, 3]) / 2), null);
			rail.AddComponent<ToggleRail>();
			Make("RailMesh", Vector3.zero, rail.transform).AddComponent<MeshRenderer>();
			GameObject button = Make("RailButton" + (i + 1), Vector3.zero, null);
			// InputButton[i] belongs to Rail i+1, which is why Program looks up rail n at index n
			// - 1.
			engine.InputButton.Add(button.AddComponent<Button>());
			button.AddComponent<Touchable>();
		}

		GameObject explosion = Make("Explosion", Vector3.zero, null);
		explosion.SetActive(false);
		// Slot 1 stays null. Both trains start at z -30, off all three lines, at x 0 and x 10.
		engine.trainPrefabs = new List<GameObject> { Train("Train0", 0, explosion), null, Train("Train2", 10, explosion) };
		engine.trainPrefabs[2].GetComponent<driver>().secondaryTrain = true;

		engine.coins = new List<GameObject>();
		engine.bombs = new List<GameObject>();
		for (int i = 0; i < 15; i++)
		{
			// i / 3 picks the column and i % 3 the line: slot 7 lies at x 40 - 20·2 = 0, z 9 - 9·1
			// = 0, and x runs over 40, 20, 0, -20 and -40. A coin and a bomb share each slot.
			Vector3 slot = At(40 - 20 * (i / 3), 9 - 9 * (i % 3));
			GameObject coin = Make("coin", slot, null);
			coin.AddComponent<coinScript>();
			coin.AddComponent<MeshRenderer>();
			// A size of 2 against a unit box gives a reach of 1.5 on each axis in the Player's
			// overlap test.
			coin.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			coin.AddComponent<AudioSource>();
			engine.coins.Add(coin);
			GameObject bomb = Make("bomb", slot, null);
			bomb.AddComponent<bombScript>().explosionPrefab = explosion;
			bomb.AddComponent<MeshRenderer>();
			bomb.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			Make("Fuse", Vector3.zero, bomb.transform);
			engine.bombs.Add(bomb);
		}
		// The UI coin stands far from the track at z 40 and is added last, so coins holds 16
		// objects, with this one at index 15.
		GameObject guiCoin = Make("GUICoin", At(0, 40), null);
		guiCoin.AddComponent<coinScript>().isUI = true;
		guiCoin.AddComponent<MeshRenderer>();
		guiCoin.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		guiCoin.AddComponent<AudioSource>();
		engine.coins.Add(guiCoin);

		Make("Label", Vector3.zero, Make("Money", Vector3.zero, null).transform).AddComponent<Text>().text = "0";
		engine.count = Make("Count", Vector3.zero, null);
		string[] entries = { "LeftUp", "LeftMiddle", "LeftDown", "RightUp", "RightMiddle", "RightDown" };
		engine.arrows = new List<GameObject>();
		for (int i = 0; i < entries.Length; i++)
		{
			// The first three arrows stand at the left track end, x -60, and the rest at x 60; i %
			// 3 picks the line, so RightMiddleArrow is at (60, -5.2, 0).
			GameObject arrow = Make(entries[i] + "Arrow", new Vector3(i < 3 ? -60 : 60, -5.2f, 9 - 9 * (i % 3)), null);
			arrow.AddComponent<arrowAnim>();
			Make("ArrowMesh", Vector3.zero, arrow.transform).AddComponent<MeshRenderer>();
			engine.arrows.Add(arrow);
		}

		// The banner, the title and the first four menu buttons start active; the countdown images
		// and the in-game buttons start inactive.
		engine.banner = MakeImage("banner", true);
		engine.tittle = MakeImage("tittle", true);
		engine.CD3 = MakeImage("CD3", false);
		engine.CD2 = MakeImage("CD2", false);
		engine.CD1 = MakeImage("CD1", false);
		engine.CDGO = MakeImage("CDGO", false);
		engine.playButton = MenuButton("playButton", true);
		engine.quitButton = MenuButton("quitButton", true);
		engine.shareButton = MenuButton("shareButton", true);
		engine.musicButtonPanel = MenuButton("musicButtonPanel", true);
		engine.retryButton = MenuButton("retryButton", false);
		engine.pauseButton1 = MenuButton("pauseButton1", false);
		engine.pauseButton2 = MenuButton("pauseButton2", false);
		engine.musicButtonInGame = MenuButton("musicButtonInGame", false);
		engine.play = new Sprite();
		engine.pause = new Sprite();
		engine.rightDirectionCheckmarks = new List<GameObject>();

		// All eight sounds sit on the Engine's own object.
		engine.track = engine.gameObject.AddComponent<AudioSource>();
		engine.countdown = engine.gameObject.AddComponent<AudioSource>();
		engine.pauseSound = engine.gameObject.AddComponent<AudioSource>();
		engine.goSound = engine.gameObject.AddComponent<AudioSource>();
		engine.menuSound1 = engine.gameObject.AddComponent<AudioSource>();
		engine.menuSound2 = engine.gameObject.AddComponent<AudioSource>();
		engine.playAnimSound = engine.gameObject.AddComponent<AudioSource>();
		engine.clickSound = engine.gameObject.AddComponent<AudioSource>();
		return engine;
	}

	static Vector3 At(float x, float z) { return new Vector3(x, 0, z); }

	static GameObject Make(string name, Vector3 position, Transform parent, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		// The parent is set before the position, so the position given is in world space: the
		// Transform setter subtracts the parent's position.
		go.transform.parent = parent;
		go.transform.position = position;
		go.tag = tag;
		return go;
	}

	static GameObject Train(string name, float x, GameObject explosion)
	{
		GameObject train = Make(name, At(x, -30), null, "train");
		driver script = train.AddComponent<driver>();
		script.explosionPrefab = explosion;
		script.crash = train.AddComponent<AudioSource>();
		script.train = train.AddComponent<AudioSource>();
		script.trainwhistle = train.AddComponent<AudioSource>();
		// The front box sits on the train's own position. Triggers are passed up to parents, so
		// the driver on the train receives its OnTriggerEnter.
		GameObject front = Make("TrainFrontal", train.transform.position, train.transform);
		front.AddComponent<BoxCollider>();
		front.AddComponent<MeshRenderer>();
		return train;
	}

	static Image MakeImage(string name, bool active)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.SetActive(active);
		return go.AddComponent<Image>();
	}

	// The menu buttons start out unclickable until the title animation lets them interact.
	static Button MenuButton(string name, bool active)
	{
		Image image = MakeImage(name, active);
		Button button = image.gameObject.AddComponent<Button>();
		// The inactive buttons start interactable, so retry, pause and the in-game music button
		// need only be made active to take clicks.
		button.interactable = !active;
		return button;
	}
}
