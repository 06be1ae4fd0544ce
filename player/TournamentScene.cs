// Tournament: the cup's name and trophy, the player against the race's opponents (the child paths the view's
// animations name), race count and reward, a box per race, OK (race), Shop, the no-lives and cup-won prompts.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Tournament()
	{
		var view = MenuParts.View<UITournamentView>("Tournament");
		var root = view.transform;
		// The view gets every character setting from GameAssets, plus a PreviewParent object and a
		// rotation speed of 30 for the preview.
		view.Characters = GameAssets.Characters;
		view.PreviewParent = Build.Obj("PreviewParent").transform;
		view.RotateSpeed = 30f;
		// Loaded before BoxPrefab, whose builder copies this sprite into each box; a box shows it
		// in its first slot when a race has three or more opponents.
		view.MultipleOponentsIcon = Build.Sprite("Multiple Oponents");
		view.CupName = Build.Text("CupName", root);
		view.RaceText = Build.Text("RaceText", root);

		var panel = Build.Ui("CentralPanel", root).transform;
		var vs = Build.Ui("VS", panel).transform;
		Build.Text("Text", Build.Ui("VsContainer", vs).transform, "VS");
		Build.Image("Shine", vs);

		var player = Build.Ui("Player", panel).transform;
		Build.Image("Background", player);
		view.PlayerIcon = Build.Image("Icon", player);
		view.PlayerName = Build.Text("PlayerName", player);
		// The barrel icon sits under a Level child, and the view keeps its RectTransform.
		view.PlayerBarrelParent = Build.Ui("BarrelIcon", Build.Ui("Level", player).transform).GetComponent<RectTransform>();
		view.PlayerLevel = Build.Text("PlayerLevel", player);

		var oponent = Build.Ui("Oponent", panel).transform;
		Build.Image("Background", oponent);
		var icons = Build.Ui("Grid", oponent).transform;
		// Two icon slots, Icon1 then Icon2, under the Grid child.
		view.OponentIcon = new[] { Build.Image("Icon1", icons), Build.Image("Icon2", icons) };
		view.OponentName = Build.Text("OponentName", oponent);
		view.OponentBarrelParent = Build.Ui("BarrelIcon", Build.Ui("Level", oponent).transform).GetComponent<RectTransform>();
		view.OponentLevel = Build.Text("OponentLevel", oponent);
		var rewards = Build.Ui("Rewards", oponent).transform;
		view.RewardCount = Build.Text("Count", rewards);
		Build.Image("Popsicle", rewards, "Popsicle");

		view.OponentsGrid = Build.Ui("Races", root).transform;
		// Each box has two icon slots and a Completed mark; UIOponentBox.SetData shows one or two
		// icons, or the shared sprite for three or more, and toggles the mark.
		view.BoxPrefab = Build.Prefab(() =>
		{
			var box = Build.Ui<UIOponentBox>("OponentBox", null);
			box.OponentIcon = new[] { Build.Image("Icon1", box.transform), Build.Image("Icon2", box.transform) };
			box.MultipleOponentsIcon = view.MultipleOponentsIcon;
			box.CompletedMark = Build.Image("Completed", box.transform, "Completed").gameObject;
			return box;
		});

		// ReturnButton is not built here but found by name under root, so it must already exist
		// for its Background to go under it.
		Build.Image("Background", Build.Button("StartRaceButton", root, view, "OnOkClick").transform);
		Build.Image("Background", root.Find("ReturnButton"));
		Build.Button("Shop", root, view, "OnShopClick");
		// The same no-lives popup builder the stage and tournament selection scenes use.
		view.NoLifesNotification = NoLifesPrompt(root);
		var won = MenuParts.Notification<UICupWonNotification>("CupWinNotification", root, null, false, false);
		// The Description text goes under the popup's Panel child, found by name.
		won.Description = Build.Text("Description", won.transform.Find("Panel"));
		view.CupWinNotification = won;
	}
}
