/*
 * Shows an update prompt whose Update button opens the Marketplace detail page for the app's
 * product id. _upgradeType starts as ForceUpgrade, and OnLoadContent replaces it when the
 * "upgradetype" query value is present. A forced upgrade hides Skip, and Back terminates the app.
 * An optional upgrade shows Skip, and both Skip and Back return to the previous page when back
 * history exists.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Alrovia.Foundation;
using Alrovia.Service;

namespace Alrovia.UI.Application
{
    public partial class UpgradePage : AlroviaPhonePage
    {
        /// <summary>
        /// Defaulting to a forced upgrade keeps Skip hidden when no query value is supplied.
        /// </summary>
        private UpgradeType _upgradeType = UpgradeType.ForceUpgrade;

        public UpgradePage()
        {
            InitializeComponent();

            ApplicationTitle.Text = AlroviaApplication.Current.ApplicationName.ToUpper();
            PageTitle.Text = StringResource.GetString("IDS_UPDATE");
            UpdateBtn.Content = StringResource.GetString("IDS_UPDATE");
            SkipBtn.Content = StringResource.GetString("IDS_SKIP");
            string appName = AlroviaApplication.Current.ApplicationName;
            // The message is two resource fragments joined around the application name.
            txbUpdateMessage.Text = StringResource.GetString("IDS_UPGRADE_NEW_VERSION_OF") + appName + StringResource.GetString("IDS_UPGRADE_IS_NOW_AVAILABLE");
            _upgradeType = UpgradeType.ForceUpgrade;

            Loaded += new RoutedEventHandler(OnUpgradePage_Loaded);

        }

        public void OnUpgradePage_Loaded(object sender, RoutedEventArgs e)
        {
            // Skip is sized to half the root visual's rendered width.
            SkipBtn.Width = System.Windows.Application.Current.RootVisual.RenderSize.Width / 2;
            if (_upgradeType == UpgradeType.ForceUpgrade)
            {
                SkipBtn.Visibility = Visibility.Collapsed;
            }
            else
            {
                SkipBtn.Visibility = Visibility.Visible;
            }
        }

        private void GoToMarketplaceForUpgrade()
        {
            MarketplaceDetailTask marketplacetask = new MarketplaceDetailTask();
            marketplacetask.ContentIdentifier = AlroviaApplication.Current.ProductID;
            marketplacetask.Show();
        }

        private void OnUpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            GoToMarketplaceForUpgrade();
        }

        private void OnSkipBtn_Click(object sender, RoutedEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        public override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            string upgratetype;
            if (NavigationContext.QueryString.TryGetValue("upgradetype", out upgratetype))
            {
                // A value that is not numeric makes Convert.ToInt32 throw a FormatException. Any
                // integer is cast to UpgradeType as it is; a value matching neither member makes
                // the Loaded handler show Skip and leaves the back press to base behavior.
                int itype = Convert.ToInt32(upgratetype);
                _upgradeType = (UpgradeType)itype;
            }
            base.OnLoadContent(e);
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            // Cancel the default back action and navigate back explicitly. With no back history
            // nothing is cancelled, so the default back behavior applies.
            if (UpgradeType.OptionalUpgrade == _upgradeType)
            {
                if (NavigationService.CanGoBack)
                {
                    e.Cancel = true;
                    NavigationService.GoBack();
                }
            }
            else if (UpgradeType.ForceUpgrade == _upgradeType)
            {
                // A forced upgrade allows no way back into the app, so Back ends it.
                TerminateApplication();
            }
        }
    }
}
