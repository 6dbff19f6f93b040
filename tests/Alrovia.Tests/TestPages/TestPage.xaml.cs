/*
 * A test page that is its own data context, so its XAML binds to Step, Stops and LastMode; each
 * arrival records the step query value and the navigation mode, and Next navigates to a relative
 * page address carrying another step value.
 */
using System;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace Alrovia.Tests.TestPages
{
    /// <summary>A page for the XAML and navigation test: its Next button goes to a second copy of itself.</summary>
    public partial class TestPage : PhoneApplicationPage
    {
        public TestPage()
        {
            InitializeComponent();
            DataContext = this;
        }

        public string Step { get; private set; }
        public string[] Stops { get { return new[] { "Home", "Office" }; } }
        public NavigationMode LastMode { get; private set; }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Reaching this page without a step query value makes this indexer throw, so every
            // address that leads here must carry one.
            Step = NavigationContext.QueryString["step"];
            LastMode = e.NavigationMode;
        }

        private void OnTitleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
        }

        private void OnNextClick(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Alrovia.Tests;component/Pages/TestPage.xaml?step=two%202", UriKind.Relative));
        }
    }
}
