using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    /// <summary>
    /// Based on Togle component emulate how the pagination work, the input detection work
    /// the same as the Toggle element plus animations to show the content animate.
    /// </summary>
    [AddComponentMenu("UI/Toggle", 35)]
    [RequireComponent(typeof(RectTransform))]
    public class UITabControl : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ToggleTransition
        {
            None,
            Fade
        }

        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public Graphic graphic;
        public Color SelectedColor;
        public UITabView TabView;

        /// <summary>
        /// Group that contains this toggle, only one on each group.
        /// </summary>
        [SerializeField]
        private UITabGroup m_Group;
        public UITabGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (Application.isPlaying)
                {
                    SetToggleGroup(m_Group, true);
                    PlayEffect(true);
                }
            }
        }

        public Toggle.ToggleEvent onValueChanged = new Toggle.ToggleEvent();

        public Toggle.ToggleTransition toggleTransition = Toggle.ToggleTransition.Fade;

        // Whether the toggle is on
        [FormerlySerializedAs("IsActive")]
        [SerializeField]
        [Tooltip("Is the toggle currently on or off?")]
        private bool m_IsOn;
        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        protected UITabControl()
        {
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable())
                return;

            isOn = !isOn;
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
            PlayEffect(true);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }

        /// <summary>
        /// Show or hide the tab content and fade the graphic to the current state
        /// </summary>
        /// <param name="instant"></param>
        void PlayEffect(bool instant)
        {
            ShowTab();
            
            if (graphic == null)
                return;

            if (!Application.isPlaying)
                graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
            else
                graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        /// <summary>
        /// Change the color on the toggle to show where it is located and open the view
        /// </summary>
        void ShowTab()
        {
            if (m_IsOn)
            {
                targetGraphic.color = colors.normalColor;

                if (TabView != null && !TabView.gameObject.activeSelf && Application.isPlaying)
                {
                    TabView.OnShowTab();
                }
            }
            else
            {
                targetGraphic.color = SelectedColor;
                if (TabView != null && TabView.gameObject.activeSelf && Application.isPlaying)
                {
                    TabView.CloseView(null);
                }
            }
        }

        /// <summary>
        /// Rebuild the values
        /// </summary>
        /// <param name="executing"></param>
        public virtual void Rebuild(CanvasUpdate executing)
        {
            if (executing == CanvasUpdate.Prelayout)
                onValueChanged.Invoke(m_IsOn);
        }

        void Set(bool value)
        {
            Set(value, true);
        }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;

            // if we are in a group and set to true, do group logic
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTabsOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyTabOn(this);
                }
            }

            PlayEffect(toggleTransition == Toggle.ToggleTransition.None);


            if (sendCallback)
                onValueChanged.Invoke(m_IsOn);
        }

        /// <summary>
        /// Refresh the animation status or select tab
        /// </summary>
        protected override void Start()
        {
            PlayEffect(true);
        }

        #region helper
        // Sets the given group as the controlling group for this toggle
        void SetToggleGroup(UITabGroup newGroup, bool setMemberValue)
        {
            UITabGroup oldGroup = m_Group;

            if (m_Group != null)
                m_Group.UnregisterTab(this);
            if (setMemberValue)
                m_Group = newGroup;

            if (m_Group != null && IsActive())
                m_Group.RegisterTab(this);

            if (newGroup != null && newGroup != oldGroup && isOn && IsActive())
                m_Group.NotifyTabOn(this);
        }

        #endregion

        #region ICanvasElement
        Transform ICanvasElement.transform
        {
            get { return transform; }
        }

        bool ICanvasElement.IsDestroyed()
        {
            return IsDestroyed();
        }
        #endregion
    }
}
