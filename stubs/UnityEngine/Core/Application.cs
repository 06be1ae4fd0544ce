// Stand-in for UnityEngine.Application, Screen, SystemInfo, DeviceType and RuntimePlatform (Unity engine API,
// not rebuilt): a phone by default; the host sets the data folder and the device.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public sealed class Application
	{
		internal static string loadedLevel = "";
		internal static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");

		public static string loadedLevelName { get { return loadedLevel; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } }
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name); }
		/// <summary>
		/// Unlike Unity's Quit, this does not end the process: it only sets Engine.quit and sends
		/// OnApplicationQuit.
		/// </summary>
		public static void Quit() { Engine.Quit(); }

		internal static void Reset()
		{
			loadedLevel = "";
			platform = RuntimePlatform.Android;
			targetFrameRate = -1;
			SystemInfo.deviceType = DeviceType.Handheld;
			SystemInfo.deviceModel = "Android Phone";
			Screen.width = 1280; Screen.height = 720;
		}
	}

	public sealed class Screen
	{
		/// <summary>
		/// Fixed size set only by the host; Unity reports the real display.
		/// </summary>
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public sealed class SystemInfo
	{
		public static string deviceModel { get; internal set; } = "Android Phone";
		public static DeviceType deviceType { get; internal set; } = DeviceType.Handheld;
		public static string deviceUniqueIdentifier { get; internal set; } = "device-0001";
	}
}
