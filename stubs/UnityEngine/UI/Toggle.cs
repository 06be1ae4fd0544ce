// Stand-in for UnityEngine.UI Toggle and ToggleGroup (Unity engine API, not rebuilt): on/off state, the group
// keeping one toggle on, onValueChanged, and the checkmark graphic's alpha; no colour transitions.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler, ICanvasElement
	{
		public enum ToggleTransition { None = 0, Fade = 1 }

		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
			public ToggleEvent() { }
		}

		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		[SerializeField] ToggleGroup m_Group;
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;

		protected Toggle() { }

		// Joining a group does not turn its other toggles off (as in Unity 4.6/5.x); turning this one on does.
		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null && IsActive()) m_Group.RegisterToggle(this);
				PlayEffect(true);
			}
		}

		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Group != null && IsActive()) m_Group.RegisterToggle(this);
			PlayEffect(true);
		}

		protected override void OnDisable()
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			base.OnDisable();
		}

		protected override void Start() { PlayEffect(true); }

		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			// In an active group: a toggle turned on turns the others off, and the last one on stays on
			// unless the group allows none (its listeners still hear "on").
			if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
			{
				m_IsOn = true;
				m_Group.NotifyToggleOn(this);
			}
			PlayEffect(toggleTransition == ToggleTransition.None);
			if (sendCallback) onValueChanged.Invoke(m_IsOn);
		}

		void PlayEffect(bool instant)
		{
			if (graphic == null) return;
			graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
		}

		void Flip()
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Flip();
		}

		// Unity rebuilds only in the editor; a player does nothing here.
		public virtual void Rebuild(CanvasUpdate executing) { }
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		[NonSerialized] List<Toggle> m_Toggles = new List<Toggle>();

		protected ToggleGroup() { }

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void NotifyToggleOn(Toggle toggle)
		{
			if (toggle == null || !m_Toggles.Contains(toggle))
				throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
			foreach (var t in m_Toggles.ToArray())
				if (t != toggle) t.isOn = false;
		}

		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }
	}
}
