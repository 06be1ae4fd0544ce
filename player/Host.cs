// The host's part of the Unity player: it registers the scene builders, loads the first scene, steps the frames
// and carries the typed commands to the engine stand-in. Program.cs reads them from standard input; the tests
// call Execute directly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
	public Host(string dataDir = null, string device = null)
	{
		// Engine, services, time server, static fields and assets are all made fresh. Scenes are
		// registered last, once the assets exist.
		Engine.Reset();
		Services.Reset();
		TimeServer.Start();
		ResetStatics();
		GameAssets.Reset();
		if (dataDir != null) Application.dataPath = System.IO.Path.GetFullPath(dataDir);
		if (device != null) SystemInfo.deviceModel = device;
		foreach (var pair in Scenes.Builders) Engine.RegisterScene(pair.Key, pair.Value);
		// Execution orders are copied key by key into Engine.executionOrder.
		foreach (var pair in Scenes.ExecutionOrder) Engine.executionOrder[pair.Key] = pair.Value;
	}

	// A new run starts as a new process would: the game's static fields are set anew.
	static void ResetStatics()
	{
		var game = typeof(Loader).Assembly;
		// Collects the types of the assembly holding Loader. Closed generic base types are added
		// as well, because GetTypes lists only open generic definitions, which are skipped.
		var types = game.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
		types.AddRange(game.GetTypes().SelectMany(t => Bases(t)).Where(t => t.IsGenericType && !t.ContainsGenericParameters && t.Assembly == game).Distinct());
		foreach (var type in types)
		{
			foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			if (type.TypeInitializer == null) continue;
			// Runs the type initializer again through a dynamic method that skips visibility
			// checks. This re-executes the static constructor even though the runtime has already
			// run it once.
			var run = new DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
			var il = run.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)run.CreateDelegate(typeof(Action)))();
		}
	}

	static IEnumerable<Type> Bases(Type t)
	{
		for (var b = t.BaseType; b != null; b = b.BaseType) yield return b;
	}

	public bool Quit { get { return Engine.quit; } }
	public string Scene { get { return Application.loadedLevelName; } }

	public void Load(string scene) { Engine.LoadNow(scene); }

	public void Frames(int count)
	{
		// Stepping stops early once the engine has quit.
		for (var i = 0; i < count && !Engine.quit; i++) Engine.Step();
	}

	// One typed command; answers what the player prints for it.
	public string Execute(string line)
	{
		// A null separator splits on any whitespace, and empty entries are dropped.
		var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		try
		{
			switch (words[0])
			{
				case "frames": Frames(int.Parse(words[1])); return "";
				// The frame count is seconds divided by Time.frameSeconds, rounded. For example,
				// 1.5 s at 0.02 s per frame gives 75 frames.
				case "seconds": Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.frameSeconds)); return "";
				// The whole rest of the line is the path, so paths with spaces are kept.
				case "click": return Click(Rest(line, 1));
				// The path is every word between the command and the last word, rejoined with
				// single spaces. The last word is the value, read with the invariant culture.
				case "slider": return Slide(string.Join(" ", words.Skip(1).Take(words.Length - 2)), float.Parse(words.Last(), CultureInfo.InvariantCulture));
				// The key name is parsed ignoring case. Only the word "down" presses the key; any
				// other word releases it.
				case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words[2] == "down"); return "";
				case "touch": Touch(words[1]); return "";
				case "tap":
					// A tap is set, then one frame is stepped so the GUI can consume it.
					GUI.tap = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
					Frames(1);
					return "";
				case "show": return Show();
				case "load": Load(words[1]); return "";
				case "friend": Friend(words); return "";
				case "quit": Engine.Quit(); return "";
			}
			return "error: unknown command " + words[0];
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			return "error: " + line.Trim() + ": " + e.Message;
		}
	}

	static string Rest(string line, int skip)
	{
		var rest = line.Trim();
		// Skips words one at a time. If a word has no following space, IndexOf gives -1 and
		// Substring(0) keeps the whole text, so "click" alone yields "click".
		for (var i = 0; i < skip; i++) rest = rest.Substring(rest.IndexOf(' ') + 1).TrimStart();
		return rest;
	}

	// A Facebook friend of the local user, with an account on the game's server that holds their cup levels.
	static void Friend(string[] words)
	{
		// Words are id, name, then pairs such as Cup01=3. The cup name is normalized through the
		// enum, and the level is re-printed, so "007" is stored as "7". A repeated cup makes
		// ToDictionary throw ArgumentException.
		var levels = words.Skip(3).Select(w => w.Split('=')).ToDictionary(p => ((UI.Cup)Enum.Parse(typeof(UI.Cup), p[0])).ToString(), p => int.Parse(p[1]).ToString());
		FB.AddFriend(words[1], words[2]);
		// The friend's id is passed as all three account arguments.
		var account = GameServer.AddAccount(words[1], words[1], words[1]);
		foreach (var pair in levels) account.Data[pair.Key] = pair.Value;
	}

	/// <summary>
	/// Fingers persist across touch commands so their order can be kept.
	/// </summary>
	List<Vector2> fingers = new List<Vector2>();

	void Touch(string where)
	{
		// Left and right touches sit at a quarter and three quarters of the screen width, at mid
		// height.
		var left = new Vector2(Screen.width / 4f, Screen.height / 2f);
		var right = new Vector2(Screen.width * 3 / 4f, Screen.height / 2f);
		var wanted = new List<Vector2>();
		if (where == "left" || where == "both") wanted.Add(left);
		if (where == "right" || where == "both") wanted.Add(right);
		// "none" leaves the wanted list empty and lifts every finger.
		if (wanted.Count == 0 && where != "none") throw new ArgumentException("touch left|right|both|none");
		// A finger already on the screen stays first; one put down now comes after it.
		fingers = fingers.Where(wanted.Contains).Concat(wanted.Where(f => !fingers.Contains(f))).ToList();
		Input.SetFingers(fingers);
	}

	public static GameObject Find(string path)
	{
		// Only active objects can be found, and the first one whose path matches wins.
		return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && Path(g.transform) == path);
	}

	// Names from the root joined by '/'; the second and later active siblings of one name get "#2", "#3"...
	public static string Path(Transform t)
	{
		var name = t.gameObject.name;
		if (t.parent != null)
		{
			// Only active siblings count as twins. Three active "Heart" siblings become Heart,
			// Heart#2 and Heart#3, while an inactive one gets index -1 and no suffix.
			var twins = t.parent.Cast<Transform>().Where(c => c.gameObject.name == name && c.gameObject.activeSelf).ToList();
			var index = twins.IndexOf(t);
			if (index > 0) name += "#" + (index + 1);
		}
		return t.parent == null ? name : Path(t.parent) + "/" + name;
	}

	string Click(string path)
	{
		var go = Find(path);
		if (go == null) return "error: nothing active at " + path;
		// A null result from UIEvents.Click means the object had nothing clickable.
		return UIEvents.Click(go) == null ? "error: nothing to click at " + path : "";
	}

	string Slide(string path, float value)
	{
		// Find may return null, so the null-conditional operator turns that into a missing slider.
		var slider = Find(path)?.GetComponent<Slider>();
		if (slider == null) return "error: no slider at " + path;
		slider.value = value;
		return "";
	}

	public string Show()
	{
		var text = new StringBuilder();
		text.AppendLine("scene: " + Application.loadedLevelName);
		// Ordinal ordering by path gives the same output order on every run.
		foreach (var go in Engine.SceneObjects().Where(g => g.activeInHierarchy).OrderBy(g => Path(g.transform), StringComparer.Ordinal))
		{
			var path = Path(go.transform);
			var label = go.GetComponent<Text>();
			if (label != null && label.enabled) text.AppendLine(path + ": " + label.text);
			var image = go.GetComponent<Image>();
			// Images are listed only when enabled and given a sprite, shown by sprite name in
			// parentheses.
			if (image != null && image.enabled && image.sprite != null) text.AppendLine(path + ": (" + image.sprite.name + ")");
			var button = go.GetComponent<Button>();
			if (button != null) text.AppendLine(path + " " + (button.IsInteractable() ? "[on]" : "[off]"));
			var toggle = go.GetComponent<Toggle>();
			// Toggles show their interactable state and then whether they are on.
			if (toggle != null) text.AppendLine(path + " " + (toggle.IsInteractable() ? "[on]" : "[off]") + " " + (toggle.isOn ? "on" : "off"));
		}
		foreach (var line in GUI.drawn) text.AppendLine("gui " + line);
		foreach (var line in Engine.TakeRecords()) text.AppendLine("> " + line);
		// TrimEnd drops the newline after the last line.
		return text.ToString().TrimEnd();
	}
}
