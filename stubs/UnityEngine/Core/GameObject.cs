// Stand-in for UnityEngine.GameObject (Unity engine API, not rebuilt): components, active state, tags, layers, finds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		internal bool keepOnLoad;
		internal readonly int order = Engine.NextOrder();
		bool _active = true;
		Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			prefab = Engine.buildingPrefabs;
			var rect = components.Contains(typeof(RectTransform));
			_transform = rect ? new RectTransform() : new Transform();
			Attach(_transform);
			Engine.Register(this);
			foreach (var t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag is set that is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get { return _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}
		internal bool inScene { get { return !destroyed && !_transform.root.gameObject.prefab; } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			var before = Behaviours();
			var was = before.ToDictionary(b => b, b => b.isActiveAndEnabled);
			_active = value;
			Engine.ActivationChanged(this, was);
		}

		internal List<Behaviour> Behaviours()
		{
			var list = new List<Behaviour>();
			Collect(transform, list);
			return list;
		}
		static void Collect(Transform t, List<Behaviour> list)
		{
			list.AddRange(t.gameObject.components.OfType<Behaviour>());
			foreach (var child in t.children) Collect(child, list);
		}

		internal void Attach(Component c)
		{
			c.gameObjectField = this;
			components.Add(c);
		}

		internal void ReplaceTransform(RectTransform rect)
		{
			var old = _transform;
			rect.CopyFrom(old);
			components[components.IndexOf(old)] = rect;
			rect.gameObjectField = this;
			_transform = rect;
			old.destroyed = true;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (!(_transform is RectTransform)) ReplaceTransform(new RectTransform());
				return _transform;
			}
			// Only the first type a RequireComponent attribute names is added here; Unity's
			// attribute can name up to three types, and it adds each one that is missing.
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) && !(_transform is RectTransform)) ReplaceTransform(new RectTransform());
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return _transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _transform.GetComponentsInChildren<T>(false); }
		public bool CompareTag(string tag) { return this.tag == tag; }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var path = name.TrimStart('/');
				var first = path.Split('/')[0];
				foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.name == first && g.activeInHierarchy))
				{
					var rest = path.Substring(first.Length).TrimStart('/');
					var t = rest.Length == 0 ? root.transform : root.transform.Find(rest);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that was never defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
