/*
 * Drives the older immediate-mode (OnGUI) menus and the test scene through a Game object that runs
 * scripted commands such as frames, key, click, tap and load, then checks scene objects found with
 * Host.Find and the text that game.Show() returns. Taps turns the IMGUI button lines in that text
 * into tap commands, because those buttons have no scene path that a click could name. A test
 * catches a scene request by registering a callback with Engine.RegisterScene before the tap that
 * asks for the scene. Every test builds its own Game in a using block, so each one starts from its
 * own scene and disposes it at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UI;
using UnityEngine;
using Xunit;

// The older OnGUI menus and the test scene.
public class LegacyTests
{
	// The "tap X Y" commands at the centres of the IMGUI buttons with this text drawn in the last frame.
	static string[] Taps(Game game, string text)
	{
		// Regex.Escape keeps button texts such as "||" literal, since a bare | would mean
		// alternation; the four captures are read as x, y, width and height, so a button at 10 20
		// 100 40 is tapped at its centre, 60 40.
		return Regex.Matches(game.Show(), "gui button \"" + Regex.Escape(text) + "\" at (\\S+) (\\S+) (\\S+) (\\S+)").Select(m =>
		{
			// Parsing with InvariantCulture and formatting with FormattableString.Invariant keep
			// the decimal point a '.', whatever the machine's locale is.
			var v = Enumerable.Range(1, 4).Select(i => float.Parse(m.Groups[i].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			return FormattableString.Invariant($"tap {v[0] + v[2] / 2} {v[1] + v[3] / 2}");
		}).ToArray();
	}

	static Vector3 At(string path) { return Host.Find(path).transform.position; }

	[Theory]
	[InlineData(0, "Chapultepec")]
	public void MainMenuStageButtonsAskForTheirStage(int button, string stage)
	{
		using (var game = new Game("MainMenu"))
		{
			game.Run("frames 1");
			string asked = null;
			// The callback must be registered before the tap; asked stays null if the button asks
			// for no scene or for a different one.
			Engine.RegisterScene(stage, () => asked = stage);
			// The stage buttons are drawn with a single space as their text, so the index picks
			// one of them in the order they appear in the shown text.
			game.Run(Taps(game, " ")[button]);
			Assert.Equal(stage, asked);
		}
	}

	[Fact]
	public void ArrowKeysMoveTheTestKartsAndTheFollowCameraFollows()
	{
		using (var game = new Game("TestScenes"))
		{
			game.Run("frames 1");
			var mover = At("Mover");
			var start = At("KartMain");
			game.Run("key RightArrow down", "frames 10", "key RightArrow up", "frames 1");
			var kart = Host.Find("KartMain").transform;
			Assert.True(kart.eulerAngles.y > 10 && kart.eulerAngles.y < 30);
			Assert.True(Vector3.Distance(kart.position, start) > 9);
			// Held, the arrow moves the Mover each frame.
			Assert.Equal(10 * 10f / 30, At("Mover").x - mover.x, 3);
			Assert.True(At("KartTest").z > 15);
			var camera = At("Main Camera");
			// The follow camera must sit exactly 10 behind and 3 above the kart, within 0.01.
			Assert.True(Vector3.Distance(camera, kart.position - kart.forward * 10 + kart.up * 3) < 0.01f);
			Assert.True(Vector3.Distance(At("NewCamera"), kart.position) < 6);
			// Turned, the test kart drives straight ahead along its heading.
			var from = kart.position;
			game.Run("frames 3");
			Assert.True(Vector3.Angle(kart.position - from, kart.forward) < 0.1f);
			game.Run("key LeftArrow down", "frames 30", "key LeftArrow up", "frames 1");
			// eulerAngles.y wraps into 0 to 360, so a turn to the left past zero reads as a value
			// above 300.
			Assert.True(kart.eulerAngles.y > 300);
			// Heading west while KartControl's dir stays north, the test follow camera is drawn behind dir: south of the kart.
			game.Run("key LeftArrow down", "frames 40", "key LeftArrow up", "frames 20");
			Assert.True(At("NewCamera").z - kart.position.z < -0.05f);
		}
	}

	[Fact]
	public void TheSlopeTestObjectLeansWithTheRampAhead()
	{
		using (var game = new Game("TestScenes"))
		{
			game.Run("frames 2");
			var slope = Host.Find("Slope").transform;
			// A half-degree tolerance on both axes means the object pitches to match the ramp's
			// normal and keeps its heading along world x.
			Assert.True(Vector3.Angle(Host.Find("Ramp").transform.up, slope.up) < 0.5f);
			Assert.True(Vector3.Angle(Vector3.right, slope.right) < 0.5f);
		}
	}

	[Fact]
	public void NumberKeysSwitchTracksAndRReloads()
	{
		using (var game = new Game("TestScenes"))
		{
			game.Run("frames 1", "key Alpha1 down", "frames 1", "key Alpha1 up");
			// Alpha1 puts the kart within 2 units of Track1, and Alpha0 then brings it back to
			// Track0.
			Assert.True(Vector3.Distance(At("KartMain"), At("Tracks/Track1")) < 2);
			game.Run("key Alpha0 down", "frames 1", "key Alpha0 up");
			Assert.True(Vector3.Distance(At("KartMain"), At("Tracks/Track0")) < 2);
			var kart = Host.Find("KartMain");
			game.Run("key R down", "frames 1", "key R up", "frames 1");
			// Unity's overloaded == reports a destroyed object as null, so the old kart is gone
			// after R and the KartMain found next is a new one near the start.
			Assert.True(kart == null);
			Assert.True(At("KartMain").z < 2);
		}
	}

	[Fact]
	public void TestingViewOpensTheVictoryAndGameOverViews()
	{
		using (var game = new Game("Home"))
		{
			// The new menus are walked first to set up a tournament, so that Win and Lose in the
			// loaded test scene act on that tournament's saved data.
			game.Run("frames 1", "click Canvas/Home/Tournament", "frames 2", "click Canvas/CharacterSelect/Ok", "frames 2",
				"click Canvas/TournamentSelect/Ok", "frames 1", "load TestScenes", "frames 1");
			game.Run("click Canvas/Testing/Win", "seconds 1");
			Assert.Contains("HUD/VictoryView/Panel/Menu [on]", game.Show());
			Assert.Equal(1, GameDataManager.Data.CupProgress.Progress);
			game.Run("click Canvas/Testing/Lose", "seconds 2");
			Assert.Contains("HUD/GameOverView/Panel/Retry [on]", game.Show());
			// Lose takes away a life, which leaves 2.
			Assert.Equal(2, GameDataManager.Data.CurrentCharacterData.Lifes);
		}
	}

	[Fact]
	public void FBConnectLogsInAndOutAndReadsThePermissions()
	{
		using (var game = new Game("TestScenes"))
		{
			FB.Init(null);
			FB.Login("publish_actions", null);
			game.Run("frames 1");
			Assert.True(FBConnect.CanPublish);
			// The button toggles the login state: the first click logs out and the second logs
			// back in.
			game.Run("click Canvas/Testing/FBConnect", "frames 1");
			Assert.False(FB.IsLoggedIn);
			game.Run("click Canvas/Testing/FBConnect", "frames 1");
			Assert.True(FB.IsLoggedIn);
			Assert.Contains("Facebook: signed in", game.Show());
		}
	}

	[Fact]
	public void DateTrackerReadsTheTimeFromTheLocalAnswer()
	{
		var log = new StringWriter();
		var error = Console.Error;
		// Console.Error is redirected so that the log can be searched; the finally block restores
		// it even when the assert fails.
		Console.SetError(log);
		try
		{
			using (var game = new Game("TestScenes"))
			{
				var today = DateTime.Now.ToLongDateString();
				// Waits in real time, up to 500 frames with a 20 ms sleep after each, and stops
				// early once today's long date appears in the log.
				for (var i = 0; i < 500 && !log.ToString().Contains(today); i++)
				{
					game.Run("frames 1");
					Thread.Sleep(20);
				}
				Assert.Contains(today, log.ToString());
			}
		}
		finally
		{
			Console.SetError(error);
		}
	}

	[Fact]
	public void PauseMenuPausesSwitchesDriftAndQuits()
	{
		using (var game = new Game("Chapultepec"))
		{
			game.Run("frames 2");
			// Taps can return several matches; all of them are run, followed by one frame so that
			// the tap takes effect.
			game.Run(Taps(game, "||").Append("frames 1").ToArray());
			Assert.Equal(0f, Time.timeScale);
			// After this tap the drift button's text changes, so exactly one "Drift: pro" button
			// is expected.
			game.Run(Taps(game, "Drift: simple").Append("frames 1").ToArray());
			Assert.Equal(DriftType.Manual, GameDataManager.Data.DriftSettings);
			Assert.Single(Taps(game, "Drift: pro"));
			game.Run(Taps(game, "Resume game").Append("frames 1").ToArray());
			Assert.Equal(1f, Time.timeScale);
			// Pauses again so that the Quit button is drawn.
			game.Run(Taps(game, "||").Append("frames 1").ToArray());
			string asked = null;
			Engine.RegisterScene("Home", () => asked = "Home");
			game.Run(Taps(game, "Quit"));
			Assert.Equal("Home", asked);
		}
	}
}
