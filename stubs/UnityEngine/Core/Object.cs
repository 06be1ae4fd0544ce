// Stand-in for UnityEngine.Object (Unity engine API, not rebuilt): names, destroy at frame end, clones, finds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int instances;
		readonly int instanceId = ++instances;
		string _name;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : _name; }
			set { if (this is Component c && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value; else _name = value; }
		}

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public int GetInstanceID() { return instanceId; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return GetInstanceID(); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, Time.time + t);
		}
		/// <summary>
		/// For an object under a parent its whole root is kept here, while Unity warns that only
		/// root objects, or components on them, can be kept.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone.Instantiate(original, position, rotation); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
				.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
			var array = (Object[])Array.CreateInstance(type, found.Count);
			for (var i = 0; i < found.Count; i++) array[i] = found[i];
			return array;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
	}
}
