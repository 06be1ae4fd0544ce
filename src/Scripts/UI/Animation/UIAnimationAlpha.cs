using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Alpha of the target's CanvasGroup, or of its Graphic when it has none, key value = alpha
	/// </summary>
	public class UIAnimationAlpha : UIAnimationTrack
	{
		protected CanvasGroup Group;
		protected Graphic TargetGraphic;

		public UIAnimationAlpha(RectTransform root, string childPath, params Keyframe[] keys) : base(root, childPath, keys)
		{
			Group = Target.GetComponent<CanvasGroup>();
			TargetGraphic = Target.GetComponent<Graphic>();
		}

		public override void Apply(float value)
		{
			if (Group != null)
			{
				Group.alpha = value;
			}
			else
			{
				Color color = TargetGraphic.color;
				color.a = value;
				TargetGraphic.color = color;
			}
		}
	}
}
