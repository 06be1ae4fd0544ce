// Stand-in for UnityEngine.MonoBehaviour (Unity engine API, not rebuilt): coroutines, Invoke, print.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

		/// <summary>
		/// Starts even on an inactive object, where Unity refuses and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
		public void CancelInvoke() { invokes.Clear(); }

		public static void print(object message) { Debug.Log(message); }
	}
}
