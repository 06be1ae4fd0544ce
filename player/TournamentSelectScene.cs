// TournamentSelect: a toggle box per cup made from the TournamentBox prefab, pages of four with Next/Prev, OK,
// Shop, the no-lives prompt (Yes: CharacterSelect, Other: Shop).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void TournamentSelect()
	{
		var view = MenuParts.View<UITournamentSelectView>("TournamentSelect");
		var root = view.transform;
		view.Cups = GameAssets.Cups;
		view.CupsParent = Build.Ui<ToggleGroup>("Cups", root);
		view.TournamentBoxPrefab = Build.Prefab(() =>
		{
			var box = Build.Ui<UITournamentBox>("TournamentBox", null);
			Build.Add<Toggle>(box.gameObject);
			box.TournamentIcon = Build.Image("Icon", box.transform);
			box.TournamentName = Build.Text("Name", box.transform);
			return box;
		});
		view.NextButton = Build.Button("Next", root, view, "OnNextClick");
		view.PrevButton = Build.Button("Prev", root, view, "OnPrevClick");
		Build.Button("Ok", root, view, "OnOkClick");
		Build.Button("Shop", root, view, "OnShopClick");
		view.NoLifesNotification = NoLifesPrompt(root);
	}
}
