/*
 * Keeps a static stack of scene names that survives scene loads. LoadLevel pushes the current
 * scene by default. GoBack pops and loads the newest entry, or Home when the stack is empty.
 * PopRoot empties the stack and then loads Home.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Loader
{
	private const string Root = "Home";

	private static List<string> history = new List<string>();

	public static void LoadLevel(string scene)
	{
		LoadLevel(scene, true);
	}

	// push: remember the current scene, so that GoBack returns to it.
	public static void LoadLevel(string scene, bool push)
	{
		if (push)
		{
			history.Add(Application.loadedLevelName);
		}

		Application.LoadLevel(scene);
	}

	public static void GoBack()
	{
		if (history.Count == 0)
		{
			Application.LoadLevel(Root);
			return;
		}

		string scene = history[history.Count - 1];
		history.RemoveAt(history.Count - 1);
		Application.LoadLevel(scene);
	}

	public static void PopRoot()
	{
		history.Clear();
		Application.LoadLevel(Root);
	}

	public static void Reload()
	{
		Application.LoadLevel(Application.loadedLevelName);
	}

	public static void MuteUI(bool mute)
	{
		// Only canvases that are active now are touched, so canvases loaded later keep their own
		// volume.
		foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
		{
			AudioSource source = canvas.GetComponent<AudioSource>();

			if (source != null)
			{
				source.volume = mute ? 0f : 1f;
			}
		}
	}
}
