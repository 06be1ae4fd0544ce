using UnityEngine;

namespace UI
{
	/// <summary>
	/// Uniform scale of the target, key value = scale
	/// </summary>
	public class UIAnimationScale : UIAnimationTrack
	{
		public UIAnimationScale(RectTransform root, string childPath, params Keyframe[] keys) : base(root, childPath, keys)
		{
		}

		public override void Apply(float value)
		{
			Target.localScale = new Vector3(value, value, value);
		}
	}
}
