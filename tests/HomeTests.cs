using System.IO;
using UnityEngine;
using Xunit;

public class HomeTests
{
	static string Requested(Game game, string click)
	{
		string missing = null;
		Engine.missingScene = name => missing = name;
		game.Run("click " + click, "frames 1");
		return missing ?? game.Host.Scene;
	}

	[Fact]
	public void SplashLeadsHomeWithItsButtons()
	{
		using (var game = new Game())
		{
			game.Run("seconds 4.5", "frames 2");
			Assert.Equal("Home", game.Host.Scene);
			var show = game.Show();
			foreach (var button in new[] { "QuickRace", "Tournament", "MyCups", "Settings", "Shop" })
				Assert.Contains("Canvas/Home/" + button + " [on]", show);
		}
	}

	[Theory]
	[InlineData("QuickRace", "CharacterSelect")]
	[InlineData("Tournament", "CharacterSelect")]
	[InlineData("MyCups", "Cups")]
	[InlineData("Settings", "Settings")]
	[InlineData("Shop", "Shop")]
	public void EachMenuButtonAsksForItsScene(string button, string scene)
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1");
			Assert.Equal(scene, Requested(game, "Canvas/Home/" + button));
		}
	}

	[Fact]
	public void FacebookConnectPaysOnceAndHidesTheButtons()
	{
		using (var game = new Game("Home"))
		{
			game.Run("frames 1", "click Canvas/Home/FBConnectReward", "frames 1");
			Assert.Equal(1000, GameDataManager.Data.Coins);
			Assert.DoesNotContain("FBConnect", game.Show());
			FB.Logout();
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
		Assert.True(File.Exists(Path.Combine(data, "gamedata.dat")));
		using (var game = new Game("Home", data))
		{
			game.Run("frames 1");
			Assert.Equal(1000, GameDataManager.Data.Coins);
			Assert.True(GameDataManager.Data.FBReward);
		}
	}
}
