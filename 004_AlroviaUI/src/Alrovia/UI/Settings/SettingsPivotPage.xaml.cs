/*
 * Builds the settings pivot. The constructor installs a new SettingsViewModel as the shared
 * Current instance and adds one SettingsPivotItem for each top-level settings item. Gaining or
 * losing the network refreshes every pivot item. On load, the subscription flag is synced with the
 * server once per process, and a pending toast message is shown after the page's entry transition
 * ends. Leaving with the back key pushes all settings to the server.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.UI.Application;
using System.ComponentModel;
using Alrovia.Service.User;
using System.Windows.Navigation;

namespace Alrovia.UI.Settings
{
    public partial class SettingsPivotPage : AlroviaPhonePage
    {
        private string _toastMessage;

        private static bool _isneedSubscriptionSynced;

        public SettingsPivotPage()
        {
            InitializeComponent();

            // Must run before AddPivotItems, which reads SettingsItemList from this instance.
            SettingsViewModel.Current = new SettingsViewModel();

            PivotTitle.Text = StringResource.GetString("IDS_SETTINGS_UPPER");
            AddPivotItems();
        }

        /// <summary>
        /// The handler unsubscribes itself, so each subscription made in OnLoadContent shows the
        /// toast once.
        /// </summary>
        private void SettingsPivotPage_EndTransition(object sender, RoutedEventArgs e)
        {
            ShowToastPrompt(_toastMessage);

            (sender as NavigationInTransition).EndTransition -= (SettingsPivotPage_EndTransition);
        }

        private void AddPivotItems()
        {
            SettingsPivotItem item;
            foreach (SettingsItem settings in SettingsViewModel.Current.SettingsItemList)
            {
                item = new SettingsPivotItem(settings);
                PivotControl.Items.Add(item);
            }

            // The field is static, so all pivot items share one parent reference, and the most
            // recently constructed page wins.
            SettingsPivotItem.ParentPivotPage = this;
        }

        public override void OnGotNetWork(object sender, EventArgs e)
        {
            RefreshAllItems();
            base.OnGotNetWork(sender, e);
        }
        public override void OnLostNetwork(object sender, EventArgs e)
        {
            RefreshAllItems();
            base.OnLostNetwork(sender, e);
        }

        private void RefreshAllItems()
        {
            if (PivotControl != null && PivotControl.Items.Count > 0)
            {
                foreach (var item in PivotControl.Items)
                {
                    SettingsPivotItem settingsPivotItem = item as SettingsPivotItem;
                    if (settingsPivotItem != null)
                    {
                        settingsPivotItem.RefreshItem();
                    }
                }
            }
        }

        public override async void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            HideApplicationBar();
            // The flag is static, so later visits skip both the loading popup and the sync.
            if (!_isneedSubscriptionSynced)
            {
                ShowLoadingPopup();
                await User.Current.SyncIsNeedSubscriptionFlag();
                HideLoadingPopup();
                _isneedSubscriptionSynced = true;
            }

            // When the page has no navigation-in transition, the fetched message is never shown.
            if (SettingsViewModel.Current.FetchToastPromtString(out _toastMessage))
            {
                var transition = TransitionService.GetNavigationInTransition(this);
                if (transition != null)
                {
                    transition.EndTransition += new RoutedEventHandler(SettingsPivotPage_EndTransition);
                }
            }
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            SettingsViewModel.Current.SaveAllToServer();
            base.OnBackKeyPress(e);
        }
    }
}
