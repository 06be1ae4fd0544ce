// Stand-in for Unity's Instantiate (the engine itself is not rebuilt): copies a hierarchy with its components and
// points references inside the copy at the copied parts, as Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Clone
	{
		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform) };

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			// Any other Object, such as a Material or ScriptableObject, comes back as the same
			// instance, unlike Unity, which returns a new copy.
			if (sourceGo == null) return original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<GameObject>();
			var root = Engine.Prefab(() => MakeTree(sourceGo.transform, map, made));
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, c.GetType());
			foreach (var go in made) go.prefab = false;
			root.name = sourceGo.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			Engine.Adopt(root);
			return (Object)map[original];
		}

		static GameObject MakeTree(Transform source, Dictionary<object, object> map, List<GameObject> made)
		{
			var sgo = source.gameObject;
			var go = new GameObject(sgo.name, source is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			made.Add(go);
			go.tag = sgo.tag;
			go.layer = sgo.layer;
			if (!sgo.activeSelf) go.SetActive(false);
			map[sgo] = go;
			map[source] = go.transform;
			CopyFields(source, go.transform, map, source.GetType());
			foreach (var c in sgo.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
				if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
			}
			foreach (var child in source.children)
				MakeTree(child, map, made).transform.SetParent(go.transform, false);
			return go;
		}

		static bool Serialized(FieldInfo f, bool engineType)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (engineType) return true;
			return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, Type type)
		{
			for (var t = type; t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
			{
				var engineType = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, engineType))
					{
						var value = Copy(f.GetValue(from), map, engineType);
						if (value != Skip) f.SetValue(to, value);
					}
			}
			if (from is Transform tf)
			{
				var tt = (Transform)to;
				tt.localPosition = tf.localPosition; tt.localRotation = tf.localRotation; tt.localScale = tf.localScale;
			}
		}

		static object Copy(object value, Dictionary<object, object> map, bool engineType)
		{
			// A null field of a [Serializable] class stays null in the copy; Unity's serializer
			// would give it a new instance instead.
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Object o)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			var type = value.GetType();
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (var i = 0; i < array.Length; i++)
				{
					var item = Copy(array.GetValue(i), map, engineType);
					copy.SetValue(item == Skip ? null : item, i);
				}
				return copy;
			}
			if (value is IDictionary dict && engineType)
			{
				var copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in dict) copy[e.Key] = Copy(e.Value, map, engineType);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list)
				{
					var c = Copy(item, map, engineType);
					copy.Add(c == Skip ? null : c);
				}
				return copy;
			}
			if (type.IsSerializable || type.GetCustomAttribute<SerializableAttribute>() != null)
			{
				var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				// Mapping the original to its copy makes fields that shared one such object share
				// one copy, whereas Unity copies each such field separately.
				map[value] = copy;
				CopyFields(value, copy, map, type);
				return copy;
			}
			return engineType ? value : Skip;
		}

		static readonly object Skip = new object();
	}
}
