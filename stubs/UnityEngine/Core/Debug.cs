// Stand-in for UnityEngine.Debug, Random and PlayerPrefs (Unity engine API, not rebuilt): log to standard error,
// a seeded random source, preferences in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Debug
	{
		/// <summary>
		/// Always true here; Unity gives false in release builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public sealed class Random
	{
		internal static System.Random source = new System.Random(1);
		public static int seed { set { source = new System.Random(value); } }
		public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
	}

	public sealed class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only, unlike Unity, which saves preferences to disk across runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int i ? i : 0; }
		public static void DeleteAll() { values.Clear(); }
	}
}
