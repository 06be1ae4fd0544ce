/*
 * Runs the front end from a fresh data folder: the splash sequence into Home, the Facebook connect
 * reward, the back-key exit prompt, and saving on quit followed by loading from the same folder in
 * a second Game.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class HomeTests
{
	[Fact]
	public void SplashLeadsHome()
	{
		using (var game = new Game())
		{
			game.Run("frames 1");
			Assert.Contains("Canvas/Splash: (Slang 1)", game.Show());
			game.Run("seconds 2.1");
			// The splash shows its second panel after 2.1 s, and Home is loaded about 2.4 s and
			// one frame later.
			Assert.Contains("Canvas/Splash: (Valmedor 1)", game.Show());
			game.Run("seconds 2.4", "frames 1");
			Assert.Equal("Home", game.Host.Scene);
			var show = game.Show();
			foreach (var button in new[] { "QuickRace", "Tournament", "MyCups", "Settings", "Shop" })
				Assert.Contains("Canvas/Home/" + button + " [on]", show);
		}
	}

	[Fact]
	public void FacebookConnectPaysOnceAndHidesTheButtons()
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1", "click Canvas/Home/FBConnectReward", "frames 1");
			// On a fresh save the connect reward pays 1000 coins.
			Assert.Equal(1000, GameDataManager.Data.Coins);
			Assert.DoesNotContain("FBConnect", game.Show());
			FB.Logout();
			// After logging out and popping the loader's root, the connect button can be clicked
			// again, yet the coins stay at 1000, so the reward is paid only once.
			Loader.PopRoot();
			game.Run("frames 2", "click Canvas/Home/FBConnect", "frames 1");
			Assert.Equal(1000, GameDataManager.Data.Coins);
		}
	}

	[Fact]
	public void BackOpensTheExitPromptWhoseNoClosesAndYesQuits()
	{
		using (var game = new Game("Home"))
		{
			// Escape goes down and up on separate frames, and the prompt is checked a second
			// later.
			game.Run("frames 1", "key Escape down", "frames 1", "key Escape up", "seconds 1");
			Assert.Contains("ExitAppNotification/Panel/Yes", game.Show());
			game.Run("click Canvas/Home/ExitAppNotification/Panel/No", "seconds 1");
			Assert.DoesNotContain("ExitAppNotification", game.Show());
			game.Run("key Escape down", "frames 1", "key Escape up", "seconds 1", "click Canvas/Home/ExitAppNotification/Panel/Yes");
			Assert.True(game.Host.Quit);
		}
	}

	[Fact]
	public void QuittingSavesAndTheNextStartLoads()
	{
		string data;
		using (var game = new Game("Home"))
		{
			data = game.Data;
			game.Run("frames 1", "click Canvas/Home/FBConnectReward", "frames 1", "quit");
		}
		// The quit command wrote gamedata.dat into the folder that the second Game reopens.
		Assert.True(File.Exists(Path.Combine(data, "gamedata.dat")));
		using (var game = new Game("Home", data))
		{
			game.Run("frames 1");
			Assert.Equal(1000, GameDataManager.Data.Coins);
			Assert.True(GameDataManager.Data.FBReward);
		}
	}
}
