/*
 * Shows support information in a web browser control. When the page loads, it first navigates to a
 * default HTML body, then asks the view model to load the support text and, if any came back,
 * navigates to that HTML instead. Every navigation out of the page is cancelled and redirected: a
 * link containing "about:" starts a phone call, and any other link opens the external browser.
 */
using Alrovia.UI.Application;

namespace Alrovia.UI.About
{
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Tasks;
    using Alrovia.Service.Help;

    public partial class SupportInfoPage : AlroviaPhonePage
    {
        public static AboutPivotPage ParentPivotPage { get; set; }

        private SupportInfoViewModel _viewModel;
        private string _defaultHtml;

        public SupportInfoPage()
        {
            InitializeComponent();

            this._viewModel = new SupportInfoViewModel();
            DataContext = this._viewModel;
            this.Loaded += SupportInfoPage_Loaded;

            this.TitleTextBlock.Text = StringResource.GetString("IDS_SETTINGS_UPPER");
            this.HeaderTextBlock.Text = StringResource.GetString("IDS_SETTINGS_HELP").ToLower();

            _defaultHtml =
                "<body bgcolor=\"#{0}\"/>";
        }

        private void SupportInfoPage_Loaded(object sender, RoutedEventArgs e)
        {

            this.Browser.NavigateToString(this._defaultHtml);
            this._viewModel.LoadSupportInfo();
            if (!string.IsNullOrEmpty(this._viewModel.SupportInfo))
            {
                this.Browser.NavigateToString(this._viewModel.SupportInfo);
            }
        }
        
        private void OnWebBrowser_Navigating(object sender, NavigatingEventArgs e)
        {
            // Cancelling first keeps the embedded browser on the support content whatever the link
            // is.
            e.Cancel = true;
            string uri = e.Uri.ToString();
            if (-1  == uri.IndexOf("about:"))
            {
                WebBrowserTask webBrowserTask = new WebBrowserTask();
                webBrowserTask.Uri = e.Uri;
                webBrowserTask.Show();
            }
            else
            {
                // Removes the leading "about:" so the rest is the number to dial; for example,
                // about:611 dials 611.
                uri = uri.Remove(0, "about:".Length);
                PhoneCallTask phoneCallTask = new PhoneCallTask();
                phoneCallTask.PhoneNumber = uri;
                phoneCallTask.Show();
            }
        }
    }
}
