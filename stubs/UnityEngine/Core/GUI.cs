// Stand-in for Unity's IMGUI (GUI, GUIStyle; the renderer is not rebuilt): a button is pressed when the host
// tapped inside its rect that frame; what was drawn last frame is kept for the host to list.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUIStyle
	{
	}

	public class GUI
	{
		internal static Vector2? tap;
		internal static List<string> drawing = new List<string>();
		internal static List<string> drawn = new List<string>();

		public static bool Button(Rect position, string text) { return Button(position, text, null); }
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			drawing.Add("button \"" + text + "\" at " + position.x + " " + position.y + " " + position.width + " " + position.height);
			return tap.HasValue && position.Contains(tap.Value);
		}
		public static void Label(Rect position, string text) { drawing.Add("label \"" + text + "\""); }
		public static void DrawTexture(Rect position, Texture image) { }

		internal static void EndFrame()
		{
			tap = null;
			if (drawing.Count > 0 || drawn.Count > 0) { drawn = drawing; drawing = new List<string>(); }
		}
	}
}
