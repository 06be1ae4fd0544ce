using Xunit;

public class BootTests
{
	[Fact]
	public void SplashShowsBothScreensThenAsksForHome()
	{
		using (var game = new Game())
		{
			game.Run("frames 1");
			Assert.Contains("Canvas/Splash: (Slang 1)", game.Show());
			game.Run("seconds 2.1");
			Assert.Contains("Canvas/Splash: (Valmedor 1)", game.Show());
			Assert.Equal("Splash", game.Host.Scene);
		}
	}
}
