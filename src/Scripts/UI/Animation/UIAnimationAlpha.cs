using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Alpha of the target's Graphic, key value = alpha
	/// </summary>
	public class UIAnimationAlpha : UIAnimationTrack
	{
		protected Graphic TargetGraphic;

		public UIAnimationAlpha(RectTransform root, string childPath, params Keyframe[] keys) : base(root, childPath, keys)
		{
			TargetGraphic = Target.GetComponent<Graphic>();
		}

		public override void Apply(float value)
		{
			Color color = TargetGraphic.color;
			color.a = value;
			TargetGraphic.color = color;
		}
	}
}
