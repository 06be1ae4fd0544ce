// Stand-in for UnityEngine.UI ContentSizeFitter, BaseVertexEffect, Shadow and Outline (Unity engine API, not
// rebuilt): the settings the scripts make; no layout pass runs and no mesh is modified.
using System;

namespace UnityEngine.UI
{
	public class ContentSizeFitter : EventSystems.UIBehaviour
	{
		public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }

		[SerializeField] FitMode m_HorizontalFit = FitMode.Unconstrained;
		[SerializeField] FitMode m_VerticalFit = FitMode.Unconstrained;

		protected ContentSizeFitter() { }

		public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
		public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
	}

	public abstract class BaseVertexEffect : EventSystems.UIBehaviour
	{
		protected BaseVertexEffect() { }
	}

	public class Shadow : BaseVertexEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);

		protected Shadow() { }

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
		public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
	}

	public class Outline : Shadow
	{
		protected Outline() { }
	}
}
