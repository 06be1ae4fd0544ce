using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScratchTests
{
	readonly ITestOutputHelper o;
	public ScratchTests(ITestOutputHelper o) { this.o = o; }

	string P(Game game)
	{
		var k = RaceManager.Instance.kartScriptMain; var r = k.GetComponent<Rank>(); var p = k.transform.position;
		return Time.frameCount + " " + k.driveMode + " (" + p.x.ToString("0") + "," + p.z.ToString("0") + ") yaw" + k.transform.eulerAngles.y.ToString("0") + " v" + k.speed.ToString("0") + " w" + k.waypointIndex + " L" + r.lap + " P" + r.racePosition + (k.boost ? " B" : "") ;
	}

	static void Steer(Game game, int frames)
	{
		for (var f = 0; f < frames; f += 3)
		{
			var kart = RaceManager.Instance.kartScriptMain;
			var next = kart.positionsWaypoints[kart.waypointIndex].position - kart.transform.position;
			var side = kart.transform.InverseTransformDirection(next);
			var angle = Mathf.Atan2(side.x, side.z) * Mathf.Rad2Deg;
			game.Run(angle > 10 ? "touch right" : angle < -10 ? "touch left" : "touch none", "frames 3");
		}
	}

	[Fact]
	public void Scratch()
	{
		var game = new Game("Home"); game.Run("frames 1"); game.Host.Load("Castillo");
		GameDataManager.Data.Tutorial = true;
		var sw = Stopwatch.StartNew();
		game.Run("seconds 3.4");
		for (int i = 0; i < 60; i++) { Steer(game, 30); o.WriteLine(P(game) + " " + game.Show().Split('\n').FirstOrDefault(l => l.StartsWith("HUD/Lap")) + " AI: " + string.Join(" ", RaceManager.Instance.aiControlScripts.Select(a => a.name.Substring(0,3) + a.driveMode.ToString().Substring(0,3) + "(" + a.transform.position.x.ToString("0") + "," + a.transform.position.y.ToString("0") + "," + a.transform.position.z.ToString("0") + ")w" + a.waypointIndex + "L" + a.GetComponent<Rank>().lap))); }
		o.WriteLine("ms " + sw.ElapsedMilliseconds);
		o.WriteLine("ERR " + string.Join("\n", Engine.errors.Select(e => e.ToString()).Distinct()));
	}
}
