/*
 * Privacy policy page and its view model. The page labels its buttons from string resources,
 * creates and loads a PrivacyViewModel, and binds it as its data context. Under the Scout variant
 * it restyles itself with a resource brush, white text and a wider centred accept button. Accept
 * navigates back, and the full-policy link opens PrivacyUri in the phone's web browser. The view
 * model takes PrivacyUri from the service URL when that is non-empty, and otherwise from a
 * per-variant resource string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace Alrovia.UI.Application
{
    public partial class PrivacyPage : AlroviaPhonePage
    {
        PrivacyViewModel _viewModel = null;

        public PrivacyPage()
        {
            InitializeComponent();
            FullPrivacyTxb.Content = StringResource.GetString("IDS_FULL_PRIVACY_POLICY");
            AcceptBtn.Content = StringResource.GetString("IDS_ACCEPT");

            _viewModel = new PrivacyViewModel();
            // The model is loaded before it becomes the DataContext, so the first binding pass
            // already reads the filled values.
            _viewModel.LoadPrivacyInfo();
           
            base.DataContext = _viewModel;
			// Only the Scout variant gets this styling; other variants keep the XAML defaults.
			if(AlroviaApplication.Current.IsScout)
			{
				this.LayoutRoot.Background = System.Windows.Application.Current.Resources["locHomePageBackgroundColorBrush"] as SolidColorBrush;
				this.TitlePanel.Background = System.Windows.Application.Current.Resources["locHomePageBackgroundColorBrush"] as SolidColorBrush;
				this.TitlePanel.Style = System.Windows.Application.Current.Resources["locTitleGrid"] as Style;
				this.PageTitle.Margin = new Thickness(24, 27, 0, 0);
				this.ApplicationTitle.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
				this.PageTitle.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
				this.ContentTxb.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
				this.AcceptBtn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White); 
				this.AcceptBtn.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.White);
				this.AcceptBtn.Width = 420;
				this.AcceptBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
				this.AcceptBtn.Margin = new Thickness(24, 0, 24, 100);
			}
        }

        private void OnAcceptBtn_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.GoBack();
        }

        private void OnFullPrivacy_Tap(object sender, RoutedEventArgs e)
        {
            WebBrowserTask task = new WebBrowserTask();
            // This relies on LoadPrivacyInfo having set PrivacyUri, because the Uri constructor
            // throws when given a null string.
            task.Uri = new Uri(_viewModel.PrivacyUri, UriKind.RelativeOrAbsolute);
            task.Show();
        }
    }

    class PrivacyViewModel : ViewModel
    {

        private string _title = null;
        public string Title
        {
            get { return _title; }
            set
            {
                // The setter upper-cases every assigned value, so assigning null would throw. The
                // extra ToUpper in LoadPrivacyInfo changes nothing further.
                _title = value.ToUpper();
                OnPropertyChanged("Title");
            }
        }

        private string _privacyName = null;
        public string PrivacyName
        {
            get { return _privacyName; }
            set
            {
                _privacyName = value;
                OnPropertyChanged("PrivacyName");
            }
        }

        private string _privacyInfo = null;
        public string PrivacyInfo
        {
            get { return _privacyInfo; }
            set
            {
                _privacyInfo = value;
                OnPropertyChanged("PrivacyInfo");
            }
        }

        /// <summary>
        /// A plain property with no change notification; only LoadPrivacyInfo assigns it here.
        /// </summary>
        public string PrivacyUri
        {
            get;
            set;
        }

        public void LoadPrivacyInfo()
        {
            Title = AlroviaApplication.Current.ApplicationName.ToUpper();
            PrivacyName = StringResource.GetString("IDS_PRIVACY_POLICY").ToLower();
            PrivacyInfo = StringResource.GetString("IDS_FULL_PRIVACY_POLICY_CONTENT");
            // A service URL that is non-null and non-empty takes priority over every variant
            // default.
            if (Service.AlroviaService.PrivacyPolicyUrl != null && Service.AlroviaService.PrivacyPolicyUrl.Length > 0)
                PrivacyUri = Service.AlroviaService.PrivacyPolicyUrl;
            else
            {
                // The variants are checked in order GallaTo, Scout, YND, and the first true one
                // wins. If none matches, PrivacyUri keeps its previous value, which is null on a
                // new model.
                if (AlroviaApplication.Current.IsGallaTo)
                    PrivacyUri = StringResource.GetString("IDS_DEFAULT_PRIVACY_LINK_ATT");
                else if (AlroviaApplication.Current.IsScout)
                    PrivacyUri = StringResource.GetString("IDS_DEFAULT_PRIVACY_LINK_SCOUT");
                else if (AlroviaApplication.Current.IsYND)
                    PrivacyUri = StringResource.GetString("IDS_DEFAULT_PRIVACY_LINK_YND");
            }
        }
    }
}
