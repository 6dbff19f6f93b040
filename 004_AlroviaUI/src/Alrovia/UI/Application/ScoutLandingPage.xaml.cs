/*
 * Builds the first-run landing screen, records which sign-in path the user picks, waits for the
 * service locator sync, and then routes to account creation, login, or the app's entry command
 * depending on that choice. The constructor adds the buttons in code. Carrier builds get a single
 * Continue button; other builds get new-user, existing-user and later options. Each tap handler
 * stores a LoginType on the shared LoginSession before starting the sync, and OnServiceSucceed
 * reads that same value to pick the next page. A hidden three-tap sequence on the page opens
 * secret settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using KontagentLib;
using Alrovia.Foundation;
using Alrovia.Service;
using Alrovia.Service.Logging;
using Alrovia.Service.Search;
using Alrovia.Service.User;
using Alrovia.UI.Controls;
using Alrovia.UI.Home;
using Alrovia.UI.Login;
using LoginType = Alrovia.UI.Login.LoginType;
using Alrovia.UI.Search;

namespace Alrovia.UI.Application
{
    public partial class ScoutLandingPage : AlroviaPhonePage
    {
        /// <summary>
        /// Bound as the page's DataContext; LoadContentInfo fills it only on a fresh forward
        /// navigation.
        /// </summary>
        private LandingViewModel _viewModel;
        /// <summary>
        /// Set by the first tap that misses its expected region; nothing in this class clears it,
        /// so one miss disables the secret sequence for this page instance.
        /// </summary>
        private bool _isSecretInputFailed = false;
        /// <summary>
        /// Counts secret-sequence taps that landed in order: 0 expects top-left, 1 expects
        /// bottom-right, 2 expects the centre, and it reaches 3 once the settings page is opened.
        /// </summary>
        private Int32 _secretValidCount = 0;

        public ScoutLandingPage()
        {
            InitializeComponent();
            this._viewModel = new LandingViewModel();
            this.DataContext = this._viewModel;

            // Every left-button release on the page is checked against the secret tap sequence.
            this.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(LandingPage_MouseLeftButtonUp);

            this.txtLoginCaution.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_CAUTION_SCOUT");

            this.ShowItem0.Source = CdnResourceManager.GetImage("loading_image_01_drive_unfocused.png");
            this.ShowItem1.Source = CdnResourceManager.GetImage("loading_image_02_favs_unfocused.png");
            this.ShowItem2.Source = CdnResourceManager.GetImage("loading_image_03_places_unfocused.png");
            this.ShowItem3.Source = CdnResourceManager.GetImage("loading_image_04_traffic_unfocused.png");

            // Carrier builds offer one Continue path using phone-number login; other builds offer
            // account creation, existing-account login, or deferring sign-in.
            if (!AlroviaApplication.Current.IsCarrierBuild)
            {
                Button btn = new Button();
                btn.Content = StringResource.GetString("IDS_NEW_USER");
                btn.IsEnabled = true;
                btn.Margin = new System.Windows.Thickness(24, 0, 24, 0);
                btn.Height = 73;
                btn.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeMediumLarge"];
                btn.BorderBrush = System.Windows.Application.Current.Resources["PhoneForegroundBrush"] as Brush;
                btn.Foreground = new SolidColorBrush(Colors.White);

                btn.BorderThickness = new System.Windows.Thickness(2);
                btn.Tap += new EventHandler<GestureEventArgs>(OnNewUserBtn_Tap);
                ContentStackPanel.Children.Add(btn);

                btn = new Button();
                btn.Content = StringResource.GetString("IDS_EXISTING_USER");
                btn.IsEnabled = true;
                btn.Margin = new System.Windows.Thickness(24, 0, 24, 0);
                btn.Height = 73;
                btn.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeMediumLarge"];
                btn.BorderBrush = System.Windows.Application.Current.Resources["PhoneForegroundBrush"] as Brush;
                btn.Foreground = new SolidColorBrush(Colors.White);           

                btn.BorderThickness = new System.Windows.Thickness(2);
                btn.Tap += new EventHandler<GestureEventArgs>(OnExistingUserBtn_Tap);
                ContentStackPanel.Children.Add(btn);

                // Underlined plain text styled like the links below; it reacts through its Tap
                // handler rather than as a hyperlink control.
                TextBlock txb = new TextBlock();
                txb.Text = StringResource.GetString("IDS_MAY_BE_LATER");
                txb.Margin = new System.Windows.Thickness(5, 0, 24, 0);
                txb.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

                txb.TextDecorations = TextDecorations.Underline;
                txb.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                txb.Foreground = System.Windows.Application.Current.Resources["locTermsOfServiceBrush"] as SolidColorBrush;
                txb.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeSmall"];
                txb.FontFamily = System.Windows.Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily;

                txb.Tap += new EventHandler<GestureEventArgs>(OnMaybeLater_Tap);
                ContentStackPanel.Children.Add(txb);
            }
            else
            {
                Button btn = new Button();
                btn.Content = StringResource.GetString("IDS_CONTINUE");
                btn.IsEnabled = true;
                btn.Margin = new System.Windows.Thickness(24, 100, 24, 0);
                btn.Height = 73;
                btn.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeMediumLarge"];
                btn.BorderBrush = System.Windows.Application.Current.Resources["PhoneForegroundBrush"] as Brush;
                btn.Foreground = new SolidColorBrush(Colors.White);

                btn.BorderThickness = new System.Windows.Thickness(2);
                btn.Tap += new EventHandler<GestureEventArgs>(OnContinueBtn_Tap);
                ContentStackPanel.Children.Add(btn);
            }

            // Added for both build types: a fixed-width panel under the buttons holding the
            // continuing notice and the terms and privacy links.
            StackPanel signUpPanel = new StackPanel();
            signUpPanel.Orientation = System.Windows.Controls.Orientation.Vertical;
            signUpPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            signUpPanel.Margin = new Thickness(24, 24, 40, 0);
            signUpPanel.Width = 400;
            this.ContentStackPanel.Children.Add(signUpPanel);

            TextBlock txbTips = new TextBlock();
            txbTips.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_CONTINUING");
            txbTips.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            txbTips.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            txbTips.Foreground = new SolidColorBrush(Colors.White);
            txbTips.FontFamily = System.Windows.Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily;
            txbTips.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeSmall"];
            signUpPanel.Children.Add(txbTips);

            StackPanel links = new StackPanel();
            links.Orientation = System.Windows.Controls.Orientation.Horizontal;
            links.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            HyperlinkButton btnTerms = new HyperlinkButton();
            btnTerms.Content = StringResource.GetString("IDS_TERMS_AND_CONDITIONS");
            // Negative right margins pull the 'and' text and the following link closer, so the
            // three pieces read as one line of text.
            btnTerms.Margin = new Thickness(0, 0, -5, 0);
            btnTerms.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            btnTerms.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            btnTerms.Foreground = System.Windows.Application.Current.Resources["locTermsOfServiceBrush"] as SolidColorBrush;
            btnTerms.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeSmall"];
            btnTerms.FontFamily = System.Windows.Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily;
            btnTerms.Tap += new EventHandler<GestureEventArgs>(OnTermsOfService_Tap);
            links.Children.Add(btnTerms);

            TextBlock txbAnd = new TextBlock();
            txbAnd.Text = StringResource.GetString("IDS_AND");
            txbAnd.Margin = new Thickness(0, 0, -5, 0);
            txbAnd.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            txbAnd.Foreground = new SolidColorBrush(Colors.White);
            txbAnd.FontFamily = System.Windows.Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily;
            txbAnd.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeSmall"];
            links.Children.Add(txbAnd);

            HyperlinkButton btnPrivacy = new HyperlinkButton();
            btnPrivacy.Content = StringResource.GetString("IDS_PRIVACY_POLICY");
            btnPrivacy.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            btnPrivacy.Foreground = System.Windows.Application.Current.Resources["locTermsOfServiceBrush"] as SolidColorBrush;
            btnPrivacy.FontFamily = System.Windows.Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily;
            btnPrivacy.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeSmall"];
            btnPrivacy.Tap += new EventHandler<GestureEventArgs>(PrivacyPolicyTxb_Tap);
            links.Children.Add(btnPrivacy);

            signUpPanel.Children.Add(links);

        }

        /// <summary>
        /// Each of the four tap handlers only records the chosen LoginType on the shared session
        /// and starts the sync; navigation happens later in OnServiceSucceed, which switches on
        /// that stored value.
        /// </summary>
        public void OnNewUserBtn_Tap(object sender, GestureEventArgs e)
        {
            LoginSession.Current.LoginType = LoginType.CreateAccount;
            SyncupServiceLocator();
        }

        public void OnExistingUserBtn_Tap(object sender, GestureEventArgs e)
        {
            LoginSession.Current.LoginType = LoginType.LoginWithEmailOrPtn;
            SyncupServiceLocator();
        }

        public void OnMaybeLater_Tap(object sender, GestureEventArgs e)
        {
            // Deferring sign-in uses the device identifier, which OnServiceSucceed handles without
            // opening a login page.
            LoginSession.Current.LoginType = LoginType.LoginWithDeviceId;
            SyncupServiceLocator();
        }

        public void OnContinueBtn_Tap(object sender, GestureEventArgs e)
        {
            LoginSession.Current.LoginType = LoginType.LoginWithPtn;
            SyncupServiceLocator();
        }

        /// <summary>
        /// The loading popup stays up for the whole await and is hidden only after
        /// AsyncOperationCompleted has handled the sync result.
        /// </summary>
        async private void SyncupServiceLocator()
        {
            this.ShowLoadingPopup(string.Empty, true);

            //KONTAGENT:
            Kontagent.CustomEvent("Loading_Screen_Displayed", "FTUE", 1);

            AsyncOperationResult result = await AlroviaService.WaitSyncupServiceLocatorTaskAsync();

            this.AsyncOperationCompleted(result);

            this.HideLoadingPopup();
        }

        public void OnTermsOfService_Tap(object sender, GestureEventArgs e)
        {
            this.NavigationService.Navigate(new System.Uri(PageUri.TermsPage, UriKind.Relative));
        }

        public void PrivacyPolicyTxb_Tap(object sender, GestureEventArgs e)
        {
            this.NavigationService.Navigate(new System.Uri(PageUri.PrivacyPage, UriKind.Relative));
        }

        public override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            // Credentials are cleared on every arrival, including back navigation, so no earlier
            // sign-in data carries into the landing page.
            User.Current.Credential.Clear();
            // Only a fresh forward navigation started within the app clears the back stack, loads
            // view-model content and asks for location permission; arriving via Back skips all
            // three.
            if (e.IsNavigationInitiator && e.NavigationMode == NavigationMode.New)
            {
                RemoveAllBackEntry();
                // Load data info
                this._viewModel.LoadContentInfo();

                CheckUserLocationPermission();
            }
        }

        protected override void OnCheckUserLocationPermissionCompleted(bool allowToUse)
        {
            base.OnCheckUserLocationPermissionCompleted(allowToUse);
            // The location service starts only when the permission check allows it; on refusal the
            // page carries on without it.
            if (allowToUse)
            {
                this.StartLocationService();
            }
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            // The LoginType stored by the tap handler picks the destination: CreateAccount opens
            // account creation, both phone-number variants open the login page, and LoginWithEmail
            // or any other value does nothing.
            switch (LoginSession.Current.LoginType)
            {
                case LoginType.CreateAccount:
                    this.NavigationService.Navigate(new System.Uri(PageUri.ScoutCreateAccountPage, UriKind.Relative));
                    break;
                case LoginType.LoginWithEmailOrPtn:
                case LoginType.LoginWithPtn:
                    this.NavigationService.Navigate(new System.Uri(PageUri.ScoutLoginPage, UriKind.Relative));
                    break;
                case LoginType.LoginWithDeviceId:
                    // Device-ID sign-in does not navigate from here. It flags the user and runs
                    // the entry path's command if one is set; otherwise the page stays where it
                    // is.
                    User.Current.isLoginWithDeviceId = true;
                    if (AlroviaApplication.Current.EntryPath.Command != null)
                    {
                        AlroviaApplication.Current.EntryPath.Command.Execute();
                    }
                    break;
                case LoginType.LoginWithEmail:
                default:
                    break;
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            // Error ids "1" and "9" get localized messages before the base handler shows them; any
            // other id keeps its original message.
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
            CustomMessageBoxEx msgPopup = sender as CustomMessageBoxEx;
            // Dismissing the message popup whose ID is 3 ends the application before the base
            // handler runs.
            if (msgPopup.ID == 3)
            {
                this.TerminateApplication();
            }
            base.OnMessagePopupHiddenCompleted(sender, e);
        }

        #region Secret Settings

        /// <summary>
        /// Three taps are needed in order: the top-left 20% of width and height, then the
        /// bottom-right 20%, then the 40–60% middle band on both axes. On a 480×800 page, tap one
        /// needs X&lt;96 and Y&lt;160, tap two needs X&gt;384 and Y&gt;640, and tap three needs
        /// 192&lt;X&lt;288 and 320&lt;Y&lt;480.
        /// </summary>
        private void LandingPage_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!this._isSecretInputFailed)
            {
                if (this._secretValidCount == 0)
                {
                    System.Windows.Point currentPoint = e.GetPosition(this);
                    if (currentPoint.X < (this.ActualWidth * 2 / 10) && currentPoint.Y < (this.ActualHeight * 2 / 10))
                    {
                        this._secretValidCount++;
                    }
                    else
                    {
                        this._isSecretInputFailed = true;
                    }
                }
                else if (this._secretValidCount == 1)
                {
                    System.Windows.Point currentPoint = e.GetPosition(this);
                    if (currentPoint.X > (this.ActualWidth * 8 / 10) && currentPoint.Y > (this.ActualHeight * 8 / 10))
                    {
                        this._secretValidCount++;
                    }
                    else
                    {
                        this._isSecretInputFailed = true;
                    }
                }
                else if (this._secretValidCount == 2)
                {
                    System.Windows.Point currentPoint = e.GetPosition(this);
                    if (currentPoint.X > (this.ActualWidth * 4 / 10) && currentPoint.Y > (this.ActualHeight * 4 / 10) &&
                        currentPoint.X < (this.ActualWidth * 6 / 10) && currentPoint.Y < (this.ActualHeight * 6 / 10))
                    {
                        this._secretValidCount++;
                        // The count moves to 3 before navigating, so later taps match no branch
                        // and do nothing.
                        this.NavigationService.Navigate(new Uri(PageUri.SecretSettingsMainPage, UriKind.Relative));
                    }
                    else
                    {
                        this._isSecretInputFailed = true;
                    }
                }
            }
        }

        #endregion
    }
}
