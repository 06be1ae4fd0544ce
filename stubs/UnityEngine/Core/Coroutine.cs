// Stand-in for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds and AsyncOperation (Unity engine API, not rebuilt).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		readonly float seconds;
		float until = float.NaN;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
		internal void Begin() { until = Time.time + seconds; }
		internal override bool keepWaiting { get { return Time.time < until - 1e-4f; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal bool done;
		public bool allowSceneActivation { get; set; } = true;
		internal override bool keepWaiting { get { return !done; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal override bool keepWaiting { get { return !finished; } }
		internal void Stop() { finished = true; stack.Clear(); owner.coroutines.Remove(this); }

		internal int steppedFrame = -1;

		internal bool Ready()
		{
			if (finished || steppedFrame == Time.frameCount) return false;
			if (waitingOn is YieldInstruction y) return !y.keepWaiting;
			if (waitingOn is WWW w) return w.isDone;
			return true;
		}

		// Runs the routine until its next yield; a nested IEnumerator runs in place.
		internal void Step()
		{
			steppedFrame = Time.frameCount;
			waitingOn = null;
			while (!finished && stack.Count > 0)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Engine.Report(e, owner);
					Stop();
					return;
				}
				if (finished) return;
				if (!more) { stack.Pop(); continue; }
				var current = top.Current;
				if (current is IEnumerator nested) { stack.Push(nested); continue; }
				(current as WaitForSeconds)?.Begin();
				waitingOn = current;
				return;
			}
			if (!finished) Stop();
		}
	}
}
