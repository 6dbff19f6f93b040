/*
 * Shows the engineering settings, filled from the app's settings in OnLoadContent and written back
 * in OnNavigatedFrom, which then saves them. The access server is handled apart from the rest. It
 * changes at once, either through SecretServerEditPage or by picking an entry in the server list,
 * so OnNavigatedFrom never writes it.
 */
#region

using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Application;

#endregion

namespace Alrovia.UI.Settings.Secret
{
    /// <summary>
    /// The secret (engineering) settings on the app's settings: the access server (edited on its own page, or taken
    /// from the server list), the MViewer, the logger, the navigation simulation and the location provider; and the
    /// S4A server and Kontagent pages. What they set is saved in the app's settings file.
    /// </summary>
    public partial class SecretSettingsMainPage : AlroviaPhonePage
    {
        #region private

        private const string S4AServerSettingsPage = "/Alrovia.UI;component/Settings/Secret/SecretS4AServerSettings.xaml";
        private const string KontagentSettingsPage = "/Alrovia.UI;component/Settings/Secret/SecretKontagentSettingsPage.xaml";

        #endregion

        #region Constructor

        public SecretSettingsMainPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrided Methods

        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);

            // Coming back by the back key means a page opened from here may have changed the
            // settings, so they are saved before the fields are filled again.
            if (e.NavigationMode == NavigationMode.Back)
            {
                // back from a page that changed some
                AlroviaApplication.Current.SaveToLocalAsync();
            }

            AppSettings settings = AlroviaApplication.Current.Settings;
            txbAccessServer.Text = GetServerText(settings.AccessServer);
            // The list is rebuilt on every load, so it has to be cleared first or each return
            // would repeat the entries. Item order must stay the same as ServerList, because
            // OnServerList_SelectionChanged reads the entry by the same index.
            ServerListBox.Items.Clear();
            foreach (Server server in settings.ServerList)
            {
                ServerListBox.Items.Add(GetServerText(server));
            }
            txtMViewerAddress.Text = settings.MViewer.Address;
            checkboxLogger.IsChecked = settings.IsLoggerEnabled;
            checkboxSimulateNav.IsChecked = settings.IsSimulatingNavigationEnabled;
            checkboxMViewer.IsChecked = settings.IsMViewerEnabled;

            LocationTypePanel.Children.Clear();
            // Adds one radio button per enum value, and its Tag holds the value that
            // OnNavigatedFrom reads back. Only the value equal to settings.LocationType starts
            // checked.
            foreach (AppSettings.LocationProviderType type in Enum.GetValues(typeof(AppSettings.LocationProviderType)))
            {
                LocationTypePanel.Children.Add(new RadioButton() { Content = type.ToString(), Tag = type, IsChecked = type == settings.LocationType });
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            AppSettings settings = AlroviaApplication.Current.Settings;
            settings.MViewer.Address = txtMViewerAddress.Text;
            settings.IsLoggerEnabled = checkboxLogger.IsChecked == true;
            settings.IsSimulatingNavigationEnabled = checkboxSimulateNav.IsChecked == true;
            settings.IsMViewerEnabled = checkboxMViewer.IsChecked == true;
            // The cast in the foreach expects the panel to hold only radio buttons. If none is
            // checked, LocationType keeps its old value.
            foreach (RadioButton button in LocationTypePanel.Children)
            {
                if (button.IsChecked == true)
                {
                    settings.LocationType = (AppSettings.LocationProviderType)button.Tag;
                }
            }

            // The user object gets the two flags straight away rather than waiting for the next
            // start.
            User.Current.SetLogEnabled(settings.IsLoggerEnabled);
            User.Current.SetSimulateNavEnabled(settings.IsSimulatingNavigationEnabled);
            AlroviaApplication.Current.SaveToLocalAsync();

            base.OnNavigatedFrom(e);
        }

        #endregion

        #region Event Handle

        private void OnAccessServer_Tap(object sender, GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri(PageUri.SecretServerEditPage, UriKind.Relative));
        }

        private void OnServerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A SelectedIndex of -1 means nothing is selected, so that case is skipped.
            if (ServerListBox.SelectedIndex >= 0)
            {
                Server server = AlroviaApplication.Current.Settings.ServerList[ServerListBox.SelectedIndex];
                // A new Server is built from the entry's fields, so the access server and the list
                // entry are separate objects.
                SecretServerEditPage.SetAccessServer(new Server() { Name = server.Name, Address = server.Address, Port = server.Port });
                txbAccessServer.Text = GetServerText(server);
            }
        }

        private void OnS4AServer_Tap(object sender, GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri(S4AServerSettingsPage, UriKind.Relative));
        }

        private void OnKontagent_Tap(object sender, GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri(KontagentSettingsPage, UriKind.Relative));
        }

        #endregion

        private static string GetServerText(Server server)
        {
            return server.Name + " " + server.Address + ":" + server.Port;
        }
    }
}
