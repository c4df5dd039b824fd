using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene, runs the engine's frame loop and delivers the clicks typed on standard
/// input, one command a line; after each line one status line. The game's own log goes to standard error.
/// </summary>
public static class Program
{
	static bool countingDown;	// play or retry was clicked and the round has not begun yet

	public static void Main()
	{
		Engine engine = Scene.Build();
		Run(1f);
		Console.WriteLine(Status(engine));
		string line;
		while (!Player.quit && (line = Console.ReadLine()) != null)
		{
			string answer = Command(engine, line.Trim());
			if (answer != null)
				Console.WriteLine(answer);
			Console.WriteLine(Status(engine));
		}
	}

	// Carries out one command; what the example says of it, or null.
	public static string Command(Engine engine, string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float seconds;
		int n;
		if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
		{
			Run(seconds);
			return null;
		}
		if (words.Length == 2 && words[0] == "rail" && int.TryParse(words[1], out n))
		{
			if (n < 1 || n > engine.InputButton.Count)
				return "there is no rail button " + n;
			return Click(engine.InputButton[n - 1], () => engine.click(n));
		}
		switch (line)
		{
			case "play":
				return Click(engine.playButton, () => { engine.initGame(); countingDown = true; });
			case "retry":
				return Click(engine.retryButton, () => { engine.initGame(); countingDown = true; });
			case "pause":
				return Click(engine.pauseButton1, engine.togglePause);
			case "music":
				return Click(engine.musicButtonPanel, engine.toggleAudio);
			case "music2":
				return Click(engine.musicButtonInGame, engine.toggleAudio2);
			case "share":
				return Click(engine.shareButton, engine.shareImage);
			case "quit":
				return Click(engine.quitButton, engine.quitGame);
		}
		return "unknown command: " + line;
	}

	// A click reaches its handler only while the button is active and interactable, as in Unity.
	static string Click(Button button, Action handler)
	{
		if (!button.isActiveAndEnabled || !button.interactable)
			return button.gameObject.name + " can't be clicked now";
		handler();
		return null;
	}

	static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Player.Step) && !Player.quit; i++)
		{
			Player.Frame();
			if (Engine.inGame)
				countingDown = false;
		}
	}

	public static string Status(Engine engine)
	{
		string state = Engine.inGame ? (Engine.isPlaying ? "playing" : "paused") : countingDown ? "countdown" : "menu";
		List<int> on = new List<int>();
		for (int i = 1; i <= 8; i++)
			if (GameObject.Find("Rail" + i).GetComponent<ToggleRail>().railOn)
				on.Add(i);
		string status = string.Format(CultureInfo.InvariantCulture, "{0:F2}s {1}, music {2}, coins {3}, switches on [{4}]", Time.time, state, engine.isPlayingSound ? "on" : "off", coinScript.count, string.Join(",", on));
		List<int> bombs = new List<int>();
		for (int i = 0; i < engine.bombs.Count; i++)
			if (engine.bombs[i].GetComponent<bombScript>().active)
				bombs.Add(i);
		List<string> arrows = engine.arrows.FindAll(arrow => arrow.transform.GetChild(0).GetComponent<MeshRenderer>().enabled).ConvertAll(arrow => arrow.name);
		status += string.Format(", bombs at slots [{0}], arrows shown [{1}]", string.Join(",", bombs), string.Join(",", arrows));
		foreach (GameObject train in new[] { engine.trainPrefabs[0], engine.trainPrefabs[2] })
		{
			driver d = train.GetComponent<driver>();
			status += string.Format(" | {0}: {1}, rail code {2}, {3}, at {4}, {5}", train.name, d.startedAt, d.globalPosition, d.direction ? "right" : "left", train.transform.position, d.isEnabled ? "enabled" : "disabled");
		}
		return status;
	}
}
