using UnityEngine;

namespace UI
{
	/// <summary>
	/// One animated value of a child of a UI root, keyed by (time, value) pairs
	/// </summary>
	public abstract class UIAnimationTrack
	{
		protected RectTransform Target;
		protected Keyframe[] Keys;

		protected UIAnimationTrack(RectTransform root, string childPath, Keyframe[] keys)
		{
			Target = string.IsNullOrEmpty(childPath) ? root : root.Find(childPath) as RectTransform;
			Keys = keys;
		}

		/// <summary>
		/// Time of the last key
		/// </summary>
		public float Length
		{
			get
			{
				float length = 0;

				foreach (var key in Keys)
				{
					length = Mathf.Max(length, key.time);
				}

				return length;
			}
		}

		/// <summary>
		/// Value at a time, linear between the keys
		/// </summary>
		public float Evaluate(float time)
		{
			if (time <= Keys[0].time)
			{
				return Keys[0].value;
			}

			for (int i = 1; i < Keys.Length; i++)
			{
				if (time < Keys[i].time)
				{
					float t = (time - Keys[i - 1].time) / (Keys[i].time - Keys[i - 1].time);
					return Mathf.Lerp(Keys[i - 1].value, Keys[i].value, t);
				}
			}

			return Keys[Keys.Length - 1].value;
		}

		/// <summary>
		/// Called when a play starts
		/// </summary>
		public virtual void Begin()
		{
		}

		public abstract void Apply(float value);
	}
}
