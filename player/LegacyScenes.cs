// The older and test scenes: the OnGUI main menu, the test scene with the prototype and test components on the
// objects they look up, and the OnGUI pause menu that a stage holds.
using UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The OnGUI menus' art: a blank texture per Texture field, named after it.
	static void Textures(Object menu)
	{
		foreach (var field in menu.GetType().GetFields())
			if (field.FieldType == typeof(Texture)) field.SetValue(menu, new Texture { name = field.Name });
	}

	static void MainMenu()
	{
		Textures(Build.Add<MainMenu>(Build.Obj("MainMenu")));
	}

	// The older pause menu of a stage (OnGUI): it looks up the Player kart, which RaceManager adds at Start.
	static void LegacyPauseMenu()
	{
		Textures(Build.Add<PauseMenu>(Build.Obj("PauseMenu")));
	}

	static GameObject Solid(string name, Vector3 position, Vector3 size, string tag = null, Transform parent = null)
	{
		var go = Build.Obj(name, parent, tag);
		go.transform.position = position;
		Build.Add<BoxCollider>(go).size = size;
		return go;
	}

	static void TestScenes()
	{
		MenuParts.Persistent();
		Build.Add<PerformanceManager>(Build.Obj("PerformanceManager"));
		var tracks = Build.Obj("Tracks").transform;
		var track0 = Solid("Track0", new Vector3(0, 0, 0), new Vector3(20, 1, 200), "Track", tracks);
		var track1 = Solid("Track1", new Vector3(500, 0, 0), new Vector3(20, 1, 200), "Track", tracks);
		track0.layer = track1.layer = KartPrefab.TrackLayer;
		Solid("Wall", new Vector3(0, 1.5f, 80), new Vector3(20, 2, 1), "Muro");

		// The arrow-key test kart, which the track switcher, the cameras and the wall bounce look up; its
		// KartControl (disabled: no race here) is what NewCamera, WallBounce and PauseMenu read.
		var kart = Solid("KartMain", new Vector3(0, 1.5f, 0), new Vector3(1, 1, 2), "Player");
		Build.Add<Rigidbody>(kart).isKinematic = true;
		var control = Build.Add<KartControl>(kart);
		control.enabled = false;
		control.dir = Vector3.forward;
		control.pathScript = Build.Add<Pathfinder>(Build.Obj("Pathfinder", tracks));
		Build.Add<TestKart>(kart);
		Build.Add<KartMove>(kart);
		Build.Add<CarYPos>(kart);
		Build.Add<WallBounce>(kart).kartScript = control;
		Build.Add<RotateEngine>(kart);
		Build.Add<KartAnimationBehaviorTest>(Build.Obj("MeshKart", kart.transform));
		Build.Add<ShadowBehavior>(Build.Obj("Shadow", kart.transform));

		var manager = Build.Add<TrackManager>(Build.Obj("TrackManager"));
		manager.tracks = new[] { track0, track1 };
		var cheats = Build.Obj("TestCheats");
		Build.Add<TestCheats>(cheats);
		Build.Add<MultiTouch>(cheats);
		Build.Add<FrameRate>(cheats);
		Build.Add<TrackSetupManager>(cheats);
		Build.Add<VoiceManager>(cheats);
		Build.Add<AIManager>(Build.Obj("AIManager"));
		Build.Add<SoundEffect>(Build.Obj("SoundEffect"));

		Build.Add<KartTestController>(Build.Obj("KartTest")).transform.position = new Vector3(-5, 1.5f, 0);
		Build.Add<Mover>(Build.Obj("Mover"));
		var seeker = Build.Add<follow>(Build.Obj("Follow"));
		seeker.enemyObject = kart.transform;
		// SetTarget picks the first two at random, the fourth when the kart is near.
		seeker.targets = new GameObject[4];
		for (var i = 0; i < 4; i++) seeker.targets[i] = Build.Obj("Target" + i, seeker.transform);
		Build.Add<scalePrefab>(Build.Obj("ScalePrefab"));

		var slope = Solid("Slope", new Vector3(5, 2, 0), new Vector3(1, 1, 2));
		Build.Add<Rigidbody>(slope);
		Build.Add<SmoothSlopes>(slope).track = 1 << KartPrefab.TrackLayer;
		Build.Add<GravityBehavior>(slope).track = 1 << KartPrefab.TrackLayer;
		Build.Add<TrackDetect>(slope);
		// A ramp of the track ahead of the slope object, where SmoothSlopes looks along its forward.
		var ramp = Solid("Ramp", new Vector3(5, 0, 6), new Vector3(4, 1, 8), "Track");
		ramp.layer = KartPrefab.TrackLayer;
		ramp.transform.rotation = Quaternion.Euler(-20, 0, 0);

		var camera = Build.Obj("Main Camera", null, "MainCamera");
		Build.Add<Camera>(camera);
		Build.Add<CameraController>(camera).target = kart.transform;
		Build.Add<camMove>(camera);
		var test = Build.Obj("NewCamera");
		Build.Add<NewCamera>(test).targetTransform = kart.transform;
		Build.Add<Vectorsimulation>(test);

		var pow = Build.Obj("Pow");
		Build.Add<PowScript>(pow);
		Build.Add<PowFireScript>(pow);
		Build.Add<PowDestroyScript>(pow);
		Build.Add<NewObjectPoolerScript>(Build.Obj("Pooler"));
		Build.Add<DateTracker>(Build.Obj("DateTracker"));

		TestingHud();
		var testing = MenuParts.View<UITournamentTestingView>("Testing", false);
		Build.Button("Win", testing.transform, testing, "OnRaceWinClick");
		Build.Button("Lose", testing.transform, testing, "OnRaceLoseClick");
		var facebook = Build.Button("FBConnect", testing.transform, null, null);
		facebook.onClick.AddPersistentListener(Build.Add<FBConnect>(facebook.gameObject), "OnClick");
	}

	// The smallest race HUD that the testing view's buttons open: the victory and game-over popups, with what
	// UIHUDView, its tutorial and those popups set up when shown.
	static void TestingHud()
	{
		var canvas = Build.Ui("HUD");
		Build.Add<Canvas>(canvas);
		var root = canvas.transform;
		var hud = Build.Add<UIHUDView>(canvas);
		hud.PlayerPosition = Build.Text("Position", root);
		hud.Lap = Build.Text("Lap", root);
		hud.CoinsText = Build.Text("Coins", root);
		hud.CurrentPowerUpIcon = Build.Image("CurrentPowerUp", root);
		hud.EquipmentParent = Build.Ui("Equipment", root).GetComponent<RectTransform>();
		hud.UseEquipItemButton = Build.Button("UseEquipItem", root, hud, "OnUsePowerUpClick");
		hud.UsePickedItemButton = Build.Button("UsePickedItem", root, hud, "OnUsePickedPowerUpClick");
		foreach (var button in new[] { hud.UseEquipItemButton, hud.UsePickedItemButton }) button.targetGraphic = Build.Add<Image>(button.gameObject);
		HudParts.ItemArt(hud);

		var tutorial = Build.Ui<UITutorialView>("Tutorial", root);
		tutorial.PositonText = Build.Text("Position", tutorial.transform);
		tutorial.NextButton = Build.Button("Next", tutorial.transform, tutorial, "OnNextStep");
		var step = Build.Ui("Step", tutorial.transform);
		Build.Button("Automatic", step.transform, tutorial, "OnChangeDriftMode", (int)DriftType.Automatic);
		Build.Button("Manual", step.transform, tutorial, "OnChangeDriftMode", (int)DriftType.Manual);
		tutorial.Steps = new[] { step };
		tutorial.gameObject.SetActive(false);
		hud.TutorialView = tutorial;

		hud.VictoryView = HudParts.Victory(root);
		hud.GameOverView = HudParts.GameOver(root);
	}

}
