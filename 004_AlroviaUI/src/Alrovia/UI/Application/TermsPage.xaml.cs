/*
 * Displays the terms screen from a TermsViewModel set as the DataContext, localizes the link and
 * button labels, and restyles the page for Scout builds. Tapping either link records the choice in
 * _linkType, shows a loading popup, awaits the service locator sync, hands the result to
 * AsyncOperationCompleted and then hides the popup. The OnServiceSucceed override reads _linkType
 * to choose which view model URI to open in the browser. OnLoadContent has to run LoadTermsInfo
 * before any tap resolves; otherwise both URIs are still null and nothing opens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Alrovia.Foundation;
using Alrovia.Service;

namespace Alrovia.UI.Application
{
    public partial class TermsPage : AlroviaPhonePage
    {
        private TermsViewModel _viewModel = null;
        /// <summary>
        /// Set by the tap handlers before their await. LinkType.NULL means no link was tapped, and
        /// OnServiceSucceed then opens nothing.
        /// </summary>
        private LinkType _linkType = LinkType.NULL;

        public TermsPage()
        {
            InitializeComponent();

            _viewModel = new TermsViewModel();
            DataContext = _viewModel;

            FullTermsTxb.Text = StringResource.GetString("IDS_FULL_TERMS_AND_CONDITIONS");
            PrivacyPolicyTxb.Text = StringResource.GetString("IDS_PRIVACY_POLICY");
            // Only ATT Nav builds show the privacy link, so only those builds can set PrivacyLink
            // by tapping.
            if (!AlroviaApplication.Current.IsATTNav)
            {
                PrivacyPolicyTxb.Visibility = System.Windows.Visibility.Collapsed;
            }
            
            AcceptBtn.Content = StringResource.GetString("IDS_ACCEPT");

            // Scout again
            if (AlroviaApplication.Current.IsScout)
            {
                // Scout builds replace the XAML styling with the home page background brush and
                // title style from application resources. They also force white text and a white
                // button outline, and fix the Accept button at 420 wide, centered, with a 100
                // bottom margin.
                LayoutRoot.Background = System.Windows.Application.Current.Resources["locHomePageBackgroundColorBrush"] as SolidColorBrush;
                TitlePanel.Background = System.Windows.Application.Current.Resources["locHomePageBackgroundColorBrush"] as SolidColorBrush;    
                TitlePanel.Style = System.Windows.Application.Current.Resources["locTitleGrid"] as Style;
                PageTitle.Margin = new Thickness(24.0, 27.0, 0.0, 0.0);
                ApplicationTitle.Foreground = new SolidColorBrush(Colors.White);
                PageTitle.Foreground = new SolidColorBrush(Colors.White);
                ContentTxb.Foreground = new SolidColorBrush(Colors.White);
                AcceptBtn.Foreground = new SolidColorBrush(Colors.White);
                AcceptBtn.BorderBrush = new SolidColorBrush(Colors.White);
                AcceptBtn.Width = 420d;
                AcceptBtn.HorizontalAlignment = HorizontalAlignment.Center;
                AcceptBtn.Margin = new Thickness(24.0, 0.0, 24.0, 100.0);
            }
        }

        private void OnAcceptBtn_Click(object sender, RoutedEventArgs e)
        {
            // Accept only navigates back. No acceptance is recorded on this page.
            NavigationService.GoBack();
        }

        private async void OnFullTerms_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Record the choice before awaiting, so the success handler knows which link was asked
            // for.
            _linkType = LinkType.TermsLink;
            // The popup stays up until AsyncOperationCompleted returns.
            ShowLoadingPopup("", true);
            AsyncOperationResult result = await AlroviaService.WaitSyncupServiceLocatorTaskAsync();
            AsyncOperationCompleted(result);
            HideLoadingPopup();
        }

        private async void OnPrivacyPolicy_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            _linkType = LinkType.PrivacyLink;
            ShowLoadingPopup("", true);
            AsyncOperationResult result = await AlroviaService.WaitSyncupServiceLocatorTaskAsync();
            AsyncOperationCompleted(result);
            HideLoadingPopup();
        }

        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            // Fills Title, TermsName, TermsInfo and both URIs that the link handlers depend on.
            _viewModel.LoadTermsInfo();
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            // The task's Uri stays null unless the chosen link has a URI. A string that is not an
            // absolute URI makes the Uri constructor throw a UriFormatException.
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            
            if (_linkType == LinkType.TermsLink)
            {
                if (_viewModel.TermsUri != null)
                {
                    webBrowserTask.Uri = new Uri(_viewModel.TermsUri, UriKind.Absolute);
                }
            }
            else if (_linkType == LinkType.PrivacyLink)
            {
                if (_viewModel.PrivacyPolicyUri != null)
                {
                    webBrowserTask.Uri = new Uri(_viewModel.PrivacyPolicyUri, UriKind.Absolute);
                }
            }
            
            // If _linkType is NULL, or the chosen URI was never set, no browser is shown.
            if (webBrowserTask.Uri != null)
            {
                webBrowserTask.Show();
            }
        }
        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            // Error ids "1" and "9" get localized messages. Any other id keeps its message, and
            // base handling then continues with the rewritten error.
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

        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            // Dismissing any message popup on this page terminates the app, including the error
            // popups above.
            TerminateApplication();
        }
    }
}
