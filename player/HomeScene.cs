// Home: the hub with the five menu buttons, Facebook connect, the exit prompt.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Home reads GameAssets.Characters and Cups, so the assets must exist before this builder
	/// runs. The Host constructor makes them before registering the builders.
	/// </summary>
	static void Home()
	{
		var view = MenuParts.View<UIHomeView>("Home", false);
		var root = view.transform;
		view.Characters = GameAssets.Characters;
		view.Cups = GameAssets.Cups;
		Build.Button("QuickRace", root, view, "OnQuickRaceClick");
		var tournament = Build.Button("Tournament", root, view, "OnTournamentClick");
		// The button's label is a child named Text, kept so the view can change its wording.
		view.TournamentText = Build.Text("Text", tournament.transform, "Tournament");
		view.MyCups = Build.Button("MyCups", root, view, "OnCupsClick").GetComponent<RectTransform>();
		Build.Button("Settings", root, view, "OnSettingsClick");
		Build.Button("Shop", root, view, "OnShopClick");
		view.FBConnect = Build.Button("FBConnect", root, view, "OnFacebookClick");
		// Both Facebook buttons call the same OnFacebookClick.
		view.FBConnectReward = Build.Button("FBConnectReward", root, view, "OnFacebookClick");
		view.ExitAppNotification = MenuParts.Notification<UINotificationView>("ExitAppNotification", root, "Exit?");
	}
}
