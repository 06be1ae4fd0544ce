/*
 * Plays a list of tracks as one coroutine: Begin is called on each, then every frame each track is
 * evaluated at the elapsed time, or mirrored for reverse, until the longest track's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// A set of tracks played together, frame by frame, until the longest ends
	/// </summary>
	public class UIAnimation
	{
		protected List<UIAnimationTrack> Tracks = new List<UIAnimationTrack>();

		public void Add(UIAnimationTrack track)
		{
			Tracks.Add(track);
		}

		public IEnumerator Play()
		{
			return Run(false);
		}

		public IEnumerator PlayReverse()
		{
			return Run(true);
		}

		protected IEnumerator Run(bool reverse)
		{
			float length = 0;

			foreach (var track in Tracks)
			{
				track.Begin();
				length = Mathf.Max(length, track.Length);
			}

			for (float time = 0; time < length; time += Time.deltaTime)
			{
				foreach (var track in Tracks)
				{
					// In reverse the time is mirrored, e.g. with a length of 1 at time 0.25 every
					// track is evaluated at 0.75.
					track.Apply(track.Evaluate(reverse ? length - time : time));
				}

				yield return null;
			}

			// The loop stops before time reaches length, so this pass snaps each track to its end
			// value: length going forward, 0 in reverse.
			foreach (var track in Tracks)
			{
				track.Apply(track.Evaluate(reverse ? 0 : length));
			}
		}
	}
}
