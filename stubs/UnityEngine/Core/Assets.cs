// Stand-in for Unity's asset types and Resources (Unity engine API, not rebuilt): art, sound and fonts are blank
// placeholders named by their path; a TextAsset reads its file under the game's Resources folder.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { public int width { get; internal set; } = 64; public int height { get; internal set; } = 64; }
	public sealed class Sprite : Object { }
	public class Material : Object { }
	public sealed class Font : Object { }
	public sealed class AudioClip : Object { public float length { get; internal set; } = 1f; }
	public class TextAsset : Object { public string text { get; internal set; } }
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public sealed class Resources
	{
		internal static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset))
			{
				var dir = Path.GetDirectoryName(Path.Combine(folder, path));
				var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			var asset = (Object)Activator.CreateInstance(type == typeof(Object) ? typeof(Texture) : type, true);
			asset.name = path;
			return asset;
		}
	}
}
