#region

using System.Windows;
using System.Windows.Input;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Application;

#endregion

namespace Alrovia.UI.Settings.Secret
{
    /// <summary>
    /// Edits the access server (name, address, port) of the app's settings; the next start reaches the server saved
    /// </summary>
    public partial class SecretServerEditPage : AlroviaPhonePage
    {
        #region Constructor

        public SecretServerEditPage()
        {
            InitializeComponent();

            Loaded += OnServerEditPage_Loaded;
        }

        private void OnServerEditPage_Loaded(object sender, RoutedEventArgs e)
        {
            Server server = AlroviaApplication.Current.Settings.AccessServer;
            txtName.Text = server.Name;
            txtAddress.Text = server.Address;
            txtPort.Text = server.Port;
        }

        #endregion

        #region Event Handle

        private void OnSave_Tap(object sender, GestureEventArgs e)
        {
            SetAccessServer(new Server() { Name = txtName.Text, Address = txtAddress.Text, Port = txtPort.Text });
            NavigationService.GoBack();
        }

        #endregion

        /// <summary>
        /// Makes the server the access server, here or picked from the main page's server list.
        /// </summary>
        internal static void SetAccessServer(Server server)
        {
            // a new server: the service keeps the one it started with until the next start, which syncs what it keeps
            // from the new server afresh (their versions reset): the service locator and server-driven parameters too,
            // whose URLs name the server, and which a start keeps from their files over what the server sends
            AlroviaApplication.Current.Settings.AccessServer = server;
            StorageFolders.CurrentLocale.RemoveStoragedFile(ServiceMapping.ServiceLocatorFile);
            StorageFolders.CurrentLocale.RemoveStoragedFile(ServerDrivenParameter.ServerDrivenFile);
            User.Current.ClearCachesAsync();
        }
    }
}
