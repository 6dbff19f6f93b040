/*
 * Shows the about screen inside the about pivot. The constructor creates an AboutViewModel, makes
 * it the binding source and fills it at once, then sets the localized title and a lowercased
 * header.
 */
using Alrovia.UI.Application;

namespace Alrovia.UI.About
{
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    
    public partial class AboutPage : AlroviaPhonePage
    {
        public static AboutPivotPage ParentPivotPage { get; set; }

        private AboutViewModel _viewModel;

        public AboutPage()
        {
            InitializeComponent();

            this._viewModel = new AboutViewModel();
            this.DataContext = this._viewModel;
            this._viewModel.LoadAboutContent();

            this.TitleTextBlock.Text = StringResource.GetString("IDS_SETTINGS_UPPER");
            this.HeaderTextBlock.Text = StringResource.GetString("IDS_ABOUT_LOWER").ToLower();
        }
    }
}
