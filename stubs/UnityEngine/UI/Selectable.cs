// Stand-in for UnityEngine.UI Selectable, Button and ColorBlock (Unity engine API, not rebuilt): interactable
// state (with CanvasGroups above), the target graphic, and a click that runs onClick; no colour transitions.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		[SerializeField] Color m_NormalColor, m_HighlightedColor, m_PressedColor, m_DisabledColor;
		[SerializeField] float m_ColorMultiplier, m_FadeDuration;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
		public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color(1f, 1f, 1f, 1f),
					highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
					pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
					disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
					colorMultiplier = 1f,
					fadeDuration = 0.1f
				};
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;

		protected Selectable() { }

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

		// As Unity: a Selectable with no target graphic takes the Graphic on its own object.
		protected override void Awake()
		{
			base.Awake();
			if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}

		/// <summary>
		/// Unity's Selectable also adds itself to its list of selectables here and updates its
		/// transition state on enable and disable; this stub only calls base.
		/// </summary>
		protected override void OnEnable() { base.OnEnable(); }
		protected override void OnDisable() { base.OnDisable(); }

		// Interactable, and no CanvasGroup on this object or above it forbids interaction.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			// Unlike Unity, a CanvasGroup with ignoreParentGroups set does not stop this walk, so
			// the groups above it still count.
			for (var t = transform; t != null; t = t.parent)
				foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
					if (!g.interactable) return false;
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
			public ButtonClickedEvent() { }
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		protected Button() { }

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}
	}
}
