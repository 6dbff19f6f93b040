/*
 * Lets the user choose which Kontagent settings the app uses. On load it shows the sender id and
 * mirrors the stored QA-key and test-server flags in the radio buttons and checkbox. Tapping save
 * writes both controls back to the application settings and navigates back.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using KontagentLib;
using Alrovia.UI.Application;

#endregion

namespace Alrovia.UI.Settings.Secret
{
    public partial class SecretKontagentSettingsPage : AlroviaPhonePage
    {
        #region private

        private SecretSettingsViewModel _viewModel;

        #endregion

        #region Constructor

        public SecretKontagentSettingsPage()
        {
            InitializeComponent();

            _viewModel = SecretSettingsViewModel.Current;

            Loaded += OnKontagentSettingsPage_Loaded;
        }

        private void OnKontagentSettingsPage_Loaded(object sender, RoutedEventArgs e)
        {
            txbSenderId.Text = "SenderId: " + Kontagent.GetSenderId();

            if (AlroviaApplication.Current.Settings.IsKontagentApiKeyQA)
            {
                // The single stored flag picks one of the two radio buttons; false selects
                // production.
                radioBtnQA.IsChecked = true;
            }
            else
            {
                radioBtnProd.IsChecked = true;
            }

            checkboxTestServer.IsChecked =
                AlroviaApplication.Current.Settings.IsKontagentEnableTestServer;
        }

        #endregion

        #region Event Handle

        private void OnSave_Tap(object sender, GestureEventArgs e)
        {
            // Only the QA button's state is stored; production is implied when it is false.
            AlroviaApplication.Current.Settings.IsKontagentApiKeyQA = (bool) radioBtnQA.IsChecked;
            AlroviaApplication.Current.Settings.IsKontagentEnableTestServer =
                (bool) checkboxTestServer.IsChecked;
            // Values are written before leaving the page; leaving with the back key skips this
            // save.
            NavigationService.GoBack();
        }

        #endregion
    }
}
