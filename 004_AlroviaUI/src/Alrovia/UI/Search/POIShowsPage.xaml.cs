/*
 * Shows the movie showtimes for the current point of interest as one pivot item, with a
 * POIShowsViewModel as both its data context and its header. Each time the page loads, the list is
 * rebuilt only if the selected date index differs from the one last rendered. Index 0 takes the
 * movies already held in the POI detail. Any other index awaits a load behind the host page's
 * loading popup. Tapping the date text navigates to the showtimes date page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Alrovia.UI.Application;
using Alrovia.Service.Search;
using Alrovia.UI.Controls;

namespace Alrovia.UI.Search
{
    public partial class POIShowsPage : Microsoft.Phone.Controls.PivotItem
    {
        POIShowsViewModel _viewModel;

        public POIShowsPage()
        {
            InitializeComponent();

            ShowTimeTxb.Text = StringResource.GetString("IDS_SEARCH_SHOWTIMESDATE");
            SearchMessageTxb.Text = StringResource.GetString("IDS_MESSAGE_SEARCH_NODATAGET");
            _viewModel = new POIShowsViewModel();
            this.DataContext = _viewModel;
            this.Header = _viewModel;

            Loaded += POIShowsPage_Loaded;
        }

        async void POIShowsPage_Loaded(object sender, RoutedEventArgs e)
        {
            // _lastDateIndex starts at -1, so with DateIndex at its default of 0 the first load
            // proceeds; later loads with an unchanged index keep the current list.
            if (_viewModel.DateChanged())
            {
                // Index 0 is today, because GetMoviesAsync asks for DateTime.Today plus DateIndex
                // days, so the movies already in the detail are used without awaiting a load.
                if (_viewModel.DateIndex == 0)
                {
                    _viewModel.GetMoviesFromDetail();
                }
                else
                {
                    this.GetAlroviaPhonePage().ShowLoadingPopup("", true);
                     
                    await _viewModel.GetMoviesAsync();
                    this.GetAlroviaPhonePage().HideLoadingPopup();
                }               
                _viewModel.UpdateMovieList();
            }
        }

        void OnMoveDate_Tap(object sender, GestureEventArgs e)
        {
            this.GetAlroviaPhonePage().NavigationService.Navigate(new Uri(PageUri.ShowtimesDatePage, UriKind.Relative));
        }

        /// <summary>
        /// Reaches the hosting page through the root Frame's current content; the as casts yield
        /// null when the root or its content has another type.
        /// </summary>
        AlroviaPhonePage GetAlroviaPhonePage()
        {
            Frame mainFrame = System.Windows.Application.Current.RootVisual as Frame;
            AlroviaPhonePage alroviaPhonePage = mainFrame.Content as AlroviaPhonePage;
            return alroviaPhonePage;
        }
    }
}
