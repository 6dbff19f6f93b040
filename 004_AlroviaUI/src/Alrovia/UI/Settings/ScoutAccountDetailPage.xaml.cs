/*
 * Hosts the account detail pivot: the constructor puts a settings item built from the shared
 * SettingsViewModel at the front of the pivot and makes this page its host. Leaving by the back
 * key saves changed user info, and coming back by back navigation rebuilds the account node.
 */
using System.ComponentModel;

using Alrovia.UI.Application;
using Alrovia.Service;

using Microsoft.Phone.Controls;

using System.Windows.Navigation;

namespace Alrovia.UI.Settings
{
    public partial class ScoutAccountDetailPage : AlroviaPhonePage
    {
        private SettingsPivotItem _pivotItem;
        public ScoutAccountDetailPage()
        {
            InitializeComponent();
            PivotTitle.Text = StringResource.GetString("IDS_ACCOUNT_DETAIL");
            this._pivotItem = new SettingsPivotItem(SettingsViewModel.Current.CreateScoutAccountNode());
            PivotControl.Items.Insert(0, this._pivotItem);
            // ParentPivotPage is set through the type, so it is shared by every SettingsPivotItem
            // rather than only this one.
            SettingsPivotItem.ParentPivotPage = this;
            ScoutSubscriptionsItem.ParentPage = this;
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (SettingsViewModel.Current.IsUserInfoChanged)
            {
                SettingsViewModel.Current.SaveUserInfoToServer();
            }
            base.OnBackKeyPress(e);
        }

        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            if (e.NavigationMode == NavigationMode.Back)
            {
                // Rebuilds the node so edits made on a page opened from here show up when the user
                // returns.
                this._pivotItem.SettingsItem = SettingsViewModel.Current.CreateScoutAccountNode();
            }
        }
    }
}
