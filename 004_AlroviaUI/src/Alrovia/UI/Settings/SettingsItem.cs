/*
 * A node of the settings tree: each item carries display text, a control type, the PreferenceItem
 * it edits and its child items, and it works out its shown value and its visibility from that
 * preference each time they are read.
 */
using System;
using System.Collections.Generic;
using Alrovia.Service.User;
using Alrovia.UI.Application;

namespace Alrovia.UI.Settings
{
    public class SettingsItem
    {        
        public int Id { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string DisplayValue
        {
            get
            {
                return SettingsViewModel.GetDisplayValue(this);
            }
        }
        /// <summary>
        /// Items flagged not to display are always hidden; local preferences are otherwise shown;
        /// server preferences are hidden only when their Id is -5000.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                if (Preference.IsDontDisplayInUI)
                {
                    return true;
                }

                if (!Preference.IsFromServer)
                {
                    return false;
                }
                return Preference.Id == -5000;                
            }
        }
        public SettingsControlType ControlType { get; set; }
        public PreferenceItem Preference { get; set; }
        public IList<SettingsItem> Children { get; set; }

        /// <summary>
        /// These defaults keep Children and Preference non-null, so IsHidden and loops over
        /// children work on a fresh item.
        /// </summary>
        public SettingsItem()
        {
            Id = Int32.MaxValue;
            DisplayName = string.Empty;
            ControlType = SettingsControlType.UnClickable;
            Children = new List<SettingsItem>();
            Preference = new PreferenceItem();
        }
    }
}
