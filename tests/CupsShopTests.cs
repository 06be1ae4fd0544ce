/*
 * Drives the game headlessly through Game command lists (clicks, frame and second advances) to
 * check the Cups screen, the Tournament lobby and the Shop. Each test opens Home, may seed data
 * between creating the game and its first frame, clicks through, then checks the text Show
 * returns, components found by path, and the saved data in GameDataManager. The helpers build on
 * one another: Open starts from Home, Start opens the lobby of the shown cup, WinRace wins one
 * race through the HUD's victory view, and WinCup wins four and accepts the prompt. Their order
 * matters, because each expects the screen the previous one leaves. Asked clears
 * Engine.pendingLoad after reading it, so a scene request is recorded but never loaded.
 */
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CupsShopTests
{
	/// <summary>
	/// Paths are built by concatenation, so each prefix ends in '/'; Box reaches an instantiated
	/// item box by its (Clone) name.
	/// </summary>
	const string Cups = "Canvas/Cups/", Mine = "Canvas/Cups/MyCups/", Friends = "Canvas/Cups/FBFriends/";
	const string Lobby = "Canvas/Tournament/", Shop = "Canvas/Shop/";
	const string Box = Shop + "PowerUps/Items/PowerUpItemBox(Clone)/";

	// Home, then one of its buttons.
	static Game Open(string button, System.Action before = null)
	{
		// before runs after the game exists but ahead of "frames 1" and the click, so the data it
		// seeds is already in place when Home's button opens the next screen.
		var game = new Game("Home");
		before?.Invoke();
		Do(game, "frames 1", "click Canvas/Home/" + button, "frames 2");
		return game;
	}

	// Commands that must all find what they name.
	static void Do(Game game, params string[] commands) { Assert.Equal("", game.Run(commands)); }

	static T At<T>(string path) where T : Component { return Host.Find(path).GetComponent<T>(); }

	// The scene a click asks for; the load is left undone.
	static string Asked(Game game, string click)
	{
		Do(game, "click " + click);
		// The pending load is read and then cleared, so the current scene stays and later clicks
		// still act on it; a click that asks for no scene gives null, which the no-lives test
		// expects.
		var scene = Engine.pendingLoad?.scene;
		Engine.pendingLoad = null;
		return scene;
	}

	// Cups' start button: the lobby of the shown cup, its opening played.
	static void Start(Game game) { Do(game, "click " + Mine + "StartTournament", "frames 1", "seconds 3"); }

	// OK to the race, won there by the race HUD's victory view (as the test scene's Win opens it), whose Retry
	// goes back to the lobby.
	static void WinRace(Game game)
	{
		Do(game, "click " + Lobby + "StartRaceButton", "frames 2");
		// The race itself is not played: opening the victory view stands for winning it.
		UIHUDView.Instance.VictoryView.ShowNotification(null);
		// The frame and seven seconds run before the next command, which expects the lobby again.
		Do(game, "click HUD/VictoryView/Panel/Retry", "frames 1", "seconds 7");
	}

	// All four races, then the cup-won prompt's OK, which opens Cups.
	static void WinCup(Game game)
	{
		// Four matches the "Race x of 4" count that the lobby shows.
		for (var i = 0; i < 4; i++) WinRace(game);
		Do(game, "click " + Lobby + "CupWinNotification/Panel/Yes", "frames 2");
	}

	/// <summary>
	/// The last child of PreviewParent is read, so when more than one cup model sits under it, the
	/// one last in sibling order is checked.
	/// </summary>
	static CupModel Model() { var parent = GameObject.Find("PreviewParent").transform; return parent.GetChild(parent.childCount - 1).GetComponent<CupModel>(); }

	[Fact]
	public void CupsShowsCupOneOpenAtLevelZeroTheNextLockedAndNextPrevMove()
	{
		using (var game = Open("MyCups"))
		{
			// At level zero the slider reads 0 and no cup icon shows; the first cup is open, so
			// Start is on and the model keeps its metal material.
			var show = game.Show();
			Assert.Contains(Mine + "CupName: Barrel Cup", show);
			Assert.DoesNotContain("LockedCup", show);
			Assert.DoesNotContain(Mine + "CupLevel/CupIcon", show);
			Assert.Equal(0f, At<Slider>(Mine + "CupLevel/Slider").normalizedValue);
			Assert.Contains(Mine + "StartTournament [on]", show);
			Assert.Equal("Materials/Cups/Copas_acero", Model().MetalRenderers[0].material.name);

			// The second cup stays locked until the first is won, so its model takes the locked
			// material and Start is off.
			Do(game, "click " + Cups + "Next", "frames 1");
			show = game.Show();
			Assert.Contains(Mine + "CupName: Sandwich Cup", show);
			Assert.Contains(Mine + "Description: Win the Barrel Cup to unlock this cup.", show);
			Assert.Contains(Mine + "LockedCup: (Lock)", show);
			Assert.Contains(Mine + "StartTournament [off]", show);
			Assert.Equal("Materials/LockedMaterial", Model().MetalRenderers[0].material.name);

			// Two Prevs from the second cup pass the first and wrap to the last cup.
			Do(game, "click " + Cups + "Prev", "click " + Cups + "Prev", "frames 1");
			Assert.Contains(Mine + "CupName: Champions Cup", game.Show());
		}
	}

	[Fact]
	public void FriendsTabConnectsThenListsTheServerFriendsWithTheirLevels()
	{
		using (var game = Open("MyCups", () =>
		{
			// The server account is keyed by the device id on both sides. Caro is added only on
			// FB, with no friend command.
			GameServer.AddAccount(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier);
			FB.AddFriend("203", "Caro");
		}))
		{
			// Ana and Beto get levels in Cup01 and Cup02 respectively. The list checked below has
			// two boxes, so Caro is not among them.
			Do(game, "friend 201 Ana Cup01=3", "friend 202 Beto Cup02=5", "click " + Cups + "Tabs/FriendsTab", "frames 1");
			var show = game.Show();
			Assert.Contains(Friends + "NotConnectedView/FBConnectReward [on]", show);
			// "NotConnectedView/" contains "ConnectedView/", so that text is removed first to keep
			// it from matching.
			Assert.DoesNotContain("ConnectedView/", show.Replace("NotConnectedView/", ""));

			// Connecting pays its reward, and Coins reads 1000 afterwards.
			Do(game, "click " + Friends + "NotConnectedView/FBConnectReward", "frames 1");
			show = game.Show();
			Assert.Equal(1000, GameDataManager.Data.Coins);
			Assert.DoesNotContain("NotConnectedView", show);
			var boxes = Host.Find(Friends + "ConnectedView/Friends").transform;
			Assert.Equal(2, boxes.childCount);
			Assert.Equal("facebook picture of 202", boxes.GetChild(1).GetComponent<RawImage>().texture.name);
			Assert.Contains(Friends + "ConnectedView/SelectedProfile/FriendName: Ana", show);
			Assert.Contains(Friends + "ConnectedView/CupLevelText: Bronze I", show);
			Assert.Equal("Materials/Gems/yellow diamond", Model().GemRenderers[0].material.name);

			// The second box is Beto (202), reached by index.
			UIEvents.Click(boxes.GetChild(1).gameObject);
			Do(game, "frames 1");
			show = game.Show();
			Assert.Contains("FriendName: Beto", show);
			// Beto has a level only in Cup02, so for the shown cup he reads as not having won it.
			Assert.Contains("CupLevelText: Your friend has not won this cup yet", show);
			Assert.Equal("facebook picture of 202", At<RawImage>(Friends + "ConnectedView/SelectedProfile/ProfilePic").texture.name);
		}
	}

	[Fact]
	public void ShopBuysEquipsAndUnequipsAPowerUp()
	{
		using (var game = Open("Shop"))
		{
			// One buy takes Coins to 400 and adds one Corneta, and the purchase plays an audio
			// line that Show lists.
			Do(game, "click " + Shop + "Tabs/PowerUpsTab", "click " + Box + "Buy", "frames 1");
			Assert.Equal(400, GameDataManager.Data.Coins);
			Assert.Equal(new[] { PowerUp.Corneta }, GameDataManager.Data.PowerUps);
			var show = game.Show();
			Assert.Contains("> Audio: Buy from Canvas", show);
			Assert.Contains(Box + "Owned: 1", show);

			Do(game, "click " + Box + "Equip", "frames 1");
			Assert.Equal(new[] { PowerUp.Corneta }, GameDataManager.Data.Equipment);
			show = game.Show();
			Assert.Contains(Shop + "PowerUps/Slots/Slot1/Icon: (PowerUp Corneta)", show);
			Assert.Contains(Box + "Equipped: (Equipped)", show);
			// After the item is equipped, its Equip button turns off.
			Assert.Contains(Box + "Equip [off]", show);

			Do(game, "click " + Shop + "PowerUps/Slots/Slot1/UnEquip", "frames 1");
			Assert.Empty(GameDataManager.Data.Equipment);
			Assert.DoesNotContain("Slot1/Icon", game.Show());
		}
	}

	[Fact]
	public void ShopBuysTheNextSlotAtItsPriceAndTooFewCoinsBuyNothing()
	{
		using (var game = Open("Shop"))
		{
			// Slot2's price uses up every coin, which leaves both Slot3's Buy and the item's Buy
			// off.
			Do(game, "click " + Shop + "Tabs/PowerUpsTab", "click " + Shop + "PowerUps/Slots/Slot2/Buy", "frames 1");
			Assert.Equal(0, GameDataManager.Data.Coins);
			Assert.Equal(2, GameDataManager.Data.EquipmentSlots);
			var show = game.Show();
			Assert.DoesNotContain("Slot2/Buy", show);
			Assert.Contains(Shop + "PowerUps/Slots/Slot3/Buy [off]", show);
			Assert.Contains(Box + "Buy [off]", show);

			// Clicking the off buttons changes neither the coins, nor the slots, nor the owned
			// power-ups.
			Do(game, "click " + Shop + "PowerUps/Slots/Slot3/Buy", "click " + Box + "Buy", "frames 1");
			Assert.Equal(0, GameDataManager.Data.Coins);
			Assert.Equal(2, GameDataManager.Data.EquipmentSlots);
			Assert.Empty(GameDataManager.Data.PowerUps);
		}
	}

	[Fact]
	public void UnequippingTheFirstSlotMovesTheNextItemUpAndAFullSlotListEquipsNothing()
	{
		using (var game = Open("Shop", () =>
		{
			// Two slots and three owned power-ups are seeded before the Shop first runs.
			GameDataManager.Data.EquipmentSlots = 2;
			GameDataManager.Data.PowerUps.AddRange(new[] { PowerUp.Corneta, PowerUp.Torta, PowerUp.Algodon });
		}))
		{
			Do(game, "click " + Shop + "Tabs/PowerUpsTab");
			var boxes = Host.Find(Shop + "PowerUps/Items").transform;
			// Equipping all three with only two slots keeps the first two; the third Equip adds
			// nothing.
			foreach (var i in new[] { 0, 1, 2 }) UIEvents.Click(boxes.GetChild(i).Find("Equip").gameObject);
			Assert.Equal(new[] { PowerUp.Corneta, PowerUp.Torta }, GameDataManager.Data.Equipment);

			// Emptying Slot1 moves Torta up into it and leaves Slot2 with no icon.
			Do(game, "click " + Shop + "PowerUps/Slots/Slot1/UnEquip", "frames 1");
			Assert.Equal(new[] { PowerUp.Torta }, GameDataManager.Data.Equipment);
			var show = game.Show();
			Assert.Contains("Slot1/Icon: (PowerUp Torta)", show);
			Assert.DoesNotContain("Slot2/Icon", show);
		}
	}

	[Fact]
	public void ShopPagesThePowerUpsWithNextAndPrev()
	{
		using (var game = Open("Shop"))
		{
			Assert.DoesNotContain(Shop + "Next", game.Show());
			// One Next moves the list to x = -1425, and one Prev brings it back to 0, with a
			// second given to each move. After that single step Next is gone, so the power-ups
			// fill two pages.
			Do(game, "click " + Shop + "Tabs/PowerUpsTab", "click " + Shop + "Next", "seconds 1");
			Assert.Equal(-1425f, At<RectTransform>(Shop + "PowerUps/Items").anchoredPosition.x);
			var show = game.Show();
			Assert.Contains(Shop + "Prev [on]", show);
			Assert.DoesNotContain(Shop + "Next", show);
			Do(game, "click " + Shop + "Prev", "seconds 1");
			Assert.Equal(0f, At<RectTransform>(Shop + "PowerUps/Items").anchoredPosition.x);
		}
	}

	[Fact]
	public void ShopOpensOnTheLivesTabWithNoLivesAndRefillsForOnePopsicle()
	{
		// Chavo's lives are zeroed before the Shop first runs, so it opens on the no-lives view.
		using (var game = Open("Shop", () => GameDataManager.Data.CharactersData[Character.Chavo].Lifes = 0))
		{
			// The check ends at "14:5", so any final digit of the countdown matches.
			Assert.Contains(Shop + "Lifes/NoLifesContent/Description: Each character has 3 lives and gets one back every 15 minutes.\nNext life in 14:5", game.Show());
			Do(game, "click " + Shop + "Lifes/BuyLifes", "frames 1");
			// Popsicles start at 5 (the unpaid purchase case reads 5). One refill brings Chavo
			// back to 3 lives and leaves 4 popsicles.
			Assert.Equal(3, GameDataManager.Data.CharactersData[Character.Chavo].Lifes);
			Assert.Equal(4, GameDataManager.Data.Popsicles);
			var show = game.Show();
			Assert.Contains(Shop + "Popsicles: 4", show);
			Assert.Contains(Shop + "Lifes/LifesContent/Description", show);
			Assert.DoesNotContain("NoLifesContent", show);

			// With no popsicles the refill is refused, and Chavo keeps his single life.
			GameDataManager.Data.Popsicles = 0;
			GameDataManager.Data.CharactersData[Character.Chavo].Lifes = 1;
			Do(game, "click " + Shop + "Lifes/BuyLifes", "frames 1");
			Assert.Equal(1, GameDataManager.Data.CharactersData[Character.Chavo].Lifes);
		}
	}

	[Fact]
	public void AFifthInAppPackShowsNextOnOpeningAndNextPagesTheInApps()
	{
		using (var game = Open("Shop", () =>
		{
			// One more InApp item added before the first frame makes the InApps list page, so Next
			// shows as soon as the shop opens.
			var pack = ScriptableObject.CreateInstance<ItemSettings>();
			pack.Type = ItemType.InApp;
			pack.Price = 14.99f;
			pack.Quantity = 400;
			GameAssets.Items.Add(pack);
		}))
		{
			var show = game.Show();
			Assert.Contains(Shop + "Next [on]", show);
			Assert.DoesNotContain(Shop + "Prev", show);
			Do(game, "click " + Shop + "Next", "seconds 1");
			// The InApps list pages by the same -1425 step as the power-ups.
			Assert.Equal(-1425f, At<RectTransform>(Shop + "InApps/Items").anchoredPosition.x);
			Assert.Contains(Shop + "Prev [on]", game.Show());
		}
	}

	[Theory]
	[InlineData(false, 5)]
	[InlineData(true, 15)]
	public void InAppPurchaseAddsPopsiclesOnlyWhenBillingPays(bool paid, int popsicles)
	{
		using (var game = Open("Shop"))
		{
			// PaidAnswersForTests decides whether billing answers Success or Error. Popsicles go
			// from 5 to 15 only when it pays, so pack 01 adds 10.
			IAPGooglePlay.PaidAnswersForTests = paid;
			game.Show();
			Do(game, "click " + Shop + "InApps/Items/InAppItemBox(Clone)/Buy", "frames 1");
			Assert.Equal(popsicles, GameDataManager.Data.Popsicles);
			Assert.Contains("> Google Play billing: purchase of 01 answered " + (paid ? "Success" : "Error"), game.Show());
		}
	}

	[Fact]
	public void TournamentFromTournamentSelectShowsItsFirstRaceAndOkAsksForItsStage()
	{
		using (var game = Open("Tournament"))
		{
			// Both Ok buttons lead into the lobby, and three seconds play its opening.
			Do(game, "click Canvas/CharacterSelect/Ok", "frames 2", "click Canvas/TournamentSelect/Ok", "frames 1", "seconds 3");
			var show = game.Show();
			Assert.Equal("Tournament", game.Host.Scene);
			Assert.Contains(Lobby + "RaceText: Race 1 of 4", show);
			Assert.Contains(Lobby + "CentralPanel/Oponent/OponentName: Quico", show);
			Assert.Contains(Lobby + "CentralPanel/Oponent/Rewards/Count: x1", show);
			Assert.Equal(4, Host.Find(Lobby + "Races").transform.childCount);
			Assert.DoesNotContain("Races/OponentBox(Clone)/Completed", show);
			Assert.Equal(1f, Host.Find(Lobby + "StartRaceButton/Background").transform.localScale.x);
			// Asked reads the stage that the start button requests (Chapultepec) without loading
			// it.
			Assert.Equal("Chapultepec", Asked(game, Lobby + "StartRaceButton"));
		}
	}

	[Fact]
	public void WithNoLivesOkOpensThePromptWhoseOptionsLeadToCharacterSelectOrShop()
	{
		using (var game = Open("MyCups"))
		{
			Start(game);
			// Chavo is left with no lives only after the lobby opens, so the start button itself
			// meets the empty count.
			GameDataManager.Data.CharactersData[Character.Chavo].Lifes = 0;
			// With no lives, Start asks for no scene and opens the prompt instead; a second lets
			// it appear.
			Assert.Null(Asked(game, Lobby + "StartRaceButton"));
			Do(game, "seconds 1");
			Assert.Equal("CharacterSelect", Asked(game, Lobby + "NoLifesNotification/Panel/Yes"));
			// The prompt is opened again so that its other option can be checked.
			Do(game, "click " + Lobby + "StartRaceButton", "seconds 1");
			Assert.Equal("Shop", Asked(game, Lobby + "NoLifesNotification/Panel/Other"));
		}
	}

	[Fact]
	public void AWonRacePaysItsRewardAndShowsTheNextRaceAndHomeOffersToContinue()
	{
		using (var game = Open("MyCups"))
		{
			Start(game);
			WinRace(game);
			var show = game.Show();
			// Popsicles go from 5 to 6: the first race's reward is one popsicle (Rewards/Count
			// shows x1 in the lobby test).
			Assert.Equal(6, GameDataManager.Data.Popsicles);
			Assert.False(GameDataManager.Data.CupProgress.Pending);
			Assert.Contains(Lobby + "Popsicles: 6", show);
			Assert.Contains(Lobby + "RaceText: Race 2 of 4", show);
			Assert.Contains(Lobby + "CentralPanel/Oponent/OponentName: Popis", show);
			// Race 1's box shows its Completed mark once the race is won.
			Assert.True(Host.Find(Lobby + "Races").transform.GetChild(0).Find("Completed").gameObject.activeSelf);

			// Leaving the lobby keeps the progress, so Home's Tournament button reads Continue
			// tournament and reopens the lobby at race 2.
			Do(game, "click " + Lobby + "ReturnButton", "frames 2");
			Assert.Contains("Canvas/Home/Tournament/Text: Continue\ntournament", game.Show());
			Do(game, "click Canvas/Home/Tournament", "frames 1", "seconds 3");
			Assert.Contains(Lobby + "RaceText: Race 2 of 4", game.Show());
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void WinningTheLastRaceRaisesTheCupUnlocksTheNextAndSyncsTheLevel(bool serverAccount)
	{
		// The server account exists only in the true case.
		using (var game = Open("MyCups", () => { if (serverAccount) GameServer.AddAccount(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier); }))
		{
			Start(game);
			for (var i = 0; i < 4; i++) WinRace(game);
			Assert.Contains(Lobby + "CupWinNotification/Panel/Description: You won the Barrel Cup!", game.Show());
			var cup = GameDataManager.Data.CupsData[Cup.Cup01];
			Assert.Equal(1, cup.Level);
			Assert.Equal(new[] { Character.Chavo }, cup.Completed);
			Assert.False(GameDataManager.Data.CupsData[Cup.Cup02].Locked);
			Assert.Equal(1, ATManager.Instance.StatsValues[ATStatID.Cup01Level].TotalValue);
			Assert.Equal(0, GameDataManager.Data.CupProgress.Progress);
			// Without a server account the new level waits to sync; with one, nothing is left
			// pending.
			Assert.Equal(!serverAccount, cup.PendingServerSync);

			Do(game, "click " + Lobby + "CupWinNotification/Panel/Yes", "frames 2");
			Assert.Equal("Cups", game.Host.Scene);
			// Level 1 reads as 1/8 of the slider's range, and the model's gem turns green.
			Assert.Equal(1 / 8f, At<Slider>(Mine + "CupLevel/Slider").normalizedValue);
			Assert.Contains(Mine + "CupLevel/CupIcon: (Cup Level 1)", game.Show());
			Assert.Equal("Materials/Gems/green diamond", Model().GemRenderers[0].material.name);

			// Back at Home the level is sent in both cases. The device's account then holds Cup01
			// = "1", even when no account was added beforehand.
			Do(game, "click " + Cups + "ReturnButton", "frames 2", "click " + Cups + "ReturnButton", "frames 2");
			Assert.Equal("Home", game.Host.Scene);
			Assert.False(cup.PendingServerSync);
			Assert.Equal("1", GameServer.Accounts[SystemInfo.deviceUniqueIdentifier].Data["Cup01"]);
		}
	}

	[Fact]
	public void TheCupLevelRisesOncePerCharacter()
	{
		// Quico is unlocked so that the same cup can be won a second time with another character.
		using (var game = Open("MyCups", () => GameDataManager.Data.CharactersData[Character.Quico].Locked = false))
		{
			Start(game);
			WinCup(game);
			Start(game);
			WinCup(game);
			// Winning the cup twice with Chavo still leaves level 1.
			Assert.Equal(1, GameDataManager.Data.CupsData[Cup.Cup01].Level);

			Do(game, "click " + Mine + "Characters/Quico", "frames 1");
			Start(game);
			// With Quico as the player, no race of the cup lists Quico as an opponent.
			Assert.DoesNotContain(GameDataManager.Settings.Cup.CupRaces, race => race.Oponents.Any(o => o.Character.Character == Character.Quico));
			WinCup(game);
			Assert.Equal(2, GameDataManager.Data.CupsData[Cup.Cup01].Level);
			// Quico's win raises the level to 2 and adds him to Completed after Chavo.
			Assert.Equal(new[] { Character.Chavo, Character.Quico }, GameDataManager.Data.CupsData[Cup.Cup01].Completed);
		}
	}

	[Fact]
	public void AnOponentSharingThePlayersCharacterGivesWayToOneNotInTheRaceAndLevelZeroShowsTheFirstBarrel()
	{
		using (var game = Open("MyCups", () =>
		{
			// The first race's first opponent drops to level 0, and a second opponent using
			// GameAssets.Characters[0] is added. The lobby then shows "Quico y Popis" as Newbie
			// with a single barrel icon.
			var race = GameAssets.Cups[0].CupRaces[0];
			race.Oponents[0].Level = 0;
			race.Oponents.Add(new CupOponent { Character = GameAssets.Characters[0], Level = 0 });
		}))
		{
			Start(game);
			var show = game.Show();
			Assert.Contains(Lobby + "CentralPanel/Oponent/OponentName: Quico y Popis", show);
			Assert.Contains(Lobby + "CentralPanel/Oponent/OponentLevel: Newbie", show);
			Assert.Contains(Lobby + "CentralPanel/Oponent/Level/BarrelIcon/Barrel 1(Clone): (Barrel 1)", show);
		}
	}

	[Fact]
	public void WinningTheLastCupAddsNoCupPastIt()
	{
		using (var game = Open("MyCups", () => GameDataManager.Data.CupsData[Cup.Cup08].Locked = false))
		{
			// Prev from the first cup wraps to Cup08, which before unlocked.
			Do(game, "click " + Cups + "Prev", "frames 1");
			Start(game);
			WinCup(game);
			Assert.Equal(1, GameDataManager.Data.CupsData[Cup.Cup08].Level);
			// No CupsData entry has cup value 8, so winning Cup08 opened no further cup.
			Assert.DoesNotContain((Cup)8, Enumerable.Range(0, GameDataManager.Data.CupsData.Count).Select(i => GameDataManager.Data.CupsData[i].Cup));
		}
	}

	[Fact]
	public void StartingAnotherCharactersTournamentAsksBeforeResettingTheSavedOne()
	{
		using (var game = Open("MyCups", () => GameDataManager.Data.CharactersData[Character.Quico].Locked = false))
		{
			Start(game);
			WinRace(game);
			Do(game, "click " + Lobby + "ReturnButton", "frames 2", "click Canvas/Home/MyCups", "frames 2");
			Start(game);
			// Reopening the same cup with the same character resumes the saved tournament at race
			// 2.
			Assert.Contains(Lobby + "RaceText: Race 2 of 4", game.Show());

			Do(game, "click " + Lobby + "ReturnButton", "frames 2", "click Canvas/Home/MyCups", "frames 2", "click " + Mine + "Characters/Quico");
			Start(game);
			// Start with Quico chosen keeps Cups open and asks about the reset first.
			Assert.Equal("Cups", game.Host.Scene);
			Assert.Contains(Cups + "TournamentResetNotification/Panel/Text: Start a new tournament? The saved one will be lost.", game.Show());
			Do(game, "click " + Cups + "TournamentResetNotification/Panel/No", "seconds 1");
			// No closes the prompt and leaves the saved progress at 1.
			Assert.Equal(1, GameDataManager.Data.CupProgress.Progress);
			Start(game);
			Do(game, "click " + Cups + "TournamentResetNotification/Panel/Yes", "frames 1", "seconds 3");
			Assert.Equal("Tournament", game.Host.Scene);
			// Yes resets progress to 0 and opens race 1 with Quico as the player.
			Assert.Equal(0, GameDataManager.Data.CupProgress.Progress);
			Assert.Contains(Lobby + "RaceText: Race 1 of 4", game.Show());
			Assert.Contains(Lobby + "CentralPanel/Player/PlayerName: Quico", game.Show());
		}
	}
}
