// Resets the service stand-ins for a new run of the host.
public static class Services
{
	public static void Reset()
	{
		FB.Reset();
		GameServer.Reset();
		GooglePlayGames.PlayGamesPlatform.Reset();
		UnityEngine.Social.Reset();
		IAPGooglePlay.Reset();
		GooglePlayDownloader.Reset();
	}
}
