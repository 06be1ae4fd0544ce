// Stand-in for UnityEngine.UI.Slider (Unity engine API, not rebuilt): a value clamped to its range (rounded
// with wholeNumbers) that tells onValueChanged when it changes; no handle or fill is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
			public SliderEvent() { }
		}

		[SerializeField] float m_MinValue = 0f;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		protected Slider() { }

		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// As Unity on enable: the stored value is brought into range without telling the listeners.
		protected override void OnEnable()
		{
			base.OnEnable();
			Set(m_Value, false);
		}

		float Clamp(float input)
		{
			var v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			return m_WholeNumbers ? Mathf.Round(v) : v;
		}

		void Set(float input, bool sendCallback)
		{
			var v = Clamp(input);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
	}
}
