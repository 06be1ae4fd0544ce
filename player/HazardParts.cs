// The stages' hazards and scenery as the stage files hold them: the kill volume under the track, the finish banner's
// spinning rays, the object that follows the player, Rio's lightning, Feria's geyser, Chavopulco's ships and
// umbrellas; the kart prefab's parts for them (KillVol, WheelAnim, LayerControl); the loading spinner.
using UnityEngine;

public static class HazardParts
{
	public static void Stage()
	{
		// Far under the track: a kart falling off is put back (OutOfTrack) long before it gets there.
		Volume("KillVol", null, new Vector3(0, -25, 0), new Vector3(400, 10, 400), "Untagged", true);
		Build.Add<RayRotation>(GameObject.Find("HUD/EndScreen/RayAnimation"));
		Build.Add<Orientation>(Build.Obj("Orientation"));
		switch (Application.loadedLevelName)
		{
			case "Rio": Lightning(); break;
			case "Feria": Geyser(); break;
			case "Chavopulco": Beach(); break;
		}
	}

	static GameObject Volume(string name, Transform parent, Vector3 position, Vector3 size, string tag, bool trigger)
	{
		var go = Build.Obj(name, parent, tag);
		go.layer = 2;
		go.transform.position = position;
		var box = Build.Add<BoxCollider>(go);
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	// Four strikes down the right straight, each hitting (tag Light) while its turn lasts; the cloud's bolts are
	// the particles "Nubes rio_electricas/rayoN" above them. Both are off until the cloud gives them their turn.
	static void Lightning()
	{
		var cloud = Build.Add<LightningCloud>(Build.Obj("LightningCloud"));
		var bolts = Build.Obj("Nubes rio_electricas").transform;
		for (var i = 1; i <= 4; i++)
		{
			var at = new Vector3(75, 2, 50 - 20 * i);
			Volume("Light" + i, cloud.transform, at, new Vector3(16, 6, 8), "Light", true).GetComponent<Collider>().enabled = false;
			var bolt = Build.Add<ParticleSystem>(Build.Obj("rayo" + i, bolts));
			bolt.transform.position = at + new Vector3(0, 20, 0);
			bolt.enableEmission = false;
		}
	}

	// A geyser in the top straight: a solid obstacle (tag ObstacleStage) while it spouts, with its sound, its jet
	// and the two smoke clouds that rise from it.
	static void Geyser()
	{
		var geyser = Volume("Geiser", null, new Vector3(15, 2, 75), new Vector3(6, 4, 6), "ObstacleStage", false);
		Build.Add<AudioSource>(geyser).clip = Build.Clip("Geiser", 2);
		Build.Add<GeiserBehaviour>(geyser);
		var jet = Build.Obj("geiser", geyser.transform);
		Build.Add<ParticleSystem>(jet);
		foreach (var smoke in new[] { "Smoke", "Smoke Puff" })
		{
			var go = Build.Obj(smoke, jet.transform);
			go.transform.localPosition = new Vector3(0, 6, 0);
			Build.Add<ParticleSystem>(go);
		}
	}

	// Ships rocking off the shore beyond the east wall, umbrellas spinning on the beach beyond the west one.
	static void Beach()
	{
		for (var i = 0; i < 2; i++)
		{
			var ship = Build.Add<ShipBehaviour>(Build.Obj("Barco" + (i + 1)));
			ship.transform.position = new Vector3(140, 0, 60 - 120 * i);
			ship.iniSpeed = 8;
			Build.Add<Sombrillas>(Build.Obj("Sombrilla" + (i + 1))).transform.position = new Vector3(-115, 2, 40 - 80 * i);
		}
	}

	// On each kart prefab: the kill volume check, the wheels turning with the kart's speed and steering, and the
	// distance layers of the mesh and wheels.
	public static void Kart(GameObject kart, GameObject mesh)
	{
		Build.Add<KillVol>(kart);
		var wheels = Build.Add<WheelAnim>(kart);
		wheels.frontLeftW = Build.Obj("WheelFrontLeft", mesh.transform);
		wheels.frontRightW = Build.Obj("WheelFrontRight", mesh.transform);
		wheels.backLeftW = Build.Obj("WheelBackLeft", mesh.transform);
		wheels.backRightW = Build.Obj("WheelBackRight", mesh.transform);
		Build.Add<LayerControl>(kart).objectList = new[] { mesh, wheels.frontLeftW, wheels.frontRightW, wheels.backLeftW, wheels.backRightW };
	}

	// The spinner turning while the splash waits for Home to load.
	public static void Loading(Transform canvas)
	{
		Build.Add<UIRotateImage>(Build.Image("Loading", canvas, "Loading").gameObject);
	}
}
