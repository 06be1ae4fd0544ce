using UnityEngine;

namespace UI
{
	/// <summary>
	/// Moves the target from its anchoredPosition at the start of its first play to Destination,
	/// key value = lerp factor
	/// </summary>
	public class UIAnimationPosition : UIAnimationTrack
	{
		protected Vector2 Destination;
		protected Vector2? Origin;

		public UIAnimationPosition(RectTransform root, string childPath, Vector2 target, params Keyframe[] keys) : base(root, childPath, keys)
		{
			Destination = target;
		}

		public override void Begin()
		{
			Origin = Origin ?? Target.anchoredPosition;
		}

		public override void Apply(float value)
		{
			Target.anchoredPosition = Vector2.Lerp(Origin.Value, Destination, value);
		}
	}
}
