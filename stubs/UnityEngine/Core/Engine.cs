// Stand-in for the Unity player loop (the engine itself is not rebuilt): the books of objects, messages in
// Unity's order, frames, scene loads. Internal: only the host (player/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static readonly List<string> records = new List<string>();
		static int orderCounter;
		static bool loading;
		internal static bool buildingPrefabs;
		internal static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
		internal static readonly List<Exception> errors = new List<Exception>();
		internal static AsyncOperation pendingLoad;
		internal static bool quit;
		internal static Action<string> missingScene;
		static void PrintMissing(string name) { Console.WriteLine("no scene " + name + " is built"); }

		internal static int NextOrder() { return ++orderCounter; }

		internal static void Reset()
		{
			objects.Clear(); pendingAwake.Clear(); destroys.Clear(); scenes.Clear(); records.Clear(); errors.Clear();
			executionOrder.Clear();
			pendingLoad = null; quit = false; loading = false; buildingPrefabs = false; missingScene = PrintMissing;
			Time.Reset(); Input.Reset(); Physics.Reset();
			Application.Reset(); PlayerPrefs.DeleteAll();
			AudioListener.volume = 1f; AudioListener.pause = false; Random.seed = 1;
		}

		internal static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g.inScene).ToList(); }

		internal static void Record(string line) { records.Add(line); }
		internal static List<string> TakeRecords() { var r = records.ToList(); records.Clear(); return r; }

		internal static void Report(Exception e, Object context)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			errors.Add(e);
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + (context != null ? " (" + context.name + ")" : "") + "\n" + e.StackTrace);
		}

		// Builds the prefabs of a scene: objects made inside get no messages and are not found.
		internal static T Prefab<T>(Func<T> make)
		{
			var was = buildingPrefabs;
			buildingPrefabs = true;
			try { return make(); } finally { buildingPrefabs = was; }
		}

		static int Order(Behaviour b)
		{
			int o;
			return executionOrder.TryGetValue(b.GetType(), out o) ? o : 0;
		}

		static MethodInfo Message(Type type, string name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!messageCache.TryGetValue(type, out cache)) messageCache[type] = cache = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!cache.TryGetValue(name, out m))
			{
				for (var t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
				cache[name] = m;
			}
			return m;
		}


		internal static void Send(Behaviour b, string name, object arg = null)
		{
			var m = Message(b.GetType(), name);
			if (m == null || b.destroyed) return;
			try
			{
				var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (Exception e) { Report(e, b); }
		}

		// Engine-side hooks of built-in components: Selectable, Toggle and the like override these.
		static void Awake(Behaviour b)
		{
			b.awoken = true;
			Send(b, "Awake");
		}

		internal static void ComponentAdded(Component c)
		{
			var b = c as Behaviour;
			if (b == null || !c.gameObject.inScene) return;
			if (loading) { pendingAwake.Add(b); return; }
			if (c.gameObject.activeInHierarchy)
			{
				Awake(b);
				if (b.isActiveAndEnabled) Enable(b);
			}
		}

		// A copy made by Instantiate enters the scene: its behaviours wake as the scene's would.
		internal static void Adopt(GameObject root)
		{
			var list = root.Behaviours();
			if (loading) { pendingAwake.AddRange(list); return; }
			foreach (var b in list.OrderBy(Order))
				if (!b.destroyed && b.gameObject.activeInHierarchy && !b.awoken)
				{
					Awake(b);
					if (b.isActiveAndEnabled) Enable(b);
				}
		}

		static void Enable(Behaviour b)
		{
			if (b.enabledCalled || b.destroyed) return;
			b.enabledCalled = true;
			Send(b, "OnEnable");
		}

		static void Disable(Behaviour b)
		{
			if (!b.enabledCalled) return;
			b.enabledCalled = false;
			Send(b, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b, bool was)
		{
			if (!b.gameObject.inScene || loading || !b.awoken) return;
			if (b.isActiveAndEnabled && !was) Enable(b);
			else if (!b.isActiveAndEnabled && was) Disable(b);
		}

		internal static void ActivationChanged(GameObject go, Dictionary<Behaviour, bool> was)
		{
			if (!go.inScene || loading) return;
			foreach (var b in go.Behaviours())
			{
				if (!b.gameObject.activeInHierarchy)
				{
					if (b is MonoBehaviour mb) mb.StopAllCoroutines();
					bool w;
					if (was.TryGetValue(b, out w) && w) Disable(b);
					continue;
				}
				if (!b.awoken) Awake(b);
				if (b.isActiveAndEnabled) Enable(b);
			}
		}

		internal static void QueueDestroy(Object obj, float at) { destroys.Add(new KeyValuePair<Object, float>(obj, at)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToList()) DestroyComponent(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			if (obj is Component comp)
			{
				// Destroying a Transform here destroys its whole GameObject; Unity refuses this
				// and logs an error instead.
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var b = c as Behaviour;
			if (b != null)
			{
				if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
				Disable(b);
				Send(b, "OnDestroy");
			}
			c.destroyed = true;
			Physics.Forget(c as Collider);
		}

		static List<Behaviour> Live()
		{
			return objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>()
				.Where(b => !b.destroyed && b.isActiveAndEnabled).OrderBy(Order).ToList();
		}

		static void Each(List<Behaviour> list, string message)
		{
			foreach (var b in list)
				if (!b.destroyed && b.isActiveAndEnabled && b.started) Send(b, message);
		}

		// One frame, in Unity's order.
		internal static void Step()
		{
			Time.Advance();
			Input.BeginFrame();
			for (var pending = Live().Where(b => !b.started).ToList(); pending.Count > 0; pending = Live().Where(b => !b.started).ToList())
				foreach (var b in pending)
				{
					if (b.destroyed || !b.isActiveAndEnabled || b.started) continue;
					b.started = true;
					Send(b, "Start");
				}
			var live = Live();
			// FixedUpdate and the physics step run exactly once per frame here, whereas Unity runs
			// them as many times as its fixed timestep fits into the elapsed time, possibly zero.
			Each(live, "FixedUpdate");
			Physics.Simulate();
			Each(live, "Update");
			foreach (var mb in live.OfType<MonoBehaviour>().Where(m => m.started))
			{
				foreach (var inv in mb.invokes.Where(i => i.Value <= Time.time + 1e-4f).ToList())
				{
					mb.invokes.Remove(inv);
					var m = mb.GetType().GetMethod(inv.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					try { m?.Invoke(mb, null); } catch (Exception e) { Report(e, mb); }
				}
				foreach (var co in mb.coroutines.ToList())
					if (co.Ready()) co.Step();
			}
			Each(Live(), "LateUpdate");
			// OnGUI is sent once per frame; Unity sends it several times a frame, once per GUI
			// event such as layout and repaint.
			Each(Live(), "OnGUI");
			GUI.EndFrame();
			foreach (var d in destroys.Where(d => d.Value <= Time.time + 1e-4f).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingLoad != null && pendingLoad.allowSceneActivation) Load(pendingLoad);
		}

		static void Load(AsyncOperation op)
		{
			pendingLoad = null;
			Action builder;
			if (!scenes.TryGetValue(op.scene, out builder))
			{
				missingScene(op.scene);
				return;
			}
			foreach (var go in objects.Where(g => g.transform.parent == null && g.inScene && !g.keepOnLoad).ToList()) DestroyNow(go);
			// Pending timed destroys are all dropped on a load, including those aimed at objects
			// kept across loads, which Unity would still destroy when their time comes.
			destroys.Clear();
			Application.loadedLevel = op.scene;
			loading = true;
			var first = orderCounter;
			try { builder(); }
			catch (Exception e) { Report(e, null); }
			finally { loading = false; }
			foreach (var c in objects.Where(g => g.order > first).SelectMany(g => g.components).ToList()) SceneFields.FillDefaults(c);
			var awake = pendingAwake.ToList();
			pendingAwake.Clear();
			foreach (var b in awake.OrderBy(Order))
				if (!b.destroyed && b.gameObject.activeInHierarchy && !b.awoken)
				{
					Awake(b);
					if (b.isActiveAndEnabled) Enable(b);
				}
			op.done = true;
		}

		// Loads a scene now (the host's first scene, a test's scene).
		internal static void LoadNow(string scene) { Load(new AsyncOperation { scene = scene }); }

		internal static AsyncOperation RequestLoad(string scene)
		{
			pendingLoad = new AsyncOperation { scene = scene };
			return pendingLoad;
		}

		internal static void Broadcast(string message, object arg = null)
		{
			foreach (var b in objects.Where(g => g.inScene).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
				if (b.awoken && !b.destroyed) Send(b, message, arg);
		}


		internal static void Quit()
		{
			if (quit) return;
			quit = true;
			Broadcast("OnApplicationQuit");
		}
	}
}
