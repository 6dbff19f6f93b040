/*
 * Presents the rate-the-app prompt with three choices. Rating now and Maybe Later each log an
 * analytics event and return to the home page, while asking to improve opens the feedback form
 * backed by FeedbackForRatingViewModel. A loading popup covers the page from content load until
 * the base entry page reports that application entry is complete. Once the map engine finishes
 * initializing, the page waits once for preference sync and then applies the user's map colour
 * mode.
 */
using System;
using Microsoft.Phone.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.UI.Settings;
using System.Windows.Input;
using System.ComponentModel;
using KontagentLib;
using Alrovia.UI.Application;
using Alrovia.Service.Help;
using System.Device.Location;
using Alrovia.UI.Home;
using Alrovia.Service.User;

namespace Alrovia.UI.RatingMe
{
    public partial class RatingMePage : AlroviaPhoneEntryPage
    {
        private RatingMeViewModel _viewModel;

        // Constructor
        public RatingMePage()
        {
            InitializeComponent();

            _viewModel = new RatingMeViewModel();
            this.DataContext = _viewModel;
        }

        #region StarPresenter
        /// <summary>
        /// Hands off to FriendlyRateMe before logging and navigating away, so the rating request
        /// starts while this page is still current.
        /// </summary>
        private void OnRateItNow(object sender, GestureEventArgs e)
        {
            FriendlyRateMe.Default.HandleRateMeNow();
            Kontagent.CustomEvent("Rate_Us_Button_Clicked", "Feedback", 1);
            this.NavigationService.Navigate(new Uri(PageUri.HomePage,UriKind.Relative));
        }

        private void OnRateMeFeedback(object sender, GestureEventArgs e)
        {
            Kontagent.CustomEvent("Rate_Me_Improvement_Clicked", "Feedback", 1);
            this.NavigationService.Navigate(new Uri(PageUri.FeedbackForRatingPage, UriKind.Relative));
        }

        private void OnMaybeLayter(object sender, GestureEventArgs e)
        {
            Kontagent.CustomEvent("Rate_Me_Maybe_Later_Clicked", "Feedback", 1);
            this.NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.Relative));
        }
        #endregion

        #region implements
        public override void OnLoadContent(NavigationEventArgs e)
        {
            // Shown before the base load runs; it stays up until OnEntryApplicationCompleted hides
            // it.
            this.ShowLoadingPopup("", true);
            base.OnLoadContent(e);
        }

        protected override void OnEntryApplicationCompleted(NavigationEventArgs e)
        {
            HideLoadingPopup();
            CheckPushNotificationService();
            base.OnEntryApplicationCompleted(e);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Back always goes to the home page instead of the previous page. Setting Cancel stops
            // the default back navigation from also running.
            this.NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.Relative));
            e.Cancel = true;
            base.OnBackKeyPress(e);
        }

        protected override void OnMapEngineInitializationCompleted(object sender, EventArgs e)
        {
            // The handler is added here and removed in OnSyncupPreferenceCompleted, so it runs
            // once for each map initialization.
            Alrovia.Service.User.User.Current.SyncupPreferenceCompleted += new EventHandler(OnSyncupPreferenceCompleted);
        }

        void OnSyncupPreferenceCompleted(object sender, EventArgs e)
        {
            // A fresh delegate for the same instance method compares equal, so this removes the
            // one added earlier.
            Alrovia.Service.User.User.Current.SyncupPreferenceCompleted -= new EventHandler(OnSyncupPreferenceCompleted);
            // The colour mode is applied only when the map control exists and has finished
            // initializing.
            if (MainMapControl != null && MainMapControl.IsInitializationCompleted)
                MainMapControl.ColorMode = Service.User.User.Current.Preferences.MapColorMode;
        }
        #endregion
    }  

}
