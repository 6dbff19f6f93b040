/*
 * Runs the first-run landing screen, where the user continues into login or opens the terms page.
 * Continue waits for the service locator to sync. On AT&T navigation builds, after a successful
 * sync, it also fetches the phone number, retrying while the network call is aborted. The final
 * result is routed through AsyncOperationCompleted into the success and error overrides. Those
 * overrides either store the number as the user's credentials and run the pending entry command,
 * or send the user to the manual number input page. A hidden three-tap sequence on the page opens
 * secret settings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Device.Location;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Alrovia.Service;
using Alrovia.UI.Controls;
using System.Windows.Navigation;
using Alrovia.Service.User;
using System;
using Alrovia.Foundation.Network;
using KontagentLib;

namespace Alrovia.UI.Application
{
    public partial class LandingPage : AlroviaPhonePage
    {
        private LandingViewModel _viewModel;
        /// <summary>
        /// Once set, the secret tap sequence stays failed for the life of this page instance.
        /// Further taps are ignored.
        /// </summary>
        private bool _isSecretInputFailed = false;
        /// <summary>
        /// Counts how many steps of the secret tap sequence have been matched so far, from 0 to 3.
        /// </summary>
        private int _secretValidCount = 0;
        public LandingPage()
        {
            InitializeComponent();
            this._viewModel = new LandingViewModel();
            this.DataContext = this._viewModel;
            // Every tap on the page goes through LandingPage_MouseLeftButtonUp, which checks the
            // secret sequence.
            MouseLeftButtonUp += new MouseButtonEventHandler(LandingPage_MouseLeftButtonUp);
            this.txtLoginCaution.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_CAUTION");
            this.ContinueBtn.Content = StringResource.GetString("IDS_CONTINUE");
            this.LoginContinueTxb.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_CONTINUING");
            this.TermsAndConditionTxb.Text = StringResource.GetString("IDS_TERMS_AND_CONDITIONS");
        }

        private async void OnContinueBtn_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ShowLoadingPopup(string.Empty, true);
            KontagentLib.Kontagent.CustomEvent("Loading_Screen_Displayed", "FTUE", 1);
            // On non-AT&T builds, and on a failed sync, the locator result itself is what reaches
            // the success and error handlers.
            var result= await AlroviaService.WaitSyncupServiceLocatorTaskAsync();
            
            if(AlroviaApplication.Current.IsATTNav && result.IsSuccessful)
            {
                
                GetPtnResult ptnResult = await User.Current.GetPtnAsync();
                // Keeps fetching for as long as the error is a NetworkAbortError, with no retry
                // limit. The loading popup is shown again before each attempt.
                while (ptnResult.Error is NetworkAbortError)
                {
                    ShowLoadingPopup(string.Empty, true);
                    ptnResult = await User.Current.GetPtnAsync();
                }
                
                result = ptnResult;
            }

            AsyncOperationCompleted(result);
            HideLoadingPopup();

            // result pass to AsyncOperationCompleted. Handled by: OnServiceSucceed/OnServiceErrorOccurred
        }

        private void OnTermsAndCondition_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri(PageUri.TermsPage, UriKind.Relative));
        }

        public override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            // The setup runs only on a forward navigation of mode New. Coming back by the hardware
            // button skips it and leaves the back stack as it is.
            if (e.IsNavigationInitiator)//if it's forward instead of back by hardware button.otherwise will go back to splash screen.
            {
                if (e.NavigationMode == NavigationMode.New)
                {
                    // The back stack is cleared first, so going back from here cannot return to
                    // earlier pages.
                    RemoveAllBackEntry();
                    this._viewModel.LoadContentInfo();
                    CheckUserLocationPermission();
                }
            }
        }

        protected override void OnCheckUserLocationPermissionCompleted(bool allowToUse)
        {
            base.OnCheckUserLocationPermissionCompleted(allowToUse);

            if (!allowToUse)
            {
                return;
            }
            // The location service is started only after the user has allowed location use.
            StartLocationService();
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            if (AlroviaApplication.Current.IsATTNav)
            {
                // On AT&T builds, a success that is not a GetPtnResult does nothing here. The page
                // stays put.
                if (e is GetPtnResult)
                {
                    GetPtnResult ptnResult = e as GetPtnResult;
                    // The fetched number becomes the user id, the phone number and the login
                    // username, and the password is set to empty.
                    User.Current.Id = ptnResult.Ptn;
                    User.Current.UserInfo.Phone = ptnResult.Ptn;
                    User.Current.Credential.Username = User.Current.Id;
                    User.Current.Credential.Password = string.Empty;
                    // The pending entry command, if one exists, runs only once the user's identity
                    // has been set.
                    if (AlroviaApplication.Current.EntryPath.Command != null)
                        AlroviaApplication.Current.EntryPath.Command.Execute();
                }
            }
            else
            {
                NavigationService.Navigate(new Uri(PageUri.InputPtnPage, UriKind.Relative));
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            if (AlroviaApplication.Current.IsATTNav)
            {
                if (e is GetPtnResult)
                {
                    // On AT&T builds, a failed number fetch sends the user to manual entry instead
                    // of showing an error message.
                    NavigationService.Navigate(new Uri(PageUri.InputPtnPage, UriKind.Relative));
                    return;
                }
            }
            // Error ids "1" and "9" get localized messages. Other errors reach the base handler
            // with their message unchanged.
            if (e.Error.Id == "1")
            {
                e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_REQUEST_ID_ERROR");
            }
            else if (e.Error.Id == "9")
            {
                e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_SERVICE_LOCATOR_ERROR");
            }
            base.OnServiceErrorOccurred(sender, e);
        }

        public override void OnMessagePopupHiddenCompleted(object sender, Microsoft.Phone.Controls.DismissedEventArgs e)
        {
            CustomMessageBoxEx box = sender as CustomMessageBoxEx;
            // Only the popup whose ID is 3 closes the application. The base handler still runs
            // afterwards in every case.
            if (box.ID == 3)
            {
                //show exit confirm page
                TerminateApplication();
            }
            base.OnMessagePopupHiddenCompleted(sender, e);
        }

        private void LandingPage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isSecretInputFailed)
                return;

            // Tap 1 must land in the top-left fifth of the page in both axes. On a 480-wide page,
            // that means X below 96.
            if (_secretValidCount == 0)
            {
                Point point = e.GetPosition(this);
                if (point.X < this.ActualWidth * 2 / 10 && point.Y < this.ActualHeight * 2 / 10)
                {
                    _secretValidCount++;
                }
                else
                {
                    _isSecretInputFailed = true;
                }
            }
            else if (_secretValidCount == 1)
            {
                Point point = e.GetPosition(this);
                if (point.X > this.ActualWidth * 8 / 10 && point.Y > this.ActualHeight * 8 / 10)
                {
                    _secretValidCount++;
                }
                else
                {
                    _isSecretInputFailed = true;
                }
            }
            else if (_secretValidCount == 2)
            {
                Point point = e.GetPosition(this);
                if (point.X > this.ActualWidth * 4 / 10 && point.Y > this.ActualHeight * 4 / 10
                    && point.X < this.ActualWidth * 6 / 10 && point.Y < this.ActualHeight * 6 / 10)
                {
                    _secretValidCount++;
                    NavigationService.Navigate(new Uri(PageUri.SecretSettingsMainPage, UriKind.Relative));
                }
                else
                {
                    _isSecretInputFailed = true;
                }
            }
        }
    }
}
