/*
 * Plays races in the stage scenes and checks kart setup, the countdown, touch steering, drifting,
 * laps, rivals, sound and the win and game-over screens. Tests built on Started place and steer
 * the player's kart straight away, while tests built on Race run the countdown themselves. Where
 * driving would be slow or unreliable, Place puts karts at exact positions and headings: PlacedLap
 * carries the player through each checkpoint, and RivalsFinish sends the rivals over the line.
 * RaceManager.Instance exposes the competitors, checkpoints, rank and AI scripts that the
 * assertions read after each run of frames.
 */
using System;
using System.Linq;
using UI;
using UnityEngine;
using Xunit;
using static Races;

public class RaceTests
{
	/// <summary>
	/// Casts the enum to an index into GameAssets.Characters, so the enum order and the asset list
	/// order must agree.
	/// </summary>
	static CharacterSettings Character(Character c) { return GameAssets.Characters[(int)c]; }

	// The player's kart put through every checkpoint in order, then over the finish line.
	static void PlacedLap(Game game)
	{
		foreach (var cp in RaceManager.Instance.checkPoints)
		{
			// Two frames at each checkpoint, in list order, let each one register before the next.
			Place(Player, cp.transform.position, cp.transform.eulerAngles.y);
			game.Run("frames 2");
		}
		// The finish line position in this stage, crossed heading 0; four frames let the lap
		// count.
		Place(Player, new Vector3(-75, 1, -5), 0);
		game.Run("frames 4");
	}

	[Fact]
	public void AQuickRaceFromTheMenusSpawnsTheChosenCharacterAndFiveRivals()
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1", "click Canvas/Home/QuickRace", "frames 2", "click Canvas/CharacterSelect/Ok", "frames 2",
				"click Canvas/StageSelect/Stages/Rio", "click Canvas/StageSelect/Ok", "frames 2");
			Assert.Equal("Rio", game.Host.Scene);
			var karts = RaceManager.Instance.competitors;
			// The chosen character comes first, followed by five rivals in a fixed order.
			Assert.Equal(new[] { "Chavo", "Quico", "Popis", "Florinda", "Jirafales", "Cleotilde" }, karts.Select(k => k.name));
			Assert.Equal("Player", karts[0].tag);
			Assert.Equal(9, karts[0].layer);
			Assert.Equal(Character(UI.Character.Chavo).GetStat(Stat.Speed), Player.maxSpeed);
			Assert.False(karts[0].GetComponent<ObjectEvasion>().enabled);
			Assert.All(karts.Skip(1), k => Assert.True(k.tag == "AI" && k.layer == 19 && k.GetComponent<AIControl>() != null && k.GetComponent<AIDifficulty>() != null));
			// Rivals get 1.1 times the player's top speed.
			Assert.Equal(Player.maxSpeed * 1.1f, karts[1].GetComponent<AIControl>().maxSpeed, 3);
			Assert.Equal(3, RaceManager.Instance.raceLaps);
			var show = game.Show();
			Assert.Contains("HUD/Position: <size=60>1</size>/6", show);
			Assert.Contains("HUD/Lap: <size=40>1</size>/3", show);
		}
	}

	[Fact]
	public void AStageOpenedOnItsOwnRacesTheTestRoster()
	{
		using (var game = new Game("Rio"))
		{
			game.Run("frames 1");
			// Opened directly, the stage races a fixed roster and the player's top speed is 35.
			Assert.Equal("Chavo-Jirafales-Quico-Popis-Florinda-Cleotilde", string.Join("-", RaceManager.Instance.competitors.Select(k => k.name)));
			Assert.Equal(35, Player.maxSpeed);
		}
	}

	[Fact]
	public void ATournamentRaceHasTheCupsRivalAndOneLap()
	{
		using (var game = Race(() =>
		{
			GameDataManager.SelectGameMode(GameMode.Tournament);
			GameDataManager.SelectCup(GameAssets.Cups[0]);
		}))
		{
			game.Run("frames 1");
			// A tournament race has only the first opponent of the cup, with that opponent's speed
			// and difficulty, and runs one lap.
			var rival = GameAssets.Cups[0].GetRaceOponents()[0];
			Assert.Equal(new[] { "Chavo", rival.Character.Name }, RaceManager.Instance.competitors.Select(k => k.name));
			var ai = RaceManager.Instance.aiControlScripts[0];
			Assert.Equal(rival.Speed, ai.maxSpeed);
			Assert.Equal(rival.Dificulty, ai.GetComponent<AIDifficulty>().defaultDifficulty);
			Assert.Equal(1, RaceManager.Instance.raceLaps);
			var show = game.Show();
			Assert.Contains("HUD/Position: <size=60>1</size>/2", show);
			Assert.Contains("HUD/Lap: <size=40>1</size>/1", show);
		}
	}

	[Fact]
	public void TheFirstRaceWaitsForTheTutorialThenCountsDown()
	{
		using (var game = Race(tutorialDone: false))
		{
			game.Run("seconds 4");
			Assert.Contains("HUD/Tutorial/Next [off]", game.Show());
			// The kart stays in Start for as long as the tutorial is open.
			Assert.Equal(BaseKart.DriveMode.Start, Player.driveMode);
			game.Run("click HUD/Tutorial/Controls/Manual", "seconds 1.1");
			Assert.Equal(DriftType.Manual, GameDataManager.Data.DriftSettings);
			Assert.Contains("HUD/Tutorial/Controls/Manual/Frame1: (Manual 1)", game.Show());
			// Four Next clicks finish the tutorial and save it as done, and the countdown begins
			// two frames later.
			for (var step = 0; step < 4; step++) game.Run("click HUD/Tutorial/Next");
			Assert.True(GameDataManager.Data.Tutorial);
			game.Run("frames 2");
			var show = game.Show();
			Assert.DoesNotContain("HUD/Tutorial/", show);
			Assert.Contains("HUD/Countdown: (Conteo 3)", show);
			game.Run("seconds 1");
			Assert.Contains("HUD/Countdown: (Conteo 2)", game.Show());
			// Between showing 2 and showing GO, 2.2 more seconds pass.
			game.Run("seconds 2.2");
			Assert.Contains("HUD/Countdown: (Conteo GO)", game.Show());
			game.Run("frames 10");
			Assert.All(RaceManager.Instance.competitors, k => Assert.Equal(BaseKart.DriveMode.Drive, k.GetComponent<BaseKart>().driveMode));
			var music = SoundManager.Instance.audio;
			Assert.True(music.isPlaying);
			Assert.Equal("Castillo", music.clip.name);
			game.Run("frames 6");
			Assert.DoesNotContain("HUD/Countdown", game.Show());
		}
	}

	[Fact]
	public void AtFifteenFramesASecondTheCountdownStillStartsTheRace()
	{
		using (var game = Race())
		{
			// Frames of 1/15 s from the kart's start on.
			game.Run("frames 1");
			Time.timeScale = 2;
			// 75 frames of 1/15 s make 5 s of game time, enough for the whole countdown.
			game.Run("frames 75");
			Assert.Contains("> Audio: Conteo_Final from SoundEffect", game.Show());
			Assert.All(RaceManager.Instance.competitors, k => Assert.Equal(BaseKart.DriveMode.Drive, k.GetComponent<BaseKart>().driveMode));
			Assert.DoesNotContain("HUD/Countdown", game.Show());
		}
	}

	[Fact]
	public void TouchingAHalfOfTheScreenSteersThatWay()
	{
		using (var game = Started())
		{
			Place(Player, new Vector3(-20, 1, 55), 90);
			game.Run("touch right", "seconds 0.5", "touch none");
			// Heading 90 and steering right for half a second leaves the kart 15 to 40 degrees
			// further right.
			Assert.InRange(Player.transform.eulerAngles.y, 105, 130);
			game.Run("touch left", "seconds 1", "touch none", "frames 1");
			var yaw = Player.transform.eulerAngles.y;
			Assert.InRange(yaw, 40, 80);
			// A touch phone: the arrow keys do nothing.
			game.Run("key RightArrow down", "seconds 0.3", "key RightArrow up");
			// The yaw must not move, to one decimal place.
			Assert.Equal(yaw, Player.transform.eulerAngles.y, 1);
			Assert.Contains("Motor_Grande_Default", Playing());
		}
	}

	[Fact]
	public void HoldingATurnDriftsAndLettingGoFiresAMiniTurbo()
	{
		using (var game = Started())
		{
			// Automatic: past 40 degrees the kart drifts; let go after half a second of drift, it boosts.
			Place(Player, new Vector3(-20, 1, 55), 90);
			game.Run("touch left", "seconds 1.3");
			Assert.Equal("Derrape_Loop", Player.engineSound.audio.clip.name);
			game.Run("touch none", "frames 2");
			Assert.True(Player.boost);
			Assert.True(Player.maxSpeed > Player.iniMaxSpeed);
			Assert.True(Player.wind.enableEmission);
			Assert.Contains("Chavo_REBASE", Playing());
		}
		using (var game = Started(() => GameDataManager.Data.DriftSettings = DriftType.Manual))
		{
			// Manual: a second finger on the other half drifts; lifting it fires the turbo.
			Place(Player, new Vector3(-20, 1, 55), 90);
			// Three frames on one side, then both halves; going back to "touch left" lifts the
			// second finger.
			game.Run("touch left", "frames 3", "touch both", "seconds 0.8");
			Assert.Equal("Derrape_Loop", Player.engineSound.audio.clip.name);
			game.Run("touch left", "frames 1");
			Assert.True(Player.boost);
			Assert.Equal("Motor_Chico_Boost", Player.engineSound.audio.clip.name);
		}
	}

	[Fact]
	public void FallingOffTheTrackRespawnsOverTheLastCheckpoint()
	{
		using (var game = Started())
		{
			// A spot off the track; within ten frames the kart is out of track and its losing
			// animation plays.
			Place(Player, new Vector3(-45, 1, 10), 90);
			game.Run("frames 10");
			Assert.Equal(BaseKart.DriveMode.OutOfTrack, Player.driveMode);
			Assert.True(Player.anim.IsPlaying("Chavo perder"));
			game.Run("seconds 1");
			Assert.Equal(BaseKart.DriveMode.Drive, Player.driveMode);
			var cp = RaceManager.Instance.checkPoints[0].transform.position;
			// The respawn point is compared with the first checkpoint taken down to height 1,
			// within 5 units.
			Assert.True(Vector3.Distance(new Vector3(cp.x, 1, cp.z), Player.transform.position) < 5);
			// The respawn also resets the camera distance to its minimum.
			Assert.Equal(Camera.main.GetComponent<MainCamera>().minDistance, Camera.main.GetComponent<MainCamera>().distance, 0);
		}
	}

	[Fact]
	public void LapsCountAtTheFinishLineAndThreeInFrontWinTheRace()
	{
		using (var game = Started())
		{
			PlacedLap(game);
			var show = game.Show();
			Assert.Contains("HUD/Lap: <size=40>2</size>/3", show);
			Assert.Contains("HUD/Position: <size=60>1</size>/6", show);
			Assert.Contains("Chavo_cruceVoice2_1", Playing());
			PlacedLap(game);
			Assert.Contains("HUD/Lap: <size=40>3</size>/3", game.Show());
			Assert.Contains("Final_Lap", Playing());
			// Coins collected on the HUD are added to the saved coins once the victory view
			// appears, 5.5 seconds after the win.
			UIHUDView.Instance.Coins = 12;
			var coins = GameDataManager.Data.Coins;
			PlacedLap(game);
			Assert.True(RaceManager.Instance.raceWon);
			Assert.Equal(BaseKart.DriveMode.End, Player.driveMode);
			Assert.Contains("ChavoKart_FinCarrera", Playing());
			game.Run("seconds 1");
			Assert.Contains("HUD/EndScreen/PlaceContainer/Place: <size=20>1</size>ER", game.Show());
			game.Run("seconds 4.5");
			show = game.Show();
			Assert.Contains("HUD/VictoryView/Panel/Position: " + Language.Get("RACE_POSITION1"), show);
			Assert.Contains("HUD/VictoryView/Panel/Coins: 12", show);
			Assert.Equal(coins + 12, GameDataManager.Data.Coins);
			Assert.Equal(1, ATManager.Instance.StatsValues[ATStatID.CastilloWin].TotalValue);
			Assert.True(Camera.main.transform.Find("Confetti").gameObject.activeSelf);
			game.Run("click HUD/VictoryView/Panel/Menu", "frames 1");
			Assert.Equal("Home", game.Host.Scene);
		}
	}

	[Fact]
	public void OffTheGridTheKartsNearerTheLineRankAhead()
	{
		using (var game = Race())
		{
			// GO: every kart still behind the finish line, on lap 0; the player's place is the front one.
			game.Run("frames 1");
			// Until waits for the condition with a limit of 150.
			Assert.True(Until(game, () => Player.driveMode == BaseKart.DriveMode.Drive, 150));
			game.Run("frames 4");
			var ranks = RaceManager.Instance.rankScripts;
			Assert.All(ranks, r => Assert.True(r.lap == 0 && r.transform.position.z < 0));
			// For each pair, if a is at least 1 unit further forward than b it must rank ahead;
			// for example a at z -2 and b at z -4 fail the first test (-2 < -3 is false), so a
			// must have the lower racePosition.
			Assert.All(ranks, a => Assert.All(ranks, b => Assert.True(a.transform.position.z < b.transform.position.z + 1 || a.racePosition < b.racePosition)));
			Assert.Contains("HUD/Position: <size=60>1</size>/6", game.Show());
		}
	}

	[Fact]
	public void RivalsDriveTheTrackThemselvesAndKeepUpWithThePlayer()
	{
		using (var game = Started())
		{
			// Rivals 2 to 30 behind the player show as icons on the HUD.
			game.Run("seconds 1.5");
			Place(Player, RaceManager.Instance.checkPoints[1].transform.position, 45);
			game.Run("seconds 0.3");
			// A rival indicator appears once the player is moved ahead of the rivals.
			Assert.Contains("HUD/CharacterIndicator/Indicator1: (Indicator ", game.Show());
			game.Run("seconds 4");
			var rivals = RaceManager.Instance.aiControlScripts;
			// After four seconds each rival has covered more than 60 of distance on its own.
			Assert.All(rivals, a => Assert.True(a.rankScript.distance > 60));
			// Ahead of the player a rival holds back to 80% of the player's speed (not on a speed strip)...
			Place(Player, new Vector3(-62, 1, -20), 0);
			game.Run("seconds 0.3");
			// Rivals on a speed strip are left out, since the strip changes their max speed.
			var ahead = rivals.Where(a => !a.speedStripBoost && a.rankScript.racePosition < Player.rankScript.racePosition).ToList();
			Assert.NotEmpty(ahead);
			Assert.All(ahead, a => Assert.Equal(Player.iniMaxSpeed * 0.8f, a.maxSpeed, 3));
			// ...behind it pushes: faster, sharper, hard.
			Place(Player, RaceManager.Instance.checkPoints[9].transform.position, 270);
			game.Run("seconds 0.3");
			Assert.Equal(1, Player.rankScript.racePosition);
			// With the player in first place, each rival off a strip is faster than the player's
			// base speed and on difficulty 3.
			Assert.All(rivals.Where(a => !a.speedStripBoost), a => Assert.True(a.maxSpeed > Player.iniMaxSpeed && a.GetComponent<AIDifficulty>().difficulty == 3));
		}
	}

	[Fact]
	public void EachLaneAKartDrawsLiesInsideTheCheckpointsItAimsAt()
	{
		using (var game = Race())
		{
			game.Run("frames 1");
			// A rival aims at its lane on the next checkpoint's own x axis, drawn from the box's world-aligned extents: each
			// draw lies inside the trigger it has to pass. The player's kart draws as a hard rival does, but none at the
			// finish line: the lane from the 13th checkpoint takes it (as a rocket) on to the first.
			var rival = RaceManager.Instance.aiControlScripts[0];
			foreach (var c in UnityEngine.Object.FindObjectsOfType<CheckPointInfo>())
				for (var draw = 0; draw < 60; draw++)
				{
					// 1 + draw % 3 cycles through lanes 1, 2 and 3, twenty draws each.
					rival.xLanePosition = c.UseProposedXLane(1 + draw % 3, false);
					var next = c.nextCheckPointInfo1.GetComponent<BoxCollider>();
					// A sphere of radius 0.01 at the chosen node, masked to layer 2 by 1 << 2,
					// must overlap the next checkpoint's box.
					Assert.Contains(next, Physics.OverlapSphere(rival.ChooseNode(next.gameObject), 0.01f, 1 << 2));
					// Only lane 3 toward the finish line goes on to check the checkpoint after the
					// line.
					if (draw % 3 != 2 || next.name != "FinishLine") continue;
					var first = c.nextCheckPointInfo1.nextCheckPointInfo1.GetComponent<BoxCollider>();
					Assert.Contains(first, Physics.OverlapSphere(rival.ChooseNode(first.gameObject), 0.01f, 1 << 2));
				}
		}
	}

	// The rivals on their last lap are put over the line: once the fifth of six is home, the player has lost.
	static void RivalsFinish(Game game)
	{
		// The player is moved out of the rivals' way, heading 90.
		Place(Player, new Vector3(0, 1, 75), 90);
		foreach (var ai in RaceManager.Instance.aiControlScripts)
		{
			// Lap 3 and midLap make the next crossing count as the end of the rivals' last lap.
			ai.GetComponent<Rank>().lap = 3;
			ai.midLap = true;
		}
		game.Run("frames 4");
		var x = -90;
		// x += 5 starting from -90 puts the five rivals at -85, -80, -75, -70 and -65, just short
		// of the line at z -1, heading over it.
		foreach (var ai in RaceManager.Instance.aiControlScripts) Place(ai, new Vector3(x += 5, 1, -1), 0);
		game.Run("frames 2");
	}

	[Fact]
	public void WhenTheFifthRivalIsHomeThePlayerLosesALife()
	{
		using (var game = Started())
		{
			var coins = GameDataManager.Data.Coins;
			UIHUDView.Instance.Coins = 4;
			game.Run("seconds 1");
			RivalsFinish(game);
			Assert.True(RaceManager.Instance.raceLost);
			Assert.Equal(BaseKart.DriveMode.End, Player.driveMode);
			game.Run("seconds 1");
			Assert.Contains("HUD/EndScreen/PlaceContainer/Place: <size=20>6</size>TO", game.Show());
			game.Run("seconds 6");
			var show = game.Show();
			Assert.Contains("HUD/GameOverView/Panel/Position: " + Language.Get("RACE_POSITION6"), show);
			// One lost race leaves 2 lives, and only two hearts are drawn.
			Assert.Equal(2, GameDataManager.Data.CurrentCharacterData.Lifes);
			Assert.Contains("HUD/GameOverView/Panel/LifesPanel/Heart2: (Heart)", show);
			Assert.DoesNotContain("Heart3", show);
			// The 4 HUD coins are saved even though the race was lost.
			Assert.Equal(coins + 4, GameDataManager.Data.Coins);
			Assert.Contains("HUD/GameOverView/Panel/Retry [on]", show);

			// The last life lost: no retry, a countdown to the next life, and a popsicle buys three lives.
			GameDataManager.Data.CurrentCharacterData.Lifes = 1;
			// Retry restarts the race, and 5.5 seconds cover the countdown before the rivals are
			// sent home again.
			game.Run("click HUD/GameOverView/Panel/Retry", "frames 1", "seconds 5.5");
			RivalsFinish(game);
			game.Run("seconds 5.5");
			show = game.Show();
			Assert.Equal(0, GameDataManager.Data.CurrentCharacterData.Lifes);
			Assert.DoesNotContain("HUD/GameOverView/Panel/Retry", show);
			Assert.Contains("HUD/GameOverView/Panel/NoLifes/Text: ", show);
			// Buying restores 3 lives and brings Retry back.
			game.Run("click HUD/GameOverView/Panel/BuyLifes/Buy", "frames 1");
			Assert.Equal(3, GameDataManager.Data.CurrentCharacterData.Lifes);
			Assert.Contains("HUD/GameOverView/Panel/Retry [on]", game.Show());
		}
	}

	[Fact]
	public void PauseFreezesTheRaceUntilResumed()
	{
		using (var game = Started())
		{
			UIHUDView.Instance.Coins = 3;
			game.Run("click HUD/PauseButton", "frames 1");
			var show = game.Show();
			Assert.Contains("HUD/PauseView/Panel/Coins: 3", show);
			Assert.Contains("HUD/PauseView/Panel/AutomaticDrift [on] on", show);
			var karts = RaceManager.Instance.competitors;
			var where = karts.Select(k => k.transform.position).ToList();
			game.Run("seconds 1");
			// Positions are compared exactly: a second of pause must not move any kart.
			Assert.Equal(where, karts.Select(k => k.transform.position));
			Assert.All(karts, k => Assert.Equal(BaseKart.DriveMode.Pause, k.GetComponent<BaseKart>().driveMode));
			Assert.False(SoundManager.Instance.audio.isPlaying);
			game.Run("click HUD/PauseView/Panel/ManualDrift", "slider HUD/PauseView/Panel/Volume 0.4");
			Assert.Equal(DriftType.Manual, GameDataManager.Data.DriftSettings);
			Assert.Equal(0.4f, GameDataManager.Data.SoundVolume, 3);
			game.Run("click HUD/PauseView/Panel/Resume", "seconds 0.6");
			Assert.DoesNotContain("HUD/PauseView", game.Show());
			// Each kart has moved within 0.6 seconds of resuming.
			Assert.All(karts.Select((k, i) => k.transform.position != where[i]), Assert.True);
			Assert.True(SoundManager.Instance.audio.isPlaying);

			// Restart reloads the same stage with the kart back in Start.
			game.Run("click HUD/PauseButton", "click HUD/PauseView/Panel/Restart", "frames 2");
			Assert.Equal("Castillo", game.Host.Scene);
			Assert.Equal(BaseKart.DriveMode.Start, Player.driveMode);
			game.Run("click HUD/PauseButton", "click HUD/PauseView/Panel/Menu", "frames 1");
			Assert.Equal("Home", game.Host.Scene);
		}
	}

	[Fact]
	public void WallsBounceTheKartBackAndKartsBumpAside()
	{
		using (var game = Started())
		{
			// Heading 270 drives the kart toward -x, into the wall at this spot.
			Place(Player, new Vector3(-97, 1, 60), 270);
			Assert.True(Until(game, () => Player.driveMode == BaseKart.DriveMode.Bounce));
			Assert.True(Player.speed < 20);
			Assert.Equal("Crash_Impact_Wall", Camera.main.audio.clip.name);
			var hit = Player.transform.position.x;
			Assert.True(Until(game, () => Player.driveMode == BaseKart.DriveMode.Drive));
			// The bounce pushes the kart back toward +x by more than 1 unit.
			Assert.True(Player.transform.position.x > hit + 1);

			var rival = RaceManager.Instance.aiControlScripts[0];
			Place(Player, new Vector3(0, 1, 55), 90);
			// A rival 1.8 units beside the player with the same heading, so that both play a
			// side-bump animation.
			Place(rival, new Vector3(0, 1, 56.8f), 90);
			game.Run("frames 1");
			Assert.True(Player.anim.IsPlaying("Chavo choquesuave izq") || Player.anim.IsPlaying("Chavo choquesuave der"));
			Assert.True(rival.anim.IsPlaying(rival.name + " choquesuave izq") || rival.anim.IsPlaying(rival.name + " choquesuave der"));
			Assert.Contains(Playing(), c => c.StartsWith("Chavo_CollisionVoice"));
		}
	}

	[Fact]
	public void VoicesAreTheRacersOwnInTheChosenLanguageAndTheMusicIsTheStages()
	{
		using (var game = Race(() =>
		{
			GameDataManager.SelectCharacter(Character(UI.Character.Quico));
			GameDataManager.Data.LangSettings = LanguageCode.BR;
		}))
		{
			game.Run("frames 1");
			var sounds = SoundManager.Instance;
			// The clip lists are checked by name: the chosen character's five lines, then those of
			// the first and fifth rivals.
			Assert.Equal(Enumerable.Range(1, 5).Select(n => "Por_Quico_cruceVoice2_" + n), sounds.meta2.Select(c => c.name));
			Assert.All(sounds.golpeadoAI1, c => Assert.StartsWith("Por_Chavo_golpeadoVoice", c.name));
			Assert.All(sounds.randomAI5, c => Assert.StartsWith("Por_Cleotilde_randomVoice", c.name));
			game.Run("seconds 1");
			Assert.Contains("Conteo", Playing());
			Assert.Contains("Motor_Grande_Default", Playing());
			Assert.True(Until(game, () => Player.driveMode == BaseKart.DriveMode.Drive, 90));
			Assert.Contains("HUD/Countdown: (Conteo VAI)", game.Show());
			Assert.Contains("Conteo_Final", Playing());
			Assert.Equal("Castillo", sounds.audio.clip.name);
			// The chase camera follows behind the kart.
			game.Run("seconds 1");
			// InverseTransformPoint gives the camera in the kart's own space, where a negative z
			// means behind the kart.
			var camera = Player.transform.InverseTransformPoint(Camera.main.transform.position);
			Assert.InRange(camera.z, -8, -3);
		}
	}

	[Fact]
	public void WinningATournamentRaceGivesItsXpAndShowsTheLevelUp()
	{
		using (var game = Started(() =>
		{
			GameDataManager.SelectGameMode(GameMode.Tournament);
			GameDataManager.SelectCup(GameAssets.Cups[0]);
		}))
		{
			PlacedLap(game);
			Assert.True(RaceManager.Instance.raceWon);
			game.Run("seconds 7");
			// Winning the first cup race gives 100 Xp and leaves the cup progress at 1, pending.
			Assert.Equal(100, GameDataManager.Data.Xp);
			Assert.Equal(1, GameDataManager.Data.CupProgress.Progress);
			Assert.True(GameDataManager.Data.CupProgress.Pending);
			var show = game.Show();
			Assert.Contains("HUD/VictoryView/LevelUpNotification/Panel/Description: " + string.Format(Language.Get("LEVELUP_NOTIFICATION_DESCRIPTION"), GameDataManager.GetLevelName(2)), show);
			Assert.Contains("HUD/VictoryView/Panel/PlayerLevel/Level: 1", show);
			// Accepting the level-up raises the level shown from 1 to 2.
			game.Run("click HUD/VictoryView/LevelUpNotification/Panel/Yes", "frames 2");
			Assert.Contains("HUD/VictoryView/Panel/PlayerLevel/Level: 2", game.Show());
			game.Run("click HUD/VictoryView/Panel/Retry", "frames 1");
			Assert.Equal("Tournament", game.Host.Scene);
		}
	}

	[Fact]
	public void SteeredByTouchTheKartDrivesALap()
	{
		using (var game = Started())
		{
			// As a player watching the screen: a finger on the half where the next checkpoint lies.
			for (var f = 0; f < 600 && Player.rankScript.lap == 1; f += 3)
			{
				var next = Player.positionsWaypoints[Player.waypointIndex].position - Player.transform.position;
				// The dot product with the kart's right is the sine of the bearing to the
				// waypoint; 0.15 is about 8.6 degrees, and inside that band the touch is lifted.
				var side = Vector3.Dot(Player.transform.right, next.normalized);
				game.Run(side > 0.15f ? "touch right" : side < -0.15f ? "touch left" : "touch none", "frames 3");
			}
			Assert.Contains("HUD/Lap: <size=40>2</size>/3", game.Show());
		}
	}
}
