// CharacterSelect: the 3D preview, the name, the locked / buy-unlock / stats sub-views, the lives, Next/Prev/OK,
// the buy-popsicles and tournament-reset prompts.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Builds the character-select view and fills the fields it reads. Every button's persistent
	/// listener targets the view itself, so a click calls the named method on
	/// UICharacterSelectView.
	/// </summary>
	static void CharacterSelect()
	{
		var view = MenuParts.View<UICharacterSelectView>("CharacterSelect");
		var root = view.transform;
		view.Characters = GameAssets.Characters;
		view.CharacterName = Build.Text("CharacterName", root);
		Build.Button("Next", root, view, "OnNextClick");
		Build.Button("Prev", root, view, "OnPrevClick");
		view.SelectCharacterButton = Build.Button("Ok", root, view, "OnOkClick");
		Build.Button("Shop", root, view, "OnShopClick");
		// PreviewParent gets no parent, so it sits at the scene root and not under the view's
		// canvas.
		view.PreviewParent = Build.Obj("PreviewParent").transform;
		view.RotateSpeed = 30f;
		view.BuySound = Build.Clip("Buy");

		view.Lifes = Build.Ui<UICharacterLifes>("Lifes", root);
		view.Lifes.Hearts = new GameObject[3];
		// Fills the three-slot array with images named Heart1 to Heart3, each showing the "Heart"
		// sprite. The loop bound must match the array length set just above.
		for (var i = 0; i < 3; i++) view.Lifes.Hearts[i] = Build.Image("Heart" + (i + 1), view.Lifes.transform, "Heart").gameObject;
		view.Lifes.NextLifeText = Build.Text("NextLife", view.Lifes.transform);

		// The locked, buy-unlock and stats sub-views are all made inactive by HiddenView, so none
		// of them shows until something switches it on.
		var locked = HiddenView<UICharacterSelectLockedView>("LockedView", root);
		locked.BarrelIconParent = Build.Ui("Barrel", locked.transform).GetComponent<RectTransform>();
		locked.RequiredLevel = Build.Text("RequiredLevel", locked.transform);
		locked.DescriptionLevel = Build.Text("Description", locked.transform);
		view.LockedView = locked;

		var buy = HiddenView<UICharacterSelectBuyUnlockView>("BuyUnlockView", root);
		buy.BarrelIconParent = Build.Ui("Barrel", buy.transform).GetComponent<RectTransform>();
		buy.RequiredLevel = Build.Text("RequiredLevel", buy.transform);
		buy.CostText = Build.Text("Cost", buy.transform);
		// CurrencyIcon starts with no sprite. The coin and popsicle sprites are stored beside it
		// as separate fields.
		buy.CurrencyIcon = Build.Image("Currency", buy.transform);
		buy.CoinsIcon = Build.Sprite("Coin");
		buy.PopsicleIcon = Build.Sprite("Popsicle");
		buy.BuyUnlockButton = Build.Button("Buy", buy.transform, view, "OnBuyUnlockClick");
		view.BuyUnlockView = buy;

		var stats = HiddenView<UICharacterSelectStatsView>("StatsView", root);
		// Each bar's Upgrade button carries the stat's index as its listener argument (Handle 0,
		// Speed 1, Acceleration 2), so all three bars call the same OnBuyUpgradeClick method.
		stats.HandelingSlider = StatBar("Handle", stats.transform, view, 0);
		stats.SpeedSlider = StatBar("Speed", stats.transform, view, 1);
		stats.Acceleration = StatBar("Acceleration", stats.transform, view, 2);
		view.StatsView = stats;

		view.BuyPopsiclesNotification = MenuParts.Notification<UINotificationView>("BuyPopsiclesNotification", root, "Not enough coins or popsicles. Buy popsicles?");
		view.TournamentResetNotification = MenuParts.Notification<UINotificationView>("TournamentResetNotification", root, "Start a new tournament? The saved one will be lost.");
	}

	// A sub-view, hidden until the view shows it.
	static T HiddenView<T>(string name, Transform parent) where T : Component
	{
		var go = Build.Ui(name, parent);
		// The object is switched off before the component is added, so the component is attached
		// to an already inactive object.
		go.SetActive(false);
		return Build.Add<T>(go);
	}

	// A stat bar (UI.Stat order: Handle 0, Speed 1, Acceleration 2) whose button buys its next level.
	static UICharacterStat StatBar(string name, Transform parent, UICharacterSelectView view, int stat)
	{
		var bar = Build.Ui<UICharacterStat>(name, parent);
		bar.LevelSlider = Build.Ui<Slider>("Level", bar.transform);
		bar.CostText = Build.Text("Cost", bar.transform);
		bar.CurrencyIcon = Build.Image("Currency", bar.transform);
		bar.CoinsIcon = Build.Sprite("Coin");
		bar.PopsicleIcon = Build.Sprite("Popsicle");
		// The extra argument is stored in the persistent listener and passed to OnBuyUpgradeClick
		// on each click.
		bar.UpgradeButton = Build.Button("Upgrade", bar.transform, view, "OnBuyUpgradeClick", stat);
		return bar;
	}
}
