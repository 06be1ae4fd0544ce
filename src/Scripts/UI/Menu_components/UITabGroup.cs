using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    /// <summary>
    /// Reference: https://docs.unity3d.com/ScriptReference/UI.ToggleGroup
    /// A component that represents a group of UITabControl. Only one
    /// UITabControl of the group is on at a time.
    /// </summary>
    public class UITabGroup : UIBehaviour
    {
        [SerializeField] 
        private bool AllowSwitchOff;

        public bool allowSwitchOff
        {
            get { return AllowSwitchOff; }
            set { AllowSwitchOff = value; }
        }

        private List<UITabControl> Tabs = new List<UITabControl>();

        protected UITabGroup()
        {
        }

        /// <summary>
        /// Return ctive Tab to know tab state
        /// </summary>
        /// <returns></returns>
        public IEnumerable<UITabControl> ActiveTabs()
        {
            return Tabs.Where(x => x.isOn);
        }

        /// <summary>
        /// Any tab state true
        /// </summary>
        /// <returns></returns>
        public bool AnyTabsOn()
        {
            return Tabs.Find(x => x.isOn) != null;
        }

        /// <summary>
        /// Called when any tab is on
        /// </summary>
        /// <param name="tab">Tab on</param>
        public void NotifyTabOn(UITabControl tab)
        {
            ValidateTabsInGroup(tab);
            for (int i = 0; i < Tabs.Count(); i++ )
            {
                if (Tabs[i] == tab)
                {
                    continue;
                }
                Tabs[i].isOn = false;
            }
        }
        
        /// <summary>
        /// Add new Tab to group
        /// </summary>
        public void RegisterTab(UITabControl tab)
        {
            if (!Tabs.Contains(tab))
            {
                Tabs.Add(tab);
            }
        }

        /// <summary>
        /// Set all Tabs off
        /// </summary>
        public void SetAllTabsOff()
        {
            bool oldAllowSwitchOff = AllowSwitchOff;
            AllowSwitchOff = true;

            for (int i = 0; i < Tabs.Count(); i++)
            {
                Tabs[i].isOn = false;
            }

            AllowSwitchOff = oldAllowSwitchOff;
        }

        /// <summary>
        /// Unregister Tab from group
        /// </summary>
        /// <param name="tab"></param>
        public void UnregisterTab(UITabControl tab)
        {
            if (Tabs.Contains(tab))
            {
                Tabs.Remove(tab);
            }
        }

        /// <summary>
        /// Test if the tab selected is part of the group
        /// </summary>
        /// <param name="tab"></param>
        void ValidateTabsInGroup(UITabControl tab)
        {
            if (tab == null || !Tabs.Contains(tab))
                throw new ArgumentException(String.Format("tab {0} is not part of tabGroup {1}", new object[] { tab, this }));
        }
    }

}
