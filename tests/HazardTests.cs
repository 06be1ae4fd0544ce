/*
 * Drives the race scenes and checks the track hazards and scenery: speed strips, the jump, slow
 * ground, the kill volume, Rio's lightning, Feria's geyser, moving props, and the particle tiers
 * and render layers chosen by device and camera distance. Each test puts karts at fixed track
 * coordinates and headings with Place. It then advances time with "frames" and "seconds" commands
 * or polls a condition with Until. Finally it asserts on kart fields, particle systems, colliders
 * and playing sounds. The assembly turns off test parallelization, so tests that read singletons
 * such as RaceManager.Instance and DeviceIDManager.Instance never overlap.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Races;

public class HazardTests
{
	[Fact]
	public void ASpeedStripBoostsAKartForItsTime()
	{
		using (var game = Started())
		{
			var rival = RaceManager.Instance.aiControlScripts[0];
			// The player and the first rival share a heading, 5 units apart in z, so both run over
			// the same strip within the Until limit.
			Place(Player, new Vector3(-24, 1, 75), 90);
			Place(rival, new Vector3(-24, 1, 70), 90);
			// Starting at iniMaxSpeed means the later speed check shows the strip lifting the kart
			// past its normal top speed, not just a kart gaining speed from rest.
			Player.speed = Player.iniMaxSpeed;
			// Both flags must be set, so the strip works the same for the player's kart and an AI
			// kart, giving each a maxSpeed of 45.
			Assert.True(Until(game, () => Player.speedStripBoost && rival.speedStripBoost, 10));
			Assert.Equal(45, Player.maxSpeed);
			Assert.Equal(45, rival.maxSpeed);
			// The boost particles play because the default device gets full particles; on a
			// toaster phone the same strip leaves them off.
			Assert.True(Player.boostPart.isPlaying);
			// From its top speed the kart goes faster, for the strip's time.
			Assert.True(Until(game, () => Player.speed > Player.iniMaxSpeed + 2, 20));
			// One more second outlasts the strip's boost, after which the flag clears and maxSpeed
			// is back to exactly iniMaxSpeed.
			game.Run("seconds 1");
			Assert.False(Player.speedStripBoost);
			Assert.Equal(Player.iniMaxSpeed, Player.maxSpeed);
		}
	}

	[Fact]
	public void AKartOverTheJumpFliesAndLands()
	{
		using (var game = Started())
		{
			Place(Player, new Vector3(40, 1, -70), 270);
			var seen = new System.Collections.Generic.List<BaseKart.DriveMode>();
			var top = 0f;
			Until(game, () =>
			{
				// A mode is recorded only when it differs from the last one, so seen is the
				// sequence of distinct modes rather than one entry per frame; on the empty list
				// LastOrDefault gives the enum's zero value, so a first mode equal to that value
				// would not be recorded.
				if (seen.LastOrDefault() != Player.driveMode) seen.Add(Player.driveMode);
				// top keeps the highest y reached during the poll, so the flight height can still
				// be checked after landing.
				top = Math.Max(top, Player.transform.position.y);
				// The poll stops on the first Drive frame after any Fall, that is once the kart is
				// down again; if it never lands, the sequence assert below fails.
				return seen.Contains(BaseKart.DriveMode.Fall) && Player.driveMode == BaseKart.DriveMode.Drive;
			}, 60);
			// Land is over within the frame the kart meets the Landing: sparks, the landing sound, back to Drive.
			Assert.Equal(new[] { BaseKart.DriveMode.Boost, BaseKart.DriveMode.AirBoost, BaseKart.DriveMode.Fall, BaseKart.DriveMode.Drive }, seen);
			// The kart was placed at y = 1, so a peak above 2 shows it really left the ground.
			Assert.True(top > 2);
			Assert.True(Player.landingSparks.isPlaying);
			Assert.Contains("Caida_Coche", Playing());
		}
	}

	[Fact]
	public void SlowGroundHalvesTheSpeedAndCancelsTheBoost()
	{
		using (var game = Started())
		{
			Place(Player, new Vector3(94, 1, 25), 180);
			// Boost is forced on so the test can show the slow ground cancelling it within two
			// frames.
			Player.boost = true;
			game.Run("frames 2");
			Assert.False(Player.boost);
			// The band runs from half of iniMaxSpeed to one unit above that, to allow for a frame
			// of acceleration; for an iniMaxSpeed of 30 it would be 15 to 16.
			Assert.InRange(Player.speed, Player.iniMaxSpeed * 0.5f, Player.iniMaxSpeed * 0.5f + 1);
			game.Run("frames 5");
			// Five frames later the speed is still in the same band, so the halving holds for as
			// long as the kart stays on the slow ground.
			Assert.InRange(Player.speed, Player.iniMaxSpeed * 0.5f, Player.iniMaxSpeed * 0.5f + 1);
		}
	}

	[Fact]
	public void TouchingTheKillVolumeRestartsTheRace()
	{
		using (var game = Started())
		{
			var manager = RaceManager.Instance;
			// References are kept from before the restart; for a Unity object, == null is also
			// true once the object has been destroyed, which is how the asserts below see that the
			// old race was torn down.
			var kart = Player;
			// y = -22 puts the kart in the kill volume under the track, and a single frame is
			// enough to reload the stage.
			Player.transform.position = new Vector3(0, -22, 0);
			game.Run("frames 1");
			Assert.True(manager == null);
			Assert.True(kart == null);
			Assert.Equal("Castillo", game.Host.Scene);
			// One more frame lets the reloaded scene set up; Player now gives the new race's kart,
			// waiting in Start mode.
			game.Run("frames 1");
			Assert.Equal(BaseKart.DriveMode.Start, Player.driveMode);
		}
	}

	/// <summary>
	/// The four strike colliders are found again by path on every read, so they belong to whichever
	/// scene is currently loaded.
	/// </summary>
	static Collider[] Strikes { get { return Enumerable.Range(1, 4).Select(i => GameObject.Find("LightningCloud/Light" + i).GetComponent<Collider>()).ToArray(); } }
	/// <summary>
	/// Gives the 1-based number of the first enabled strike, or 0 when none is enabled, since
	/// FindIndex returns -1 then.
	/// </summary>
	static int Striking { get { return Array.FindIndex(Strikes, c => c.enabled) + 1; } }

	[Fact]
	public void RiosLightningStrikesInTurnAndFlipsTheKartItHits()
	{
		using (var game = Started(stage: "Rio"))
		{
			// 4.5 s in: the second strike's turn (3 s each). A kart driving into it flips.
			Assert.Equal(2, Striking);
			Assert.Equal(1, Strikes.Count(c => c.enabled));
			// At (75,1,16), heading south, the kart drives into the second strike's area within
			// two frames.
			Place(Player, new Vector3(75, 1, 16), 180);
			game.Run("frames 2");
			Assert.Equal(BaseKart.DriveMode.HardHit, Player.driveMode);
			Assert.True(Player.anim.IsPlaying("Chavo impacto"));
			// The flip throws the kart above y = 3; it later returns to Drive within the second
			// limit.
			Assert.True(Until(game, () => Player.transform.position.y > 3, 10));
			Assert.True(Until(game, () => Player.driveMode == BaseKart.DriveMode.Drive, 90));

			var cloud = GameObject.Find("LightningCloud");
			// After strike 2 the turns run 3, 4, 1, 2, wrapping from 4 back to 1.
			foreach (var next in new[] { 3, 4, 1, 2 })
			{
				var frames = 0;
				while (Striking != next && frames++ < 100) game.Run("frames 1");
				// The test starts partway through strike 2's turn, so the first wait can be short;
				// each later wait is one whole 3 s turn, which is 90 frames at 30 a second,
				// allowing one frame either way.
				Assert.InRange(frames, next == 3 ? 1 : 89, 91);
				Assert.Equal(1, Strikes.Count(c => c.enabled));
				Assert.True(GameObject.Find("Nubes rio_electricas/rayo" + next).particleSystem.enableEmission);
				// The strike before next, with 4 coming before 1, must have stopped emitting, so
				// only one ray is shown at a time.
				Assert.False(GameObject.Find("Nubes rio_electricas/rayo" + (next == 1 ? 4 : next - 1)).particleSystem.enableEmission);
				// The strike sound is checked for every turn except strike 2; only sources that
				// are currently playing are listed.
				if (next != 2) Assert.Contains("Rayo", cloud.GetComponentsInChildren<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name));
			}
		}
	}

	[Fact]
	public void TheLightningWaitsWhileTheRaceIsPaused()
	{
		using (var game = Started(stage: "Rio", seconds: 2))
		{
			// Three paused seconds would carry strike 1 past the end of its turn if the timer kept
			// running; Striking stays 1, and 1.6 s of race after resuming brings on strike 2.
			game.Run("click HUD/PauseButton", "seconds 3");
			Assert.Equal(1, Striking);
			game.Run("click HUD/PauseView/Panel/Resume", "seconds 1.6");
			Assert.Equal(2, Striking);
		}
	}

	[Fact]
	public void FeriasGeyserSpoutsEveryOtherTurnAndFlipsTheKartItHits()
	{
		using (var game = Started(stage: "Feria"))
		{
			var geyser = GameObject.Find("Geiser");
			var jet = GameObject.Find("Geiser/geiser").particleSystem;
			var smoke = GameObject.Find("Geiser/geiser/Smoke").transform;
			// Quiet until 6 s in (3 s turns, the first one quiet), the smoke sunk into it.
			Assert.False(geyser.collider.enabled);
			Assert.False(jet.enableEmission);
			Assert.Equal(geyser.transform.position, smoke.position);
			// The collider turning on marks the start of the geyser's spouting turn.
			Assert.True(Until(game, () => geyser.collider.enabled, 50));
			Assert.True(jet.enableEmission);
			// While spouting, the smoke rises 6 units above the geyser in local space.
			Assert.Equal(new Vector3(0, 6, 0), smoke.localPosition);
			Assert.True(geyser.audio.isPlaying);
			// At (8,1,75), heading east, the player drives into the geyser's collider.
			Place(Player, new Vector3(8, 1, 75), 90);
			Assert.True(Until(game, () => Player.driveMode == BaseKart.DriveMode.HardHit, 10));
			Assert.True(Player.anim.IsPlaying("Chavo impacto"));
			// Paused, it keeps its turn; 3 s of race after it spouted it goes quiet.
			game.Run("click HUD/PauseButton", "seconds 3");
			Assert.True(geyser.collider.enabled);
			// 3.6 s of race after resuming covers the rest of the 3 s spout, with some margin.
			game.Run("click HUD/PauseView/Panel/Resume", "seconds 3.6");
			Assert.False(geyser.collider.enabled);
			Assert.False(jet.enableEmission);
		}
	}

	[Fact]
	public void TheSceneryMovesShipsUmbrellasRaysWheelsAndTheLoadingSpinner()
	{
		using (var game = Started(stage: "Chavopulco", seconds: 5))
		{
			// Speeding up after the start, each frame the wheels turn by what the kart drives at its speed.
			var back = Player.transform.Find("Mesh/WheelBackLeft");
			for (var i = 0; i < 5; i++)
			{
				var rolled = back.localRotation;
				var speed = Player.speed;
				game.Run("frames 1");
				// The angle between the wheel's up axis before and after the frame is how far it
				// rolled in that frame.
				var step = Vector3.Angle(rolled * Vector3.up, back.localRotation * Vector3.up);
				// The expected roll is speed × 50 / 30 degrees per frame, so a speed of 12 gives
				// 20°; speed changes during the frame, so the band spans the speeds before and
				// after it, with 0.5° of slack.
				Assert.InRange(step, Math.Min(speed, Player.speed) * 50 / 30 - 0.5f, Math.Max(speed, Player.speed) * 50 / 30 + 0.5f);
			}

			var ship = GameObject.Find("Barco1").transform;
			var umbrella = GameObject.Find("Sombrilla1").transform;
			var rocked = ship.rotation;
			var spun = umbrella.eulerAngles.z;
			game.Run("frames 10");
			Assert.NotEqual(rocked, ship.rotation);
			Assert.NotEqual(spun, umbrella.eulerAngles.z);
			// The ship swings about 2° to each side in turn.
			var tilts = Enumerable.Range(0, 30).Select(i => { game.Run("frames 1"); return Mathf.DeltaAngle(0, ship.eulerAngles.x); }).ToArray();
			Assert.InRange(tilts.Min(), -2.5f, -1.5f);
			Assert.InRange(tilts.Max(), 1.5f, 2.5f);
			// One frame after pausing, the ship then keeps exactly the same rotation for ten
			// frames.
			game.Run("click HUD/PauseButton", "frames 1");
			rocked = ship.rotation;
			game.Run("frames 10");
			Assert.Equal(rocked, ship.rotation);
			game.Run("click HUD/PauseView/Panel/Resume", "frames 20");

			// The object that follows the player: its place and heading (of this frame or the last).
			var follow = GameObject.Find("Orientation").transform;
			Assert.True(Vector3.Distance(Player.transform.position, follow.position) < 2);
			// The heading is compared at zero decimal places because the follower may use the last
			// frame's heading.
			Assert.Equal(Player.transform.eulerAngles.y, follow.eulerAngles.y, 0);

			// The wheels turn with the speed; the front ones steer (away from the rivals, whose bumps take the input).
			Place(Player, new Vector3(75, 1, 30), 180);
			var wheel = Player.transform.Find("Mesh/WheelFrontLeft");
			var turned = wheel.localRotation;
			// Ten frames of right touch steer the front wheel, so its rotation differs from before
			// and from the back wheel, which only rolls.
			game.Run("touch right", "frames 10");
			Assert.NotEqual(turned, wheel.localRotation);
			Assert.NotEqual(wheel.localRotation, back.localRotation);
			game.Run("touch none");

			// The finish banner's rays spin once shown.
			var rays = GameObject.FindObjectOfType<EndScreenContrller>().transform.Find("RayAnimation").gameObject;
			// Activating the rays object directly lets its spin be checked without finishing the
			// race.
			rays.SetActive(true);
			var before = rays.transform.rotation;
			game.Run("frames 3");
			Assert.NotEqual(before, rays.transform.rotation);
		}
		// A plain Game loads Splash, where the loading spinner is found through Host.Find.
		using (var game = new Game())
		{
			var spinner = Host.Find("Canvas/Loading").transform;
			game.Run("frames 3");
			// After three frames the spinner has turned 4° backward, to 356°, checked to one
			// decimal place.
			Assert.Equal(360 - 4, spinner.eulerAngles.z, 1);
		}
	}

	[Fact]
	public void AToasterPhoneGetsTheReducedParticles()
	{
		// Giving GT-S5360 as the device model makes the game rank the phone as a toaster.
		using (var game = Started(device: "GT-S5360"))
		{
			Assert.True(DeviceIDManager.Instance.toaster);
			// A toaster's wind gets 40 particles, against 100 on a low-end phone and 1000
			// otherwise, as TheDeviceModelPicksTheTier checks.
			Assert.Equal(40, Player.wind.maxParticles);
			Assert.All(RaceManager.Instance.competitors, k => Assert.False(k.GetComponent<BaseKart>().fullParticlesOn));
			Place(Player, new Vector3(-24, 1, 75), 90);
			Assert.True(Until(game, () => Player.speedStripBoost, 10));
			// The strip still boosts, but the boost particles stay off.
			Assert.False(Player.boostPart.isPlaying);
		}
	}

	[Fact]
	public void TheDeviceModelPicksTheTier()
	{
		// A low-end phone: the wind at 100 particles, no full particles on any kart; other phones: all of them.
		using (var game = Started(device: "XT1032", seconds: 0.1f))
		{
			Assert.True(DeviceIDManager.Instance.lowEndDevice);
			Assert.False(DeviceIDManager.Instance.toaster);
			Assert.Equal(100, Player.wind.maxParticles);
			Assert.All(RaceManager.Instance.competitors, k => Assert.False(k.GetComponent<BaseKart>().fullParticlesOn));
		}
		using (var game = Started(seconds: 0.1f))
		{
			Assert.False(DeviceIDManager.Instance.lowEndDevice || DeviceIDManager.Instance.toaster);
			Assert.Equal(1000, Player.wind.maxParticles);
			Assert.All(RaceManager.Instance.competitors, k => Assert.True(k.GetComponent<BaseKart>().fullParticlesOn));
			Assert.True(DeviceIDManager.Instance.OnTouchDevice);
			Assert.Equal(60, Application.targetFrameRate);
		}
	}

	[Fact]
	public void RivalKartsChangeLayersByTheirDistanceToTheCamera()
	{
		using (var game = Started())
		{
			var layer = new Func<BaseKart, int>(k => k.transform.Find("Mesh").gameObject.layer);
			// A kart's layer is read from its Mesh child; the player's is 11.
			Assert.Equal(11, layer(Player));
			// Each rival's wheel starts on whichever of layers 11, 17 or 18 its distance gives.
			Assert.All(RaceManager.Instance.competitors.Select(k => k.transform.Find("Mesh/WheelBackRight").gameObject.layer), l => Assert.True(l == 11 || l == 17 || l == 18));
			var rival = RaceManager.Instance.aiControlScripts[0];
			var camera = Camera.main.transform;
			// Gives a point d units ahead of the camera along its forward direction flattened to
			// the ground, so the distance holds whatever the camera's pitch.
			var at = new Func<float, Vector3>(d => camera.position + new Vector3(camera.forward.x, 0, camera.forward.z).normalized * d);
			// The three distances fall into three bands: 4 units gives layer 11, 12 gives 18, and
			// 40 gives 17.
			foreach (var (distance, expected) in new[] { (4f, 11), (12f, 18), (40f, 17) })
			{
				var p = at(distance);
				Place(rival, p, 0);
				// Disabling the rival's control keeps it from driving off the measured spot before
				// the frame runs.
				rival.enabled = false;
				game.Run("frames 1");
				Assert.Equal(expected, layer(rival));
				// The wheel's layer changes along with the mesh's.
				Assert.Equal(expected, rival.transform.Find("Mesh/WheelFrontLeft").gameObject.layer);
			}
		}
	}
}
