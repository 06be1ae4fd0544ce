// Stand-in for the Google Play Games plug-in's PlayGamesPlatform (sign-in service, not rebuilt): Activate makes
// Play Games the platform behind UnityEngine.Social.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		// True once Activate was called.
		internal static bool Activated;

		PlayGamesPlatform()
		{
		}

		public static PlayGamesPlatform Activate()
		{
			Activated = true;
			return instance;
		}

		internal static void Reset()
		{
			Activated = false;
		}
	}
}
