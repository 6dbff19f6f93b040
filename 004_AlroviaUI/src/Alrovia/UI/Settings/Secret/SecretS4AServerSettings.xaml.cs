/*
 * Hidden settings page that picks the S4A server. Three radio buttons map to the stored indices 0,
 * 1 and 2, and each Checked handler writes its index straight to the application settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Alrovia.UI.Application;

namespace Alrovia.UI.Settings.Secret
{
    public partial class SecretS4AServerSettings : PhoneApplicationPage
    {
        public SecretS4AServerSettings()
        {
            InitializeComponent();
            // Index is nullable. A null index, or one outside 0–2, leaves all three buttons
            // unchecked.
            Int32? index = AlroviaApplication.Current.Settings.S4AServer.Index;
            Production.IsChecked = index == 0;
            Stage.IsChecked = index == 1;
            FP.IsChecked = index == 2;
        }

        /// <summary>
        /// Each handler writes immediately; nothing here saves or reconnects.
        /// </summary>
        private void Production_Checked(object sender, RoutedEventArgs e)
        {
            AlroviaApplication.Current.Settings.S4AServer.Index = 0;
        }

        private void Stage_Checked(object sender, RoutedEventArgs e)
        {
            AlroviaApplication.Current.Settings.S4AServer.Index = 1;
        }

        private void FP_Checked(object sender, RoutedEventArgs e)
        {
            AlroviaApplication.Current.Settings.S4AServer.Index = 2;
        }
    }
}
