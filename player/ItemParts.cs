// The items of the stage scenes: rows of item barrels across the top and bottom straights, a line of coins down the
// right one, and the prefabs the pooler hands out for the power-ups (the traps, the ball, the pie, the hit effects,
// the coin sparkle). Barrels and coins sit on layer 2 (Ignore Raycast), as the checkpoints do.
using System.Linq;
using UnityEngine;

public static class ItemParts
{
	public static void Items()
	{
		var items = Build.Obj("Items").transform;
		foreach (var x in new[] { 20f, -30f })
			foreach (var z in new[] { 63f, 71f, 79f, 87f })
				Barrel(items, new Vector3(x, 1.5f, x > 0 ? z : -z));
		for (var z = 14; z <= 30; z += 4)
			Trigger("Coin", items, new Vector3(75, 1, z), Vector3.one * 1.5f).layer = 2;
	}

	static void Barrel(Transform parent, Vector3 at)
	{
		var barrel = Trigger("Barrel", parent, at, new Vector3(3, 3, 3));
		barrel.layer = 2;
		Build.Add<MeshRenderer>(barrel);
		Build.Add<BarrelCollision>(barrel);
		Build.Add<ParticleSystem>(Build.Obj("Burst", barrel.transform));
	}

	static GameObject Trigger(string name, Transform parent, Vector3 at, Vector3 size)
	{
		var go = Build.Obj(name, parent);
		go.transform.position = at;
		var box = Build.Add<BoxCollider>(go);
		box.size = size;
		box.isTrigger = true;
		return go;
	}

	// The pool's prefabs, each under the name the scripts ask for, ten of each.
	public static void Pool(NewObjectPoolerScript pooler)
	{
		var prefabs = new[]
		{
			Trap("canicas", new Vector3(2, 1, 2)), Trap("pinatas", new Vector3(2, 2, 2)), Trap("periodico", new Vector3(1.5f, 0.5f, 1.5f)),
			Build.Prefab(Ball), Build.Prefab(() => Build.Obj("tortazo")),
			Effect("CanicasHit"), Effect("PinataExplosion"), Effect("PinataConfeti"), Effect("PelotaExplosion"), Effect("coin pickup"),
		};
		pooler.pooledObject = pooler.pooledObject.Concat(prefabs).ToArray();
		pooler.pooledAmount = pooler.pooledAmount.Concat(prefabs.Select(p => 10)).ToArray();
	}

	// A dropped trap: a trigger the karts drive into, made small (the kart's drop animation grows it, the pool shrinks
	// it back to half).
	static GameObject Trap(string name, Vector3 size)
	{
		return Build.Prefab(() =>
		{
			var trap = Trigger(name, null, Vector3.zero, size);
			trap.transform.localScale = Vector3.one * 0.5f;
			return trap;
		});
	}

	static GameObject Effect(string name)
	{
		return Build.Prefab(() =>
		{
			var effect = Build.Obj(name);
			Build.Add<ParticleSystem>(effect);
			return effect;
		});
	}

	// Quico's ball: a PowerUp-tagged racer of its own that follows the checkpoints on the ground to its target.
	static GameObject Ball()
	{
		var ball = Build.Obj("pelotaQuico", null, "PowerUp");
		var sphere = Build.Add<SphereCollider>(ball);
		sphere.radius = 1;
		sphere.isTrigger = true;
		var body = Build.Add<Rigidbody>(ball);
		body.isKinematic = true;
		body.useGravity = false;
		Build.Add<AudioSource>(ball);
		var slope = Build.Add<SlopeDetection>(ball);
		slope.track = 1 << KartPrefab.TrackLayer;
		var height = Build.Add<CarYPos>(ball);
		height.carYPos = 1;
		height.lerpRate = 1;
		var pelota = Build.Add<PelotaController>(ball);
		pelota.slopeDetectScript = slope;
		pelota.yPosScript = height;
		return ball;
	}
}
