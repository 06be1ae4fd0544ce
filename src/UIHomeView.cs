/*
 * Drives the home screen. On Initialize it starts Facebook, logs into the game server with the
 * device ID, and restores an in-progress tournament's character and cup. It also sets which
 * Facebook connect button shows and starts social-platform authentication. Button handlers set the
 * game mode and load scenes through Loader. After a server login, each cup entry flagged
 * PendingServerSync is sent with SetData, and OnGameServerSyncData clears the flag for the cup
 * named in the reply. Facebook login grants a one-time 500-coin reward and binds the server
 * account when the IDs differ.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

public class UIHomeView : UISceneView
{
	public Button FBConnectReward;
	public Button FBConnect;

	public RectTransform MyCups;
	
	public UINotificationView ExitAppNotification;

	public Text TournamentText;

	public List<CharacterSettings> Characters;
	public List<CupSettings> Cups;
	
	protected override void Initialize()
	{
		if (!FB.IsInitialized)
		{
			// Initialize Facebook with an Init-Delegate method.
			FB.Init(OnFBInitiCall);
		}

		if (!GameServer.Instance.IsLogged)
		{
			// Device unique ID is passed as both arguments. OnGameServerLogin creates an account
			// on -1, or otherwise syncs pending cups.
			GameServer.Instance.User.Login(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier, OnGameServerLogin);
		}

		// Progress above zero marks a tournament in progress; FirstOrDefault yields null when no
		// listed entry matches.
		if (GameDataManager.Data.CupProgress.Progress > 0)
		{
			GameDataManager.SelectCharacter(Characters.Where(t => t.Character == GameDataManager.Data.CupProgress.Character).FirstOrDefault());
			GameDataManager.SelectCup(Cups.Where(t => t.Cup == GameDataManager.Data.CupProgress.Cup).FirstOrDefault());

			// Localized text contains literal backslash-n pairs, which are turned into real line
			// breaks here.
			TournamentText.text = Language.Get("HOME_CONTINUE_TOURNAMENT_BUTTON").Replace(@"\n", "\n");
		}

		// One of the two connect buttons stays visible, depending on whether the reward was
		// claimed; the block below hides both when already logged in.
		if (GameDataManager.Data.FBReward)
		{
			FBConnectReward.gameObject.SetActive(false);
		}
		else
		{
			FBConnect.gameObject.SetActive(false);
		}

		if (FB.IsLoggedIn)
		{
			FBConnect.gameObject.SetActive(false);
			FBConnectReward.gameObject.SetActive(false);
			
			// Only the horizontal position is reset to 0; the vertical position is kept.
			MyCups.anchoredPosition = new Vector2(0, MyCups.anchoredPosition.y);
		}

		// With no selected player, this falls back to the character matching LastPlayed.
		if (GameDataManager.Settings.Player == null)
		{
			GameDataManager.SelectCharacter(Characters.Find(t => t.Character == GameDataManager.Data.LastPlayed));
		}

		if (!Social.localUser.authenticated)
		{
	        Social.localUser.Authenticate(null);
		}
	}

	protected override void OnAndroidBack()
	{
		// Prompt opens only when it is not already showing, so repeated back presses do not reopen
		// it.
		if (!ExitAppNotification.gameObject.activeSelf)
		{
			ExitAppNotification.ShowNotification(this);
		}
	}

	public override void OnNotificationResult(UINotificationView sender, int option)
	{
		if (sender == ExitAppNotification)
		{
			// Any option from the exit notification quits; the option value is not checked.
			Application.Quit();
		}
	}

	public void OnQuickRaceClick()
	{
		GameDataManager.SelectGameMode(UI.GameMode.QuickRace);

		Loader.LoadLevel("CharacterSelect");
	}

	public void OnTournamentClick()
	{
		GameDataManager.SelectGameMode(UI.GameMode.Tournament);

		// Existing progress goes straight to the Tournament scene, skipping character selection.
		if (GameDataManager.Data.CupProgress.Progress > 0)
		{
			Loader.LoadLevel("Tournament");
		}
		else
		{
			Loader.LoadLevel("CharacterSelect");
		}
	}

	public void OnCupsClick()
	{
		Loader.LoadLevel("Cups");
	}

	public void OnSettingsClick()
	{
		Loader.LoadLevel("Settings");
	}

	public void OnShopClick()
	{
		Loader.LoadLevel("Shop");
	}

	public void OnFacebookClick()
	{
		FB.Login("user_about_me,user_friends", OnFBLoginCall);
	}

	protected void OnGameServerLogin(ServerCallbackResult<ServerUserInfo> result)
	{
		if (result.code == -1)
		{
			GameServer.Instance.User.Create(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier, OnGameServerCreate);
		}
		else
		{
			// Each pending cup is sent separately, keyed by the cup enum's name, with its level as
			// a string.
			for (var i = 0; i < GameDataManager.Data.CupsData.Count; i++)
			{
				if (GameDataManager.Data.CupsData[i].PendingServerSync)
				{
					Debug.Log("Sync server data");
					GameServer.Instance.User.SetData(GameDataManager.Data.CupsData[i].Cup.ToString(), GameDataManager.Data.CupsData[i].Level.ToString(), OnGameServerSyncData);
				}
			}
		}
	}

	private void OnGameServerSyncData(ServerCallbackResult<ServerData> result)
	{
		if (result.code == 1)
		{
			// The key echoed by the server is parsed back to UI.Cup to find the entry; a failed
			// sync leaves the flag set, so a later login sends it again.
			var cup = (UI.Cup)System.Enum.Parse(typeof(UI.Cup), result.data.Key);
			GameDataManager.Data.CupsData[cup].PendingServerSync = false;
		}
	}
	
	protected void OnGameServerCreate(ServerCallbackResult<string> result)
	{
		if (result.code == -1)
		{
			Debug.Log("Failed to create user");
		}
	}
	
	protected void OnFBInitiCall()
	{
		if (FB.IsLoggedIn)
		{
			FBConnect.gameObject.SetActive(false);
			FBConnectReward.gameObject.SetActive(false);

			MyCups.anchoredPosition = new Vector2(0, MyCups.anchoredPosition.y);
		}
	}

	protected void OnFBLoginCall(FBResult result)
	{
		if (FB.IsLoggedIn)
		{
			if (!GameDataManager.Data.FBReward)
			{
				GameDataManager.Data.Coins += 500;
				GameDataManager.Data.FBReward = true;
			}

			FBConnect.gameObject.SetActive(false);
			FBConnectReward.gameObject.SetActive(false);

			MyCups.anchoredPosition = new Vector2(0, MyCups.anchoredPosition.y);
			
			// Bind passes no callback, so no friend list is requested here.
			if (GameServer.Instance.IsLogged && GameServer.Instance.User.UserInfo.FacebookID != FB.UserId)
			{
				GameServer.Instance.Facebook.BindUser(FB.AccessToken, null);
			}
		}
	}
}
