// Shop: the in-app, power-ups (with the equipment slots) and lives tabs, item boxes made from their prefabs, pages
// with Next/Prev, the buy sound on the canvas. The view's object name is the listener name billing answers.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Shop()
	{
		// The view keeps its coins and popsicles texts, since currencies defaults to true.
		var view = MenuParts.View<UIShopView>("Shop");
		var root = view.transform;
		view.Items = GameAssets.Items;
		view.SlotsCost = GameAssets.SlotsCost;
		view.BuySound = Build.Clip("Buy");
		view.NextButton = Build.Button("Next", root, view, "OnNextClick");
		view.PrevButton = Build.Button("Prev", root, view, "OnPrevClick");

		var inApps = HiddenView<UITabView>("InApps", root);
		view.InAppsParent = Build.Ui("Items", inApps.transform).GetComponent<RectTransform>();
		// Each box prefab is built with no parent and holds its own buy button wired to itself;
		// the view places its copies under InAppsParent.
		view.InAppItemBoxPrefab = Build.Prefab(() =>
		{
			var box = Build.Ui<UIInAppItemBox>("InAppItemBox", null);
			box.Icon = Build.Image("Icon", box.transform);
			box.QuantityText = Build.Text("Quantity", box.transform);
			box.CostText = Build.Text("Cost", box.transform);
			box.DealMark = Build.Image("Deal", box.transform, "Deal").gameObject;
			Build.Button("Buy", box.transform, box, "OnBuyButtonClick");
			return box;
		});

		var powerUps = HiddenView<UITabView>("PowerUps", root);
		view.PowerupParent = Build.Ui("Items", powerUps.transform).GetComponent<RectTransform>();
		// Unlike the in-app box, this one keeps references to its Buy and Equip buttons and
		// carries an owned count and an equipped mark.
		view.PowerUpItemBoxPrefab = Build.Prefab(() =>
		{
			var box = Build.Ui<UIPowerUpItemBox>("PowerUpItemBox", null);
			box.Icon = Build.Image("Icon", box.transform);
			box.NameText = Build.Text("Name", box.transform);
			box.CostText = Build.Text("Cost", box.transform);
			box.OwnedText = Build.Text("Owned", box.transform);
			box.EquippedMark = Build.Image("Equipped", box.transform, "Equipped").gameObject;
			box.BuyButton = Build.Button("Buy", box.transform, box, "OnBuyButtonClick");
			box.EquipButton = Build.Button("Equip", box.transform, box, "OnEquipButtonClick");
			return box;
		});
		var slots = Build.Ui("Slots", powerUps.transform).transform;
		// Three slots, Slot1 to Slot3; each cost text sits under its buy button, and each UnEquip
		// button starts hidden.
		view.Slots = Enumerable.Range(1, 3).Select(i =>
		{
			var slot = Build.Ui<UIShopSlotBox>("Slot" + i, slots);
			slot.Icon = Build.Image("Icon", slot.transform);
			slot.BuyButton = Build.Button("Buy", slot.transform, slot, "OnBuyButtonClick");
			slot.CostText = Build.Text("Cost", slot.BuyButton.transform);
			slot.UnEquipButton = Build.Button("UnEquip", slot.transform, slot, "OnUnEquipItemClick");
			slot.UnEquipButton.gameObject.SetActive(false);
			return slot;
		}).ToList();

		var lifes = HiddenView<UIShopLifesTabView>("Lifes", root);
		lifes.LifesContent = Build.Ui("LifesContent", lifes.transform);
		lifes.LifesDescriptionText = Build.Text("Description", lifes.LifesContent.transform);
		lifes.NoLifesContent = Build.Ui("NoLifesContent", lifes.transform);
		lifes.DescriptionText = Build.Text("Description", lifes.NoLifesContent.transform);
		// Both lifes contents start hidden, and neither is shown here.
		lifes.LifesContent.SetActive(false);
		lifes.NoLifesContent.SetActive(false);
		// BuyLifes calls the shop view, not the lifes tab.
		Build.Button("BuyLifes", lifes.transform, view, "OnLifesBuyClick");

		var tabs = Build.Ui<UITabGroup>("Tabs", root);
		var tabViews = new UITabView[] { inApps, powerUps, lifes };
		var names = new[] { "InAppTab", "PowerUpsTab", "LifesTab" };
		// tabViews and names must stay in the same order: each tab calls OnChangeTab with its
		// index 0 to 2, only the first starts on, and the third is kept as LifesTab.
		for (var i = 0; i < 3; i++)
		{
			var tab = TabControl(names[i], tabs, tabViews[i], i == 0);
			tab.onValueChanged.AddPersistentListener(view, "OnChangeTab", i);
			if (i == 2) view.LifesTab = tab;
		}
	}
}
