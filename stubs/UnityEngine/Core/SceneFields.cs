// Stand-in for what Unity's scene serializer leaves in a script's fields (the engine is not rebuilt): a serialized
// string, array, list or [Serializable] class field is never null after a scene loads.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class SceneFields
	{
		internal static void FillDefaults(object target) { Fill(target, 0); }

		static void Fill(object target, int depth)
		{
			// Nesting deeper than seven levels is left null here, while Unity's serializer goes on
			// to a depth limit of 10 and then warns.
			if (depth > 7) return;
			for (var t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) continue;
					var value = f.GetValue(target);
					var type = f.FieldType;
					if (value == null)
					{
						if (type == typeof(string)) value = "";
						else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
						else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) value = Activator.CreateInstance(type);
						else if (Plain(type)) value = Activator.CreateInstance(type, true);
						else continue;
						f.SetValue(target, value);
					}
					if (Plain(type)) Fill(value, depth + 1);
				}
		}

		static bool Plain(Type type)
		{
			return type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type != typeof(string)
				&& !typeof(Delegate).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type)
				&& type.GetCustomAttribute<SerializableAttribute>() != null
				&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}
	}
}
