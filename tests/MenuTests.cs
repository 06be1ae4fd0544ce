/*
 * Walks the canvas menus (Home, CharacterSelect, TournamentSelect, StageSelect, Settings, Credits)
 * by clicking scene paths, then reads back the text game.Show() produces: one line per object,
 * with its path, markers such as [on] or [off], and a value. Asked and Go are the two ways a test
 * watches navigation. Asked reads the pending scene request right after a click, before anything
 * loads. Go spends the frames needed to load and start the requested scene and returns the scene
 * the host then runs. Many tests write GameDataManager.Data fields directly before clicking, to
 * put a menu into a chosen state such as no lives, few coins or saved cup progress.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Path prefixes for the two selection screens, joined to child names throughout the tests.
	/// </summary>
	const string CS = "Canvas/CharacterSelect/";
	const string TS = "Canvas/TournamentSelect/";

	// The scene a click asks for (null if none); the load itself waits for the next frame.
	static string Asked(Game game, string path)
	{
		game.Run("click " + path);
		// The null-conditional gives null when the click left no load pending.
		return Engine.pendingLoad?.scene;
	}

	// A click or Escape, then the frames to load the scene it asks for and start it.
	static string Go(Game game, string action)
	{
		// Escape is pressed and released around one frame; a click gets one frame; the extra frame
		// that follows lets the requested scene load.
		game.Run(action == "Escape" ? new[] { "key Escape down", "frames 1", "key Escape up" } : new[] { "click " + action, "frames 1" });
		game.Run("frames 1");
		return game.Host.Scene;
	}

	static float Bar(string path) { return Host.Find(path).GetComponent<Slider>().value; }
	/// <summary>
	/// Regex.Escape turns "(Clone)" into \(Clone\), which is the text the first Replace matches;
	/// both Replaces then allow an optional "#" and digits, so numbered duplicates such as
	/// TournamentBox(Clone)#3 are counted too.
	/// </summary>
	static int Count(string show, string line) { return Regex.Matches(show, Regex.Escape(line).Replace("\\(Clone\\)", "\\(Clone\\)(#\\d+)?").Replace("CreditsText", "CreditsText(#\\d+)?")).Count; }
	static CharacterData Data(Character c) { return GameDataManager.Data.CharactersData[c]; }

	[Fact]
	public void QuickRaceShowsChavoUnlockedAndNextPrevBrowseTheLockedOthers()
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1");
			Assert.Equal("CharacterSelect", Go(game, "Canvas/Home/QuickRace"));
			var show = game.Show();
			Assert.Contains(CS + "CharacterName: Chavo", show);
			Assert.Contains(CS + "Ok [on]", show);
			Assert.Contains(CS + "StatsView/Speed/Upgrade [on]", show);
			// Seven Next clicks visit every other character in list order; each one is locked, and
			// only the first of them offers a purchase at 300 instead of a level requirement.
			foreach (var name in new[] { "Quico", "Popis", "Florinda", "Jirafales", "Cleotilde", "Ramon", "Barriga" })
			{
				show = game.Run("click " + CS + "Next", "frames 1", "show");
				Assert.Contains(CS + "CharacterName: " + name, show);
				Assert.Contains(CS + "Ok [off]", show);
				Assert.Contains(CS + (name == "Quico" ? "BuyUnlockView/Cost: 300" : "LockedView/RequiredLevel"), show);
				Assert.DoesNotContain("StatsView", show);
			}
			// An eighth Next wraps around to the first character.
			Assert.Contains(CS + "CharacterName: Chavo", game.Run("click " + CS + "Next", "frames 1", "show"));
			// Three Prev clicks from index 0 in the list of eight wrap around to index 5, the
			// sixth name, whose lock text is built from a localized level name.
			show = game.Run("click " + CS + "Prev", "click " + CS + "Prev", "click " + CS + "Prev", "frames 1", "show");
			Assert.Contains(CS + "CharacterName: Cleotilde", show);
			Assert.Contains(CS + "LockedView/Description: Reach the " + Language.Get("CHARACTER_LEVEL_6") + " level", show);
		}
	}

	[Fact]
	public void BuyingAnUnlockTheLevelAllowsTakesItsPriceAndMakesItSelectable()
	{
		using (var game = new Game("CharacterSelect"))
		{
			// 200 coins is below the 300 price, so Buy is drawn off.
			GameDataManager.Data.Coins = 200;
			var show = game.Run("frames 1", "click " + CS + "Next", "frames 1", "show");
			Assert.Contains(CS + "BuyUnlockView/Cost: 300", show);
			Assert.Contains(CS + "BuyUnlockView/Buy [off]", show);
			GameDataManager.Data.Coins = 500;
			// Prev followed by Next returns to the same character, so its view is drawn again and
			// reads the new 500 coins.
			show = game.Run("click " + CS + "Prev", "click " + CS + "Next", "frames 1", "show");
			Assert.Contains(CS + "BuyUnlockView/Buy [on]", show);
			show = game.Run("click " + CS + "BuyUnlockView/Buy", "frames 1", "show");
			// 500 minus the 300 price leaves 200.
			Assert.Contains(CS + "Coins: 200", show);
			Assert.Contains(CS + "Ok [on]", show);
			Assert.Contains(CS + "StatsView/Speed/Upgrade [on]", show);
			Assert.False(Data(Character.Quico).Locked);
			Assert.Equal(Character.Quico, GameDataManager.Data.LastPlayed);
			// The purchase counts once toward its achievement stat.
			Assert.Equal(1, ATManager.Instance.StatsValues[ATStatID.QuicoUnlock].TotalValue);
			Assert.Contains("> Audio: Buy from Canvas", show);
		}
	}

	[Theory]
	[InlineData("Handle", Stat.Handle)]
	[InlineData("Speed", Stat.Speed)]
	[InlineData("Acceleration", Stat.Acceleration)]
	public void AnUpgradeTakesItsCostMovesItsBarAndRaisesItsOwnStat(string bar, Stat stat)
	{
		using (var game = new Game("CharacterSelect"))
		{
			game.Run("frames 1");
			var chavo = GameAssets.Characters[0];
			// The bar readings 0.2 at level 1, 0.4 at level 2 and 1 at level 5 match the level
			// divided by 5.
			Assert.Equal(0.2f, Bar(CS + "StatsView/" + bar + "/Level"), 3);
			var show = game.Run("click " + CS + "StatsView/" + bar + "/Upgrade", "frames 1", "show");
			// From 500 coins the first upgrade costs 100, and the next one is priced at 250.
			Assert.Contains(CS + "Coins: 400", show);
			Assert.Contains(CS + "StatsView/" + bar + "/Cost: 250", show);
			Assert.Equal(0.4f, Bar(CS + "StatsView/" + bar + "/Level"), 3);
			var data = Data(Character.Chavo);
			// Only the clicked stat rises to level 2; the other two stay at 1.
			Assert.Equal(new[] { stat == Stat.Handle ? 2 : 1, stat == Stat.Speed ? 2 : 1, stat == Stat.Acceleration ? 2 : 1 },
				new[] { data.HandelingLevel, data.SpeedLevel, data.AccelerationLevel });
			// GetStat with no level returns the value for the saved level, here 2.
			Assert.Equal(chavo.GetStat(stat, 2), chavo.GetStat(stat));
		}
	}

	[Fact]
	public void AStatAtItsTopLevelCannotBeBought()
	{
		using (var game = new Game("CharacterSelect"))
		{
			// Set before the first frame, so the view is first drawn with the stat already at the
			// top level.
			Data(Character.Chavo).SpeedLevel = 5;
			var show = game.Run("frames 1", "click " + CS + "StatsView/Speed/Upgrade", "frames 1", "show");
			Assert.Contains(CS + "StatsView/Speed/Upgrade [off]", show);
			Assert.DoesNotContain(CS + "StatsView/Speed/Currency", show);
			Assert.Equal(1f, Bar(CS + "StatsView/Speed/Level"), 3);
			Assert.Equal(500, GameDataManager.Data.Coins);
		}
	}

	[Fact]
	public void TooLittleMoneyOpensTheBuyPopsiclesPromptTakesNothingAndYesAsksForTheShop()
	{
		using (var game = new Game("CharacterSelect"))
		{
			// 50 coins is below the 100 an upgrade costs; the Xp of 2500 is what lets the
			// popsicle-priced character further on show a buy view instead of a level requirement.
			GameDataManager.Data.Coins = 50;
			GameDataManager.Data.Xp = 2500;
			game.Run("frames 1", "click " + CS + "StatsView/Speed/Upgrade", "seconds 1");
			Assert.Contains(CS + "BuyPopsiclesNotification/Panel/Text: Not enough coins or popsicles. Buy popsicles?", game.Show());
			Assert.Equal(50, GameDataManager.Data.Coins);
			Assert.Equal(1, Data(Character.Chavo).SpeedLevel);
			game.Run("click " + CS + "BuyPopsiclesNotification/Panel/No", "seconds 1");
			Assert.DoesNotContain("BuyPopsiclesNotification", game.Show());

			// Ramon costs 15 popsicles; the player has 5.
			var show = game.Run("click " + CS + "Prev", "click " + CS + "Prev", "frames 1", "show");
			Assert.Contains(CS + "CharacterName: Ramon", show);
			Assert.Contains(CS + "BuyUnlockView/Currency: (Popsicle)", show);
			game.Run("click " + CS + "BuyUnlockView/Buy", "seconds 1");
			// Clicking Buy without enough popsicles changes nothing and opens the same prompt.
			Assert.True(Data(Character.Ramon).Locked);
			Assert.Equal(5, GameDataManager.Data.Popsicles);
			Assert.Equal("Shop", Asked(game, CS + "BuyPopsiclesNotification/Panel/Yes"));
		}
	}

	[Fact]
	public void ALockedCharacterIsNotSelectedAndCannotBeOkd()
	{
		using (var game = new Game("CharacterSelect"))
		{
			// Next shows a locked character, whose Ok asks for no scene and leaves the saved
			// selection unchanged.
			game.Run("frames 1", "click " + CS + "Next", "frames 1");
			Assert.Null(Asked(game, CS + "Ok"));
			Assert.Equal(Character.Chavo, GameDataManager.Settings.Player.Character);
			Assert.Equal(Character.Chavo, GameDataManager.Data.LastPlayed);
		}
	}

	[Theory]
	[InlineData(0, Character.Chavo, "TournamentSelect")]
	[InlineData(1, Character.Chavo, "Tournament")]
	[InlineData(1, Character.Quico, null)]
	public void TournamentOkFollowsTheSavedCupProgress(int progress, Character character, string scene)
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1");
			Assert.Equal("CharacterSelect", Go(game, "Canvas/Home/Tournament"));
			// Written after CharacterSelect is already open, so the Ok click reads this progress:
			// no progress leads to TournamentSelect, progress kept by the same character resumes
			// Tournament, and progress kept by another character opens the reset prompt.
			GameDataManager.Data.CupProgress = new CupProgressData { Progress = progress, Character = character };
			Assert.Equal(scene, Asked(game, CS + "Ok"));
			// Only the other-character case goes on to the prompt; confirming it clears the
			// progress to 0.
			if (scene != null) return;
			game.Run("seconds 1");
			Assert.Contains(CS + "TournamentResetNotification/Panel/Text: Start a new tournament? The saved one will be lost.", game.Show());
			Assert.Equal("TournamentSelect", Asked(game, CS + "TournamentResetNotification/Panel/Yes"));
			Assert.Equal(0, GameDataManager.Data.CupProgress.Progress);
		}
	}

	[Theory]
	[InlineData(null, "Castillo")]
	[InlineData("Rio", "Rio")]
	public void OkLeadsToStageSelectWhoseOkAsksForTheChosenStage(string stage, string scene)
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1", "click Canvas/Home/QuickRace", "frames 2");
			Assert.Equal("StageSelect", Asked(game, CS + "Ok"));
			game.Run("frames 2");
			Assert.Contains("Canvas/StageSelect/Stages/Castillo [on] on", game.Show());
			// With a null stage nothing is clicked, and the default Castillo is the one asked for.
			if (stage != null) game.Run("click Canvas/StageSelect/Stages/" + stage);
			Assert.Equal(scene, Asked(game, "Canvas/StageSelect/Ok"));
			Assert.Equal(scene, GameDataManager.Settings.Stage.ToString());
			Assert.Equal(0f, Host.Find("Canvas").GetComponent<AudioSource>().volume);
		}
	}

	[Fact]
	public void WithNoLivesStageSelectShowsTheNoLivesCountdownUntilALifeReturns()
	{
		using (var game = new Game("CharacterSelect"))
		{
			game.Run("frames 1");
			Assert.Equal("StageSelect", Go(game, CS + "Ok"));
			// Set only after StageSelect has loaded, so it is its Ok click that finds no lives.
			Data(Character.Chavo).Lifes = 0;
			Assert.Null(Asked(game, "Canvas/StageSelect/Ok"));
			var show = game.Run("seconds 1", "show");
			Assert.Contains("Canvas/StageSelect/NoLifesNotification/Panel/PlayerIcon: (Icon Chavo)", show);
			// The countdown pattern accepts anything from 14:00 to 15:59.
			Assert.Matches("NoLifesNotification/Panel/Description: You are out of lives! The next one comes in 1[45]:[0-5][0-9]", show);
			// Giving back a life closes the notification within a second.
			Data(Character.Chavo).Lifes = 1;
			Assert.DoesNotContain("NoLifesNotification", game.Run("seconds 1", "show"));
		}
	}

	[Fact]
	public void TournamentSelectShowsTheCupsLockedButTheUnlockedInPagesOfFourAndOkAsksForTheTournament()
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1", "click Canvas/Home/Tournament", "frames 2");
			// Unlocking a second cup before Ok gives eight boxes: one of each of the first two
			// states and six of the third, which at four per page makes two pages.
			GameDataManager.Data.CupsData[Cup.Cup02].Locked = false;
			Assert.Equal("TournamentSelect", Go(game, CS + "Ok"));
			var show = game.Show();
			Assert.Equal(1, Count(show, TS + "Cups/TournamentBox(Clone) [on] on"));
			Assert.Equal(1, Count(show, TS + "Cups/TournamentBox(Clone) [on] off"));
			Assert.Equal(6, Count(show, TS + "Cups/TournamentBox(Clone) [off] off"));
			Assert.Contains(TS + "Next [on]", show);
			Assert.DoesNotContain(TS + "Prev", show);
			show = game.Run("click " + TS + "Next", "seconds 1", "show");
			Assert.Contains(TS + "Prev [on]", show);
			Assert.DoesNotContain(TS + "Next", show);
			// After a second the cups row has slid to the second page's offset.
			Assert.Equal(-1335f, ((RectTransform)Host.Find(TS + "Cups").transform).anchoredPosition.x, 1);
			Assert.Equal("Tournament", Asked(game, TS + "Ok"));
			// Turning the page does not change the selected cup.
			Assert.Equal(Cup.Cup01, GameDataManager.Settings.Cup.Cup);
		}
	}

	[Theory]
	[InlineData("Yes", "CharacterSelect")]
	[InlineData("Other", "Shop")]
	[InlineData("No", null)]
	public void TournamentSelectWithNoLivesOffersCharacterSelectOrTheShop(string option, string scene)
	{
		using (var game = new Game("CharacterSelect"))
		{
			// Tournament mode is chosen before the first frame so that CharacterSelect's Ok leads
			// to TournamentSelect.
			GameDataManager.SelectGameMode(GameMode.Tournament);
			game.Run("frames 1");
			Assert.Equal("TournamentSelect", Go(game, CS + "Ok"));
			Data(Character.Chavo).Lifes = 0;
			Assert.Null(Asked(game, TS + "Ok"));
			game.Run("seconds 1");
			// Each option asks for its own scene, and No asks for none.
			Assert.Equal(scene, Asked(game, TS + "NoLifesNotification/Panel/" + option));
		}
	}

	[Fact]
	public void SettingsChangeVolumeDriftAndLanguageAndShowThemOnReturn()
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1");
			Assert.Equal("Settings", Go(game, "Canvas/Home/Settings"));
			game.Run("slider Canvas/Settings/Sound 0.25", "click Canvas/Settings/Drift/Manual", "click Canvas/Settings/Language/Spanish");
			// The slider value reaches both the saved volume and AudioListener.volume.
			Assert.Equal(0.25f, GameDataManager.Data.SoundVolume);
			Assert.Equal(0.25f, AudioListener.volume);
			Assert.Equal(DriftType.Manual, GameDataManager.Data.DriftSettings);
			Assert.Equal(LanguageCode.ES, GameDataManager.Data.LangSettings);
			Assert.Equal("Credits", Go(game, "Canvas/Settings/Credits"));
			// The credits are already in Spanish after the language change.
			Assert.Matches("CreditsText(#\\d+)?: Un juego de Estudio Barrilito", game.Show());
			Assert.Equal("Settings", Go(game, "Canvas/Credits/ReturnButton"));
			var show = game.Show();
			// Coming back from Credits, the drift, language and volume controls show the saved
			// choices.
			Assert.Contains("Canvas/Settings/Drift/Manual [on] on", show);
			Assert.Contains("Canvas/Settings/Language/Spanish [on] on", show);
			Assert.Equal(0.25f, Bar("Canvas/Settings/Sound"));
		}
	}

	[Fact]
	public void ResetAsksFirstThenClearsTheDataAndGoesHome()
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1", "click Canvas/Home/Settings", "frames 2");
			GameDataManager.Data.Coins = 2000;
			Data(Character.Quico).Locked = false;
			// Declining the prompt keeps the data, so the coins stay at 2000.
			game.Run("click Canvas/Settings/Reset", "seconds 1", "click Canvas/Settings/ConfirmGameResetNotification/Panel/No", "seconds 1");
			Assert.DoesNotContain("ConfirmGameResetNotification", game.Show());
			Assert.Equal(2000, GameDataManager.Data.Coins);
			game.Run("click Canvas/Settings/Reset", "seconds 1");
			Assert.Contains("Canvas/Settings/ConfirmGameResetNotification/Panel/Text: Reset the game? All progress will be lost.", game.Show());
			Assert.Equal("Home", Go(game, "Canvas/Settings/ConfirmGameResetNotification/Panel/Yes"));
			// The reset restores 500 coins and locks the unlocked character again.
			Assert.Equal(500, GameDataManager.Data.Coins);
			Assert.True(Data(Character.Quico).Locked);
		}
	}

	[Theory]
	[InlineData("StageSelect", "leaderboards", "leaderboards")]
	[InlineData("Settings", "achievements", "achievements")]
	public void GooglePlaySignsInThenOpensItsScreen(string scene, string first, string then)
	{
		using (var game = new Game(scene))
		{
			// The first click signs in and opens the screen; the second click opens it again.
			var show = game.Run("frames 1", "click Canvas/" + scene + "/GooglePlay", "show");
			Assert.Contains("> Google Play Games: signed in", show);
			Assert.Contains("> Google Play Games: " + first + " screen opened", show);
			Assert.Contains("> Google Play Games: " + then + " screen opened", game.Run("click Canvas/" + scene + "/GooglePlay", "show"));
		}
	}

	[Fact]
	public void CreditsScrollTheirLinesInTheCurrentLanguage()
	{
		using (var game = new Game("Credits"))
		{
			GameDataManager.Data.LangSettings = LanguageCode.EN;
			var show = game.Run("frames 1", "show");
			Assert.Matches("CreditsText(#\\d+)?: Chavo Kart", show);
			Assert.Matches("CreditsText(#\\d+)?: A game by Barrilito Studio", show);
			// With the Replace inside Count, numbered CreditsText copies are counted too.
			Assert.True(Count(show, "CreditsText: ") >= 10);
			var parent = (RectTransform)Host.Find("Canvas/Credits/CreditsParent").transform;
			var y = parent.anchoredPosition.y;
			game.Run("seconds 1");
			// A growing anchored y means the credits move up the screen.
			Assert.True(parent.anchoredPosition.y > y);
		}
	}

	[Fact]
	public void BackReturnsToTheSceneBeforeEachTime()
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1");
			// Pairs of an action and the scene it must lead to; Escape and the return buttons each
			// go back to the screen before, including through the Privacy and Credits detours.
			var steps = new[]
			{
				"Canvas/Home/Settings", "Settings", "Canvas/Settings/Credits", "Credits", "Canvas/Credits/ReturnButton", "Settings",
				"Canvas/Settings/Privacy", "Privacy", "Escape", "Settings", "Canvas/Settings/ReturnButton", "Home",
				"Canvas/Home/Tournament", "CharacterSelect", CS + "Ok", "TournamentSelect", "Escape", "CharacterSelect",
				CS + "Ok", "TournamentSelect", TS + "ReturnButton", "CharacterSelect", "Escape", "Home",
				"Canvas/Home/QuickRace", "CharacterSelect", CS + "Ok", "StageSelect", "Canvas/StageSelect/ReturnButton", "CharacterSelect",
			};
			// Steps by two, one pair per navigation.
			for (var i = 0; i < steps.Length; i += 2)
				Assert.Equal(steps[i + 1], Go(game, steps[i]));
		}
	}
}
