/*
 * Shows the details of one traffic segment on the route and lets the user ask for a route that
 * avoids that segment. The constructor fills the localized titles and binds a
 * TrafficDetailViewModel, which reads and writes the shared NavigationModel.Current. OnLoadContent
 * refreshes the display only while that model's IsFromTrafficToDetail flag is set. The avoid
 * button clears that flag before moving on to route selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.UI.Application;
using System.Text;

namespace Alrovia.UI.Navigation
{
    public partial class TrafficDetailPage : AlroviaPhonePage
    {
        TrafficDetailViewModel _viewModel;

        public TrafficDetailPage()
        {
            InitializeComponent();
            ApplicationTitle.Text = Alrovia.UI.StringResource.GetString("IDS_ROUTE_DETAILS");
            PageTitle.Text = Alrovia.UI.StringResource.GetString("IDS_TRAFFIC_DETAILS");
            AvoidButton.Content = Alrovia.UI.StringResource.GetString("IDS_AVOID_SEGMENT");

            _viewModel = new TrafficDetailViewModel();
            DataContext = _viewModel;
        }

        public void TrafficDetailPage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public async void OnAvoidSegmentBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowLoadingPopup(Alrovia.UI.StringResource.GetString("IDS_GETTING_ROUTE") + "...", true);
            NavigationResult nr = await _viewModel.GetAvoidSegmentInfoAsync(_viewModel.SelectedTrafficSegmentIndex);
            HideLoadingPopup();
            if (nr.IsSuccessful)
            {
                // The flag lives in the shared model, so clearing it here makes a later
                // OnLoadContent on this page skip the refresh until something sets the flag again.
                _viewModel.IsFromTrafficToDetail = false;
                NavigationService.Navigate(new Uri(PageUri.RouteSelectionPage, UriKind.Relative));
            }
            else
            {
                ShowToastPrompt(nr.Error.Message, "", null);
            }

            //log kontagent event. Event name: Avoid_Segment_Clicked; Page name: Navigation; value: 1
            KontagentLib.Kontagent.CustomEvent("Avoid_Segment_Clicked", "Navigation", 1);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
        }

        public override void OnLoadContent(NavigationEventArgs e)
        {   
            base.OnLoadContent(e);

            if (_viewModel.IsFromTrafficToDetail)
            {
                _viewModel.UpdateCurrentTrafficSegmentIndex();
                // A selected segment at or before the one marked as the current street can no
                // longer be avoided, so the button is disabled; with current index 2, a selected
                // index of 1 or 2 disables it and 3 leaves it enabled.
                if (_viewModel.SelectedTrafficSegmentIndex <= _viewModel.CurrentTrafficSegmentIndex)
                {
                    AvoidButton.IsEnabled = false;
                }

                _viewModel.UpdateTrafficDetailInfo();
            }
        }
    }
}
