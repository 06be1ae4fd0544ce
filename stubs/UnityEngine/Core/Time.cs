// Stand-in for UnityEngine.Time (Unity engine API, not rebuilt): the host steps frames of 1/30 s.
namespace UnityEngine
{
	public sealed class Time
	{
		internal const float frameSeconds = 1f / 30f;
		static float _timeScale = 1f;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Read-only and scaled by timeScale here; Unity's fixedDeltaTime is a settable interval,
		/// 0.02 s by default, that timeScale does not scale.
		/// </summary>
		public static float fixedDeltaTime { get { return frameSeconds * _timeScale; } }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value < 0 ? 0 : value; } }

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = frameSeconds;
			deltaTime = frameSeconds * _timeScale;
			time += deltaTime;
			unscaledTime += frameSeconds;
		}

		internal static void Reset()
		{
			_timeScale = 1f; deltaTime = 0; unscaledDeltaTime = 0; time = 0; unscaledTime = 0; frameCount = 0;
		}
	}
}
