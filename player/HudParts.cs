// The race HUD canvas of the stage scenes: lap, position, coins, the item slots with the reel, the tutorial, the
// countdown, the finish banner, the ball warning, the rival indicators, and the pause, victory and game-over popups.
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;

public static class HudParts
{
	// The item slots' backgrounds and the prefab of an equipped item's icon.
	public static void ItemArt(UIHUDView hud)
	{
		// The backgrounds must exist before Hud makes its item buttons, which is why Hud calls
		// ItemArt before them.
		hud.EmptyItemBackground = Build.Sprite("Item Empty");
		hud.UsableItemBackground = Build.Sprite("Item Usable");
		hud.PowerUpItemPrefab = Build.Prefab(() =>
		{
			// The prefab is an image-bearing UIHUDPowerUpItem made outside the scene.
			var item = Build.Ui<UIHUDPowerUpItem>("PowerUpItem", null);
			item.Icon = Build.Add<Image>(item.gameObject);
			return item;
		});
	}

	public static void Hud()
	{
		// The canvas is named HUD at the root. HazardParts.Stage later looks up
		// "HUD/EndScreen/RayAnimation" by this path, so these names must stay.
		var canvas = Build.Ui("HUD");
		Build.Add<Canvas>(canvas);
		var root = canvas.transform;
		// UIHUDView sits on the canvas object itself, and every button targets it.
		var hud = Build.Add<UIHUDView>(canvas);
		hud.PlayerPosition = Build.Text("Position", root);
		hud.Lap = Build.Text("Lap", root);
		hud.CoinsText = Build.Text("Coins", root);
		Build.Button("PauseButton", root, hud, "OnPauseClick");
		Build.Button("TutorialButton", root, hud, "OnShowTutorialClick");
		ItemArt(hud);

		var equipment = Build.Ui<UIView>("Equipment", root);
		hud.EquipmentView = equipment;
		// Both item buttons start with the empty background.
		hud.UseEquipItemButton = ItemButton("UseEquipItem", equipment.transform, hud, "OnUsePowerUpClick", hud.EmptyItemBackground);
		hud.CurrentPowerUpIcon = Build.Image("CurrentPowerUp", equipment.transform);
		hud.EquipmentParent = Build.Ui("EquipmentParent", equipment.transform).GetComponent<RectTransform>();

		var pickup = Build.Ui<UIView>("Pickup", root);
		hud.PickupView = pickup;
		hud.UsePickedItemButton = ItemButton("UsePickedItem", pickup.transform, hud, "OnUsePickedPowerUpClick", hud.EmptyItemBackground);
		hud.PickedPowerUpIcon = Build.Image("PickedPowerUp", pickup.transform);
		// The reel lives on the picked-item button: it starts at speed 3000, slows by 40, and its
		// minimum speed is 600.
		var spiner = Build.Add<UIPowerUpSpiner>(hud.UsePickedItemButton.gameObject);
		spiner.Speed = 3000;
		spiner.MinSpeed = 600;
		spiner.DeAccel = 40;
		spiner.Mask = Build.Ui("Mask", spiner.transform);
		spiner.PowerUps = new System.Collections.Generic.List<RectTransform>();
		// Adds one image per PowerUp value from Corneta to Periodico inclusive, in enum order,
		// under the Mask. The loop walks the numeric values between the two.
		for (var p = PowerUp.Corneta; p <= PowerUp.Periodico; p++)
			spiner.PowerUps.Add(Build.Image(p.ToString(), spiner.Mask.transform, "PowerUp " + p).GetComponent<RectTransform>());
		hud.Spiner = spiner;

		hud.TutorialView = Tutorial(root);
		Countdown(root);
		EndScreen(root);
		Build.Add<PelotaIndicator>(Build.Image("PelotaIndicator", root, "Pelota Warning").gameObject);
		// Indicators takes the canvas object because it reads the Canvas added above.
		Indicators(canvas);
		hud.PauseView = Pause(root);
		hud.VictoryView = Victory(root);
		hud.GameOverView = GameOver(root);
	}

	static Button ItemButton(string name, Transform parent, UnityEngine.Object target, string method, Sprite background)
	{
		var button = Build.Button(name, parent, target, method);
		// The Image is added after the Button and becomes its target graphic, showing the given
		// background sprite.
		button.targetGraphic = Build.Add<Image>(button.gameObject);
		((Image)button.targetGraphic).sprite = background;
		return button;
	}

	// The first-race tutorial: step 1 asks for the drift mode (each toggle loops a demo of its control), then Next.
	static UITutorialView Tutorial(Transform parent)
	{
		var tutorial = Build.Ui<UITutorialView>("Tutorial", parent);
		var root = tutorial.transform;
		tutorial.PositonText = Build.Text("Position", root);
		tutorial.NextButton = Build.Button("Next", root, tutorial, "OnNextStep");
		// Step objects and their texts are paired by index; step 0, Controls, holds the drift
		// choice.
		var steps = new[] { "Controls", "Drift", "Items", "Position" };
		var texts = new[] { "Choose how to drift", "Drift through the curves for a turbo", "Break barrels for items", "Your place and lap" };
		tutorial.Steps = new GameObject[steps.Length];
		for (var i = 0; i < steps.Length; i++)
		{
			tutorial.Steps[i] = Build.Ui(steps[i], root);
			Build.Text("Text", tutorial.Steps[i].transform, texts[i]);
		}
		// The ToggleGroup on step 0 makes the two drift toggles exclusive.
		var group = Build.Add<ToggleGroup>(tutorial.Steps[0]);
		foreach (var mode in new[] { DriftType.Automatic, DriftType.Manual })
		{
			var toggle = Build.Ui<Toggle>(mode.ToString(), tutorial.Steps[0].transform);
			toggle.group = group;
			// Each toggle passes its DriftType as an int to OnChangeDriftMode.
			toggle.onValueChanged.AddPersistentListener(tutorial, "OnChangeDriftMode", (int)mode);
			var demo = Build.Add<UITutorialButton>(toggle.gameObject);
			demo.Idle = Build.Image("Idle", toggle.transform, mode + " idle").gameObject;
			// Each mode has an idle image and two frames, with sprites named such as "Manual 1"
			// and "Manual 2".
			demo.Steps = new[] { Build.Image("Frame1", toggle.transform, mode + " 1").gameObject, Build.Image("Frame2", toggle.transform, mode + " 2").gameObject };
		}
		// The tutorial is built while active, then switched off.
		tutorial.gameObject.SetActive(false);
		return tutorial;
	}

	static void Countdown(Transform parent)
	{
		var count = Build.Add<StarterEffect>(Build.Image("Countdown", parent).gameObject);
		// The sprites run in the order 3, 2, 1, GO, VAI.
		count.images = new[] { "3", "2", "1", "GO", "VAI" }.Select(n => Build.Sprite("Conteo " + n)).ToArray();
	}

	// The finish banner: flags, then the place, then rays for a win.
	static void EndScreen(Transform parent)
	{
		var end = Build.Ui("EndScreen", parent);
		Build.Add<CanvasGroup>(end);
		Build.Add<EndScreenContrller>(end);
		// RayAnimation is the object HazardParts.Stage finds and gives a RayRotation.
		Build.Image("RayAnimation", end.transform, "Rays");
		Build.Image("Flags", end.transform, "Flags");
		Build.Text("Place", Build.Ui("PlaceContainer", end.transform).transform);
	}

	// The rival icons over the HUD, one a possible AI kart; sprites in the order CharacterIndicator reads them.
	static void Indicators(GameObject canvas)
	{
		var indicator = Build.Ui<CharacterIndicator>("CharacterIndicator", canvas.transform);
		indicator.canvas = canvas.GetComponent<Canvas>();
		// This sprite order differs from the GameAssets character order (Ramon and Barriga come
		// before Cleotilde), so it must follow CharacterIndicator's indexing, not the asset list.
		foreach (var name in new[] { "Chavo", "Quico", "Popis", "Ramon", "Barriga", "Cleotilde", "Jirafales", "Florinda" })
			indicator.characterSprites.Add(Build.Sprite("Indicator " + name));
		// Adds five indicator slots, named Indicator1 to Indicator5.
		for (var i = 1; i <= 5; i++)
			Build.Add<CharacterIndicatorInfo>(Build.Image("Indicator" + i, indicator.transform).gameObject);
	}

	static T Popup<T>(string name, Transform parent, out Transform panel) where T : UINotificationView
	{
		var go = Build.Ui(name, parent);
		// Unlike HiddenView, the component is added while the object is still active. The object
		// is switched off only after its Panel child exists.
		var popup = Build.Add<T>(go);
		panel = Build.Ui("Panel", go.transform).transform;
		go.SetActive(false);
		return popup;
	}

	static UIPauseView Pause(Transform parent)
	{
		Transform panel;
		var pause = Popup<UIPauseView>("PauseView", parent, out panel);
		pause.CoinsText = Build.Text("Coins", panel);
		pause.SoundSlider = Build.Ui<Slider>("Volume", panel);
		// The volume slider calls OnSoundSliderChange without a stored argument.
		pause.SoundSlider.onValueChanged.AddPersistentListener(pause, "OnSoundSliderChange");
		var group = Build.Add<ToggleGroup>(panel.gameObject);
		pause.ManualDriftToggle = DriftToggle("ManualDrift", panel, group, pause, DriftType.Manual);
		pause.AutomaticDriftToggle = DriftToggle("AutomaticDrift", panel, group, pause, DriftType.Automatic);
		Build.Button("Resume", panel, pause, "OnResumeClick");
		// Restart calls a method named Reset on the pause view.
		Build.Button("Restart", panel, pause, "Reset");
		Build.Button("Menu", panel, pause, "OnMenuClick");
		return pause;
	}

	static Toggle DriftToggle(string name, Transform parent, ToggleGroup group, UIPauseView pause, DriftType mode)
	{
		var toggle = Build.Ui<Toggle>(name, parent);
		toggle.group = group;
		// The stored argument is the DriftType as an int.
		toggle.onValueChanged.AddPersistentListener(pause, "OnChangeDriftMode", (int)mode);
		return toggle;
	}

	public static UIVictoryView Victory(Transform parent)
	{
		Transform panel;
		var victory = Popup<UIVictoryView>("VictoryView", parent, out panel);
		victory.CoinsText = Build.Text("Coins", panel);
		victory.NextRaceText = Build.Text("NextRace", panel);
		victory.PositionText = Build.Text("Position", panel);
		victory.PlayerIcon = Build.Image("PlayerIcon", panel);
		victory.TipText = Build.Text("Tip", panel);
		var level = Build.Ui<UIPlayerLevel>("PlayerLevel", panel);
		level.XpBar = Build.Ui<Slider>("XpBar", level.transform);
		level.LevelText = Build.Text("Level", level.transform);
		victory.PlayerXP = level;
		victory.MenuButton = Build.Button("Menu", panel, victory, "OnMenuClick");
		victory.ShopButton = Build.Button("Shop", panel, victory, "OnShopClick");
		Build.Button("Retry", panel, victory, "OnRetry");
		// The level-up popup comes from MenuParts.Notification with no message. Its description
		// and barrel are placed under its child named Panel, found by name.
		var levelUp = MenuParts.Notification<UILevelUpNotification>("LevelUpNotification", victory.transform, null, false, false);
		levelUp.Description = Build.Text("Description", levelUp.transform.Find("Panel"));
		levelUp.BarrelIconParent = Build.Ui("Barrel", levelUp.transform.Find("Panel")).GetComponent<RectTransform>();
		victory.LevelUpNotification = levelUp;
		return victory;
	}

	public static UIGameOverView GameOver(Transform parent)
	{
		Transform panel;
		var over = Popup<UIGameOverView>("GameOverView", parent, out panel);
		over.CoinsText = Build.Text("Coins", panel);
		over.PositionText = Build.Text("Position", panel);
		over.PlayerIcon = Build.Image("PlayerIcon", panel);
		var lifes = Build.Ui<UICharacterLifes>("LifesPanel", panel);
		lifes.Hearts = new GameObject[3];
		// These hearts are built the same way as the character-select lives: three images named
		// Heart1 to Heart3.
		for (var i = 0; i < 3; i++) lifes.Hearts[i] = Build.Image("Heart" + (i + 1), lifes.transform, "Heart").gameObject;
		lifes.NextLifeText = Build.Text("NextLife", lifes.transform);
		over.CharacterLifes = lifes;
		// The tips, no-lives and buy-lives panels are all left active at build time.
		over.TipsView = Build.Ui("Tips", panel);
		over.TipText = Build.Text("Tip", over.TipsView.transform);
		over.NoLifesView = Build.Ui("NoLifes", panel);
		over.NoLifesText = Build.Text("Text", over.NoLifesView.transform);
		over.BuyLifesView = Build.Ui("BuyLifes", panel);
		over.BuyLifesButton = Build.Button("Buy", over.BuyLifesView.transform, over, "OnBuyLifesClick");
		// The retry button is kept as its GameObject, not as a Button.
		over.RetryButton = Build.Button("Retry", panel, over, "OnRetry").gameObject;
		Build.Button("ChangeCharacter", panel, over, "OnChangeCharacterClick");
		Build.Button("Shop", panel, over, "OnShopClick");
		Build.Button("Menu", panel, over, "OnMenuClick");
		return over;
	}
}
