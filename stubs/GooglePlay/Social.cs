// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser (Unity's social API, backed by
// Google Play Games, not rebuilt): sign-in succeeds; scores and the screens opened are recorded for the host.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		// The local player of Google Play Games.
		sealed class LocalUser : ILocalUser
		{
			internal bool signedIn;

			public bool authenticated
			{
				get { return signedIn; }
			}

			public void Authenticate(Action<bool> callback)
			{
				if (!signedIn)
				{
					signedIn = true;
					Engine.Record("Google Play Games: signed in");
				}
				if (callback != null)
				{
					// Sign-in always reports success here, unlike Play Games, where it can fail or
					// be turned down by the player.
					callback(true);
				}
			}
		}

		static readonly LocalUser user = new LocalUser();

		public static ILocalUser localUser
		{
			get { return user; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			var sent = user.signedIn;
			if (sent)
			{
				Engine.Record("Google Play Games: score " + score + " reported to " + board);
			}
			else
			{
				Engine.Record("Google Play Games: score " + score + " for " + board + " not sent (not signed in)");
			}
			if (callback != null)
			{
				callback(sent);
			}
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Engine.Record(user.signedIn ? "Google Play Games: achievement " + achievementID + " at " + progress + "%" : "Google Play Games: achievement " + achievementID + " not sent (not signed in)");
			if (callback != null)
			{
				callback(user.signedIn);
			}
		}

		public static void ShowAchievementsUI()
		{
			// No screen is shown in this stub; the call is only recorded.
			Engine.Record(user.signedIn ? "Google Play Games: achievements screen opened" : "Google Play Games: achievements screen not opened (not signed in)");
		}

		public static void ShowLeaderboardUI()
		{
			Engine.Record(user.signedIn ? "Google Play Games: leaderboards screen opened" : "Google Play Games: leaderboards screen not opened (not signed in)");
		}

		// Signs out.
		internal static void Reset()
		{
			user.signedIn = false;
		}
	}
}
