// Test helper: a stage reached as the player reaches it, and the karts in it.
using System;
using System.Linq;
using UnityEngine;

public static class Races
{
	// Home selects the last played character (setup may choose another), then the stage loads.
	public static Game Race(Action setup = null, bool tutorialDone = true, string stage = "Castillo", string device = null, Game from = null)
	{
		UnityEngine.Random.seed = 1;
		var game = from ?? new Game("Home", device: device);
		game.Run("frames 1");
		GameDataManager.Data.Tutorial = tutorialDone;
		setup?.Invoke();
		game.Host.Load(stage);
		return game;
	}

	// Past the countdown and the start boost: the karts drive.
	public static Game Started(Action setup = null, Game from = null, string stage = "Castillo", string device = null, float seconds = 4.5f)
	{
		var game = Race(setup, true, stage, device, from);
		game.Run("seconds " + seconds);
		return game;
	}

	public static KartControl Player { get { return RaceManager.Instance.kartScriptMain; } }

	public static void Place(BaseKart kart, Vector3 at, float yaw)
	{
		kart.transform.position = new Vector3(at.x, 1, at.z);
		kart.transform.rotation = Quaternion.Euler(0, yaw, 0);
		kart.dir = kart.transform.forward;
	}

	// The clips that sound now.
	public static string[] Playing()
	{
		return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name).ToArray();
	}

	public static bool Until(Game game, Func<bool> done, int frames = 30)
	{
		for (var f = 0; f < frames && !done(); f++) game.Run("frames 1");
		return done();
	}
}
