// StageSelect: a toggle per stage (Castillo on), OK, Shop, Google Play, the no-lives prompt.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void StageSelect()
	{
		var view = MenuParts.View<UIStageSelectView>("StageSelect");
		var root = view.transform;
		OptionToggles("Stages", root, view, "OnSelectStage", 2, "Chapultepec", "Rio", "Castillo", "Feria", "Chavopulco");
		Build.Button("Ok", root, view, "OnOkClick");
		Build.Button("Shop", root, view, "OnShopClick");
		Build.Button("GooglePlay", root, view, "OnGooglePlayClick");
		view.NoLifesNotification = NoLifesPrompt(root);
	}

	// Toggles in one group, each wired to method(its index); the one at index on starts on.
	static Toggle[] OptionToggles(string group, Transform parent, Object target, string method, int on, params string[] names)
	{
		var toggles = Build.Ui<ToggleGroup>(group, parent);
		var all = new Toggle[names.Length];
		for (var i = 0; i < names.Length; i++)
		{
			all[i] = Build.Ui<Toggle>(names[i], toggles.transform);
			all[i].group = toggles;
			all[i].isOn = i == on;
			all[i].onValueChanged.AddPersistentListener(target, method, i);
		}
		return all;
	}

	// The no-lives popup: the character's icon, the countdown text; Yes is option 0, Other option 1, No closes.
	static UINoLifesNotification NoLifesPrompt(Transform parent)
	{
		var popup = MenuParts.Notification<UINoLifesNotification>("NoLifesNotification", parent, null, true);
		var panel = popup.transform.Find("Panel");
		popup.PlayerIcon = Build.Image("PlayerIcon", panel);
		popup.DescriptionText = Build.Text("Description", panel);
		return popup;
	}
}
