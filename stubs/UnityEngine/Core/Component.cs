// Stand-in for UnityEngine.Component (Unity engine API, not rebuilt): the part of a GameObject.

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectField;

		public GameObject gameObject { get { return gameObjectField; } }
		public Transform transform { get { return gameObjectField.transform; } }
		public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }

		public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>()
		{
			// Unlike Unity, which passes over components on inactive objects, this walk returns
			// the first match at any level, active or not.
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
		public bool CompareTag(string tag) { return gameObjectField.tag == tag; }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started, enabledCalled;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				var was = isActiveAndEnabled;
				_enabled = value;
				Engine.EnabledChanged(this, was);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && gameObjectField != null && gameObjectField.activeInHierarchy; } }
	}
}
