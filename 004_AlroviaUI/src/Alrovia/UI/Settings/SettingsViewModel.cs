using System.Collections.Generic;
using System.Linq;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Application;

namespace Alrovia.UI.Settings
{
    /// <summary>
    /// The settings of the user as items: the route settings (route style and avoids) and the audio settings,
    /// made from the user's preference items
    /// </summary>
    public class SettingsViewModel : ViewModel
    {
        private static SettingsViewModel _current = null;

        /// <summary>
        /// The settings shown last; made from the preferences when none was
        /// </summary>
        public static SettingsViewModel Current
        {
            get
            {
                if (null == _current)
                {
                    _current = new SettingsViewModel();
                }
                return _current;
            }
            set { _current = value; }
        }

        public SettingsItem RouteSettingsItem { get; private set; }

        public SettingsItem AudioSettingsItem { get; private set; }

        public SettingsViewModel()
        {
            UpdateSettingNodes();
            _current = this;
        }

        /// <summary>
        /// Makes the items again from the user's preference items
        /// </summary>
        public void UpdateSettingNodes()
        {
            UserPreference preferences = User.Current.Preferences;

            RouteSettingsItem = new SettingsItem() { Id = PreferenceItemId.prefRouteSettingsAndAvoid, ControlType = SettingsControlType.GroupLabel };
            foreach (int id in new int[] { PreferenceItemId.prefRouteSettingId, PreferenceItemId.prefAvoidId })
            {
                PreferenceItem preference = preferences.GetPreferenceItem(id);
                if (null != preference)
                {
                    RouteSettingsItem.Children.Add(new SettingsItem() { Id = id, Preference = preference });
                }
            }

            AudioSettingsItem = new SettingsItem() { Id = PreferenceItemId.prefGroupAudio, ControlType = SettingsControlType.GroupLabel };
            PreferenceCategory audio;
            if (preferences.CategoryMap.TryGetValue(PreferenceItemId.prefGroupAudio, out audio))
            {
                foreach (PreferenceItem preference in audio.Items)
                {
                    AudioSettingsItem.Children.Add(new SettingsItem() { Id = preference.Id, Preference = preference });
                }
            }
        }

        /// <summary>
        /// What an item shows as its value: its preference's current value, or its children's joined
        /// </summary>
        public static string GetDisplayValue(SettingsItem item)
        {
            if (item.Children.Count > 0)
            {
                IEnumerable<string> names = from child in item.Children where !child.IsHidden select child.Preference.CurrentDisplayName;
                return string.Join(", ", names.ToArray());
            }
            return item.Preference.CurrentDisplayName ?? string.Empty;
        }
    }
}
