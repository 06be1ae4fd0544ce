// The five race stages (Chapultepec, Rio, Castillo, Feria, Chavopulco) share one plain track: a flat octagon loop of
// box colliders run clockwise, ground tagged Track with a hole in the middle to fall into, outer walls tagged Muro on
// layer 10, a speed strip, slow ground, a jump, thirteen checkpoints and the finish line, six start places; then the
// race objects the scripts look up.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] Stages = { "Chapultepec", "Rio", "Castillo", "Feria", "Chavopulco" };
	public static readonly string[] Racers = { "Chavo", "Quico", "Popis", "Florinda", "Jirafales", "Cleotilde", "Ramon", "Barriga" };

	// The checkpoints' centre line after the finish line at (-75, 0): up the left side, then clockwise round. Each is a
	// 30 x 30 square, but the middles of the top and bottom straights are gates across the road: the 10th checkpoint
	// is one, as the lap only counts when the 10th was passed. Each is turned to the right angle nearest its course, so
	// that its world-aligned extents are its own and the AI lanes (fractions of extents.x along its x) lie inside it. The
	// first is as wide as the finish line: the player's kart keeps through the line the lane it drew from the line's box.
	static readonly Vector2[] line =
	{
		new Vector2(-75, 40), new Vector2(-40, 75), new Vector2(0, 75), new Vector2(40, 75), new Vector2(75, 40), new Vector2(75, 0),
		new Vector2(75, -40), new Vector2(57.5f, -57.5f), new Vector2(40, -75), new Vector2(0, -75), new Vector2(-40, -75),
		new Vector2(-57.5f, -57.5f), new Vector2(-75, -40),
	};

	static void Stage()
	{
		MenuParts.Persistent();
		Track();
		Race();
		HudParts.Hud();
		HazardParts.Stage();
		ItemParts.Items();
		// The older IMGUI pause menu stands in the first stage.
		if (Application.loadedLevelName == "Chapultepec") LegacyPauseMenu();
	}

	static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, string tag, int layer, bool trigger = false)
	{
		var go = Build.Obj(name, parent, tag);
		go.layer = layer;
		go.transform.position = position;
		var box = Build.Add<BoxCollider>(go);
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	static void Track()
	{
		var track = Build.Obj("Track").transform;
		// Ground: four strips round a 80 x 80 hole, the top at y = 0.
		Box("GroundNorth", track, new Vector3(0, -0.5f, 70), new Vector3(200, 1, 60), "Track", KartPrefab.TrackLayer);
		Box("GroundSouth", track, new Vector3(0, -0.5f, -70), new Vector3(200, 1, 60), "Track", KartPrefab.TrackLayer);
		Box("GroundWest", track, new Vector3(-70, -0.5f, 0), new Vector3(60, 1, 80), "Track", KartPrefab.TrackLayer);
		Box("GroundEast", track, new Vector3(70, -0.5f, 0), new Vector3(60, 1, 80), "Track", KartPrefab.TrackLayer);
		Box("WallNorth", track, new Vector3(0, 2, 101), new Vector3(204, 4, 2), "Muro", 10);
		Box("WallSouth", track, new Vector3(0, 2, -101), new Vector3(204, 4, 2), "Muro", 10);
		Box("WallWest", track, new Vector3(-101, 2, 0), new Vector3(2, 4, 204), "Muro", 10);
		Box("WallEast", track, new Vector3(101, 2, 0), new Vector3(2, 4, 204), "Muro", 10);

		// Track features: a speed strip mid-road on the top straight, slow ground on the outer edge of the right one, a jump
		// ramp on the bottom one (at its far edge, the Landing ahead, the EndPoint above where the kart starts to come down).
		var strip = Box("SpeedStrip", track, new Vector3(-20, 1, 75), new Vector3(4, 6, 20), "Speedstrip", 2, true);
		var info = Build.Add<SpeedStripInfo>(strip);
		info.boostSpeed = 45;
		info.boostTime = 1;
		Box("SlowGround", track, new Vector3(94, -0.49f, 0), new Vector3(12, 1, 60), "TrackSlow", KartPrefab.TrackLayer);
		var jump = Box("JumpBoost", track, new Vector3(20, 1, -70), new Vector3(60, 6, 6), "Untagged", 2, true);
		jump.transform.rotation = Quaternion.LookRotation(Vector3.left);
		jump.GetComponent<BoxCollider>().center = new Vector3(0, 0, -3);
		var landing = Box("Landing", jump.transform, new Vector3(-10, 1, -70), new Vector3(60, 6, 4), "Untagged", 2, true);
		Build.Obj("EndPoint", landing.transform).transform.position = new Vector3(5, 8, -70);

		var checkPoints = Build.Obj("CheckPoints", null, "Checkpoint");
		Build.Add<CheckPointManager>(checkPoints);
		for (var i = 0; i < line.Length; i++)
		{
			var before = i == 0 ? new Vector2(-75, 0) : line[i - 1];
			var after = i == line.Length - 1 ? new Vector2(-75, 0) : line[i + 1];
			// A gate spans the road from the wall to the hole: its box sits 5 to its right (inwards) of the centre line.
			var gate = line[i].x == 0;
			var cp = Box("CheckPoint" + (i + 1), checkPoints.transform, new Vector3(line[i].x, 1, line[i].y), gate ? new Vector3(60, 10, 10) : new Vector3(i == 0 ? 60 : 30, 10, 30), "WayPoint", 2, true);
			if (gate) cp.GetComponent<BoxCollider>().center = new Vector3(5, 0, 0);
			cp.transform.eulerAngles = new Vector3(0, Mathf.Round(Quaternion.LookRotation(new Vector3(after.x - before.x, 0, after.y - before.y)).eulerAngles.y / 90) * 90, 0);
			var checkPoint = Build.Add<CheckPointInfo>(cp);
			// The camera sees 300 m from the 5th checkpoint down the right side, the whole stage again from the 9th.
			checkPoint.setClipPlane = i == 4;
			checkPoint.farClipPlaneDistance = i == 4 ? 300 : 0;
			checkPoint.returPlane = i == 8;
		}
		var finish = Box("FinishLine", null, new Vector3(-75, 1, 0), new Vector3(60, 6, 4), "Untagged", 2, true);
		Build.Add<CheckPointInfo>(finish);
	}

	static void Race()
	{
		var camera = Build.Obj("Main Camera", null, "MainCamera");
		camera.transform.position = new Vector3(-75, 3, -20);
		Build.Add<Camera>(camera);
		Build.Add<MainCamera>(camera);
		Build.Add<AudioSource>(camera);
		Build.Add<ParticleSystem>(Build.Obj("Wind Particles", camera.transform));
		Build.Add<ParticleSystem>(Build.Obj("Confetti", camera.transform));
		Build.Add<Camera>(Build.Obj("CarCamera", camera.transform));

		var manager = Build.Add<RaceManager>(Build.Obj("Manager"));
		manager.characters = Racers.Select(KartPrefab.Make).ToList();
		var starts = Build.Obj("StartPositions").transform;
		// The player's place (the first) on the right of the grid, out of the AI karts' way to their lanes.
		var grid = new[] { new Vector2(-62, -6), new Vector2(-88, -10), new Vector2(-75, -14), new Vector2(-88, -18), new Vector2(-75, -22), new Vector2(-88, -22) };
		manager.startPositions = grid.Select((p, i) =>
		{
			var start = Build.Obj("Start" + (i + 1), starts);
			start.transform.position = new Vector3(p.x, 1, p.y);
			return start;
		}).ToArray();
		manager.defaultFarPlane = 1000;
		// The stats the test roster drives with when no character is selected (a stage opened on its own).
		manager.maxSpeed = 35;
		manager.handling = 1;
		manager.acceleration = 10;

		var sounds = Build.Obj("SoundManager");
		Build.Add<AudioSource>(sounds);
		var soundManager = Build.Add<SoundManager>(sounds);
		soundManager.soundsGame = new[] { "Motor_Grande_Default", "Motor_Chico_Boost", "Motor_Medio_Boost", "Motor_Grande_Boost", "Derrape_Loop",
			"Booster_Piso", "Crash_Impact_Wall", "Caida_Coche", "Conteo", "Conteo_Final", "Final_Lap", "ChavoKart_FinCarrera", "Moneda",
			"Tomar_Item_Barril", "Ruleta_Poderes", "PowerUps_Swoosh", "Corneta", "Algodon2", "Canicas", "Pinata_Explosion", "Pelota2",
			"Cohete", "Cohete_End", "Cohete_End_2", "Periodico_Inicio", "Periodico_Activo", "Rayo" }
			.Concat(Racers.Select(r => r + "_REBASE")).Select(n => Build.Clip(n)).ToArray();
		soundManager.vocesEspanol = Voices("");
		soundManager.vocesPortugues = Voices("Por_");
		soundManager.musicaPista = Stages.Select(n => Build.Clip(n, 90)).ToArray();
		soundManager.motores = new[] { Build.Clip("Motor_Chico"), Build.Clip("Motor_Medio"), Build.Clip("Motor_Grande") };

		PowerUps();
		var pooler = Build.Add<NewObjectPoolerScript>(Build.Obj("Pooler"));
		pooler.pooledObject = new[] { Build.Prefab(() =>
		{
			var sound = Build.Obj("SoundEffect");
			Build.Add<AudioSource>(sound);
			Build.Add<Sound>(sound);
			return sound;
		}) };
		pooler.pooledAmount = new[] { 20 };
		ItemParts.Pool(pooler);
	}

	// Five takes of each voice line for every character, named as SoundManager sorts them.
	static AudioClip[] Voices(string prefix)
	{
		var lines = new[] { "cruceVoice2", "cruceVoice3", "golpeVoice", "saltoVoice", "golpeadoVoice", "randomVoice", "CollisionVoice" };
		return (from r in Racers from l in lines from n in Enumerable.Range(1, 5) select Build.Clip(prefix + r + "_" + l + "_" + n, 1.5f)).ToArray();
	}

	// The item draw: the leader's odds, then by the gap to the kart ahead (distances), then the last place's.
	static void PowerUps()
	{
		var powerUps = Build.Add<PowerUpManager>(Build.Obj("PowerUpManager"));
		powerUps.distances = new float[] { 10, 25, 45, 70, 100, 140 };
		powerUps.probabilities1 = new[] { 0, 0, 10, 5, 25, 20, 15, 25 };
		powerUps.probabilities2 = new[] { 5, 5, 10, 10, 20, 20, 15, 15 };
		powerUps.probabilities3 = new[] { 5, 5, 15, 15, 15, 15, 15, 15 };
		powerUps.probabilities4 = new[] { 10, 10, 15, 15, 15, 15, 10, 10 };
		powerUps.probabilities5 = new[] { 10, 10, 10, 10, 15, 15, 15, 15 };
		powerUps.probabilities6 = new[] { 10, 10, 10, 10, 15, 15, 15, 15 };
		powerUps.probabilities7 = new[] { 5, 5, 10, 10, 15, 15, 20, 20 };
		powerUps.probabilities8 = new[] { 5, 5, 5, 5, 15, 20, 25, 20 };
	}
}
