/*
 * Lazy singleton: the first Instance access finds the scene's T and caches it, searching again
 * once that object is destroyed.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}

			return _instance;
		}
	}
}
