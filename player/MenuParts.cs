// The parts every menu scene holds: the game's persistent objects, the canvas, the scene view on its scrolling
// background, the coins and popsicles texts, the back button, and the notification popups.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class MenuParts
{
	// The first scene's persistent object (DeviceIDManager keeps it over scene loads) with the game data;
	// a scene opened on its own (--scene) makes it as the first scene would have.
	public static void Persistent()
	{
		if (GameObject.Find("GameManager") != null) return;
		var go = Build.Obj("GameManager");
		var devices = Build.Add<DeviceIDManager>(go);
		devices.toasterDevices = new[] { "GT-S5360", "GT-S5300" };
		devices.lowEndDevices = new[] { "GT-S7275R", "XT1032" };
		var data = Build.Add<GameDataManager>(go);
		data.PlayerXP = GameAssets.PlayerXP;
		data.BarrelSprites = GameAssets.BarrelIcons;
		typeof(GameDataManager).GetField("Items", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, GameAssets.Items);
	}

	// The canvas (with the audio source the views play their sounds on) and the scene view on it.
	public static T View<T>(string name, bool currencies = true) where T : UISceneView
	{
		Persistent();
		var canvas = Build.Ui("Canvas");
		Build.Add<Canvas>(canvas);
		Build.Add<AudioSource>(canvas);
		var root = Build.Ui(name, canvas.transform);
		Build.Add<RawImage>(root);
		var view = Build.Add<T>(root);
		if (currencies)
		{
			view.CoinsText = Build.Text("Coins", root.transform);
			view.PosiclesText = Build.Text("Popsicles", root.transform);
		}
		Build.Button("ReturnButton", root.transform, view, "OnReturnClick");
		return view;
	}

	// A popup, hidden until shown: a "Panel" with its text and the option buttons (Yes calls OnOptionClick(0),
	// Other OnOptionClick(1), No CloseNotification).
	public static T Notification<T>(string name, Transform parent, string text = null, bool other = false, bool no = true) where T : UINotificationView
	{
		var go = Build.Ui(name, parent);
		var popup = Build.Add<T>(go);
		var panel = Build.Ui("Panel", go.transform);
		if (text != null) Build.Text("Text", panel.transform, text);
		Build.Button("Yes", panel.transform, popup, "OnOptionClick", 0);
		if (other) Build.Button("Other", panel.transform, popup, "OnOptionClick", 1);
		if (no) Build.Button("No", panel.transform, popup, "CloseNotification");
		go.SetActive(false);
		return popup;
	}
}
