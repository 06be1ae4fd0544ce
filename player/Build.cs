// Helpers for the scene builders: objects, UI widgets and blank placeholder art, made as a scene file holds them.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
	public static GameObject Obj(string name, Transform parent = null, string tag = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		if (tag != null) go.tag = tag;
		return go;
	}

	public static GameObject Ui(string name, Transform parent = null)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
	public static T Ui<T>(string name, Transform parent) where T : Component { return Ui(name, parent).AddComponent<T>(); }

	public static Text Text(string name, Transform parent, string text = "")
	{
		var label = Ui<Text>(name, parent);
		label.text = text;
		return label;
	}

	public static Image Image(string name, Transform parent, string sprite = null)
	{
		var image = Ui<Image>(name, parent);
		if (sprite != null) image.sprite = Sprite(sprite);
		return image;
	}

	// A button wired as the scene would wire it: its OnClick calls the method on the target.
	public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
	{
		var button = Ui<Button>(name, parent);
		if (target != null) button.onClick.AddPersistentListener(target, method, args);
		return button;
	}

	public static Sprite Sprite(string name) { return new Sprite { name = name }; }
	public static AudioClip Clip(string name, float length = 1f) { return new AudioClip { name = name, length = length }; }
	public static Material Material(string name) { return new Material { name = name }; }

	// A prefab: made outside the scene, it gets no messages until a copy is instantiated.
	public static T Prefab<T>(Func<T> make) { return Engine.Prefab(make); }
}
