/*
 * Code-behind for the reviews pivot item: it builds a POIDetailsReviewViewModel and uses it as
 * both DataContext and Header. Two one-time reports are tied to events, review availability on the
 * first Loaded and the tab view on the first GotFocus, and each handler detaches itself after
 * running. Tapping either review link records a click report and a custom event, then opens the
 * link through WebBrowserTask, or shows a no-data message when the view model has no link.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using KontagentLib;
using Alrovia.Service.Logging;

namespace Alrovia.UI.Search
{
    public partial class POIDetailsReviewsPage : PivotItem
    {
        POIDetailsReviewViewModel _viewModel;
        public POIDetailsReviewsPage()
        {
            this.InitializeComponent();
			
            PowerbyTxb.Text = StringResource.GetString("IDS_POWERED_BY") + " ";
            TripAdvisorTxb.Text = StringResource.GetString("IDS_POWERED_BY") + " ";
            _viewModel = new POIDetailsReviewViewModel();

            // Button widths are the label's ActualWidth at this point plus fixed margins of 80 and
            // 150.
            _viewModel.YelpButtonWidth = PowerbyTxb.ActualWidth + 80;
            _viewModel.AdvisorBtnWidth = TripAdvisorTxb.ActualWidth + 150;
            this.DataContext = _viewModel;
            this.Header = _viewModel;
            this.GotFocus += new RoutedEventHandler(POIDetailsReviewsPage_GotFocus);
            this.Loaded += new RoutedEventHandler(POIDetailsReviewsPage_Loaded);
        }

        void POIDetailsReviewsPage_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel.ReportReviewAvailableMislog();
            // Removing a new delegate for the same method and instance unsubscribes the original,
            // so this handler runs only once per page.
            this.Loaded -= new RoutedEventHandler(POIDetailsReviewsPage_Loaded);
        }

        void POIDetailsReviewsPage_GotFocus(object sender, RoutedEventArgs e)
        {
            _viewModel.ReportTabReviewMislog();
            // Same one-shot pattern as the Loaded handler, so only the first focus reports a tab
            // view.
            this.GotFocus -= new RoutedEventHandler(POIDetailsReviewsPage_GotFocus);
        }

        private void OnYelp_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Both reports are made before the link check, so a click is recorded even when no
            // link exists.
            _viewModel.ReportClickReviewMislog(ReviewType.YELP);
            KontagentLib.Kontagent.CustomEvent("RatingsPage_Yelp_Clicked", "RatingsPage", 1);
            // Only null is checked; new Uri throws UriFormatException for a relative or malformed
            // string.
            if (_viewModel.FullYelpLink != null)
            {
                WebBrowserTask task = new WebBrowserTask();
                task.Uri = new Uri(_viewModel.FullYelpLink);
                task.Show();
            }
            else
            {
                MessageBox.Show(StringResource.GetString("IDS_MESSAGE_SEARCH_NODATAGET"));
            }
            
        }

        private void OnTripAdvisor_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            _viewModel.ReportClickReviewMislog(ReviewType.TRIPADVISOR);
            KontagentLib.Kontagent.CustomEvent("RatingsPage_TripAdvisor_Clicked", "RatingsPage", 1);
            if (_viewModel.TripAdvisorLink != null)
            {
                WebBrowserTask task = new WebBrowserTask();
                task.Uri = new Uri(_viewModel.TripAdvisorLink);
                task.Show();
            }
            else
            {
                MessageBox.Show(StringResource.GetString("IDS_MESSAGE_SEARCH_NODATAGET"));
            }
        }
    }
}
