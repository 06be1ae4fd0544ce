// The eight kart prefabs of the stage scenes, as the prefab files hold them: what BaseKart, KartControl, AIControl,
// CollisionManager, SlopeDetection and CarYPos find on a kart. RaceManager instantiates them and adds the drivers.
using UnityEngine;

public static class KartPrefab
{
	public const int TrackLayer = 8;

	static readonly string[] clips = { "idle", "acelera", "acelera loop", "veloz1 der", "veloz1 izq", "salto inicio", "salto loop",
		"salto final", "impacto", "ganar", "perder", "choquesuave izq", "choquesuave der" };

	public static GameObject Make(string name)
	{
		return Build.Prefab(() =>
		{
			var kart = Build.Obj(name);
			var box = Build.Add<BoxCollider>(kart);
			// One metre tall from the kart's seat (a metre over the road): lifted by the rocket to three metres, it
			// clears the karts on the road.
			box.center = new Vector3(0, 0.5f, 0);
			box.size = new Vector3(2, 1, 3);
			// ObjectEvasion's sensing sphere, switched off: its DetectObstacles is never called, and a second live
			// collider would meet every checkpoint a second time.
			var sphere = Build.Add<SphereCollider>(kart);
			sphere.isTrigger = true;
			sphere.radius = 3;
			sphere.enabled = false;
			var body = Build.Add<Rigidbody>(kart);
			body.isKinematic = true;
			body.useGravity = false;
			Build.Add<AudioSource>(kart);
			Build.Add<Rank>(kart);
			Build.Add<CollisionManager>(kart);
			Build.Add<CarYPos>(kart).carYPos = 1f;
			Build.Add<SlopeDetection>(kart).track = 1 << TrackLayer;
			Build.Add<ObjectEvasion>(kart);

			var mesh = Build.Obj("Mesh", kart.transform);
			var anim = Build.Add<Animation>(mesh);
			foreach (var clip in clips)
				anim.AddClip(name + " " + clip, 1f, clip.EndsWith("loop") || clip == "idle" || clip.StartsWith("veloz"));
			var container = Build.Add<PeriodicoContainer>(kart);
			container.carMesh = mesh;
			container.periodico = Build.Obj("Periodico", kart.transform);

			Build.Add<ParticleSystem>(Build.Obj("SpeedWave", kart.transform));
			Build.Add<ParticleSystem>(Build.Obj("Polvo Drift Left", Particles("LeftDrift", kart.transform)));
			Build.Add<ParticleSystem>(Build.Obj("Polvo Drift Right", Particles("RightDrift", kart.transform)));
			Particles("Landing Sparks", kart.transform);
			foreach (var part in new[] { "Cornet", "Cohete", "Algodon" })
				Build.Obj(part, kart.transform).SetActive(false);
			Build.Obj("Shadow", kart.transform);
			HazardParts.Kart(kart, mesh);
			return kart;
		});
	}

	static Transform Particles(string name, Transform parent)
	{
		var go = Build.Obj(name, parent);
		Build.Add<ParticleSystem>(go);
		return go.transform;
	}
}
