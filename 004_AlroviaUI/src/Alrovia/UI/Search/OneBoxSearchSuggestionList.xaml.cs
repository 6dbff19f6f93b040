/*
 * Code-behind for the one-box suggestion list shown inside OneboxSearchPopUp. Typed text, or a
 * keyword passed in by the popup, makes the popup fully opaque and asks the view model to refresh
 * its suggestions. A tap on a suggestion does one of two things. If the suggestion carries a
 * search request, the tap starts a new SearchSession seeded from the previous one and from the map
 * centre, runs it, and hands the result on. Otherwise it opens a detail page for the suggestion's
 * nearby POI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Alrovia.UI.Application;
using System.Windows.Input;
using System.Device.Location;
using System.Windows.Controls.Primitives;
using Alrovia.Service.Search;
using Alrovia.Foundation.Primitives;


namespace Alrovia.UI.Search
{
    public partial class OneBoxSearchSuggestionList : UserControl
    {

        private OneBoxSearchSuggestionListViewModel _viewModel;
        private OneboxSearchPopUp _basePopUpFrame;
        private AlroviaPhonePage _basePage;
        /// <summary>
        /// The popup frame is stored so that typing can change its opacity, and the page is passed
        /// to the view model and to any search session started from here.
        /// </summary>
        public OneBoxSearchSuggestionList(OneboxSearchPopUp basePopupFrame, AlroviaPhonePage basePage)
        {
            _basePopUpFrame = basePopupFrame;
            _basePage = basePage ;
            InitializeComponent();
            _viewModel = new OneBoxSearchSuggestionListViewModel(_basePage);
            this.DataContext = _viewModel;
        }

        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _basePopUpFrame.Opacity = 1;
            _viewModel.UpdateSuggestionListAsync((sender as TextBox).Text);
        }

        /// <summary>
        /// SelectedIndex below zero means nothing is selected, so the tap is ignored.
        /// </summary>
        private async void SuggestionList_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (SuggestionList.SelectedIndex >= 0)
            {
                if (_viewModel.SearchSuggestionResult.Contents[SuggestionList.SelectedIndex].SearchRequest != null)
                {
                    
                   #region Save the search session 
                    // The previous session is captured before Current is replaced, so
                    // RestorePrevSessionInfo can copy its details into the new session.
                    Alrovia.UI.Search.SearchSession tempSession = Alrovia.UI.Search.SearchSession.Current;
                    Alrovia.UI.Search.SearchSession.Current = new Alrovia.UI.Search.SearchSession();
                    Alrovia.UI.Search.SearchSession.Current.NearbyPOI = new Alrovia.Foundation.Primitives.POI();
                    // The nearby point is placed at the shared map centre, so a suggestion search
                    // runs around the current map position.
                    Alrovia.UI.Search.SearchSession.Current.NearbyPOI.Address.Location = Alrovia.UI.Search.MapCenter.Default.MapCenterLocation;

                    Alrovia.UI.Search.SearchSession.Current.ParentPage = _basePage;

                    Alrovia.UI.Search.SearchSession.Current.RestorePrevSessionInfo(tempSession);

                    Alrovia.UI.Search.SearchSession.Current.SearchSvr = new Alrovia.Service.Search.SearchService();

                    Alrovia.UI.Search.SearchSession.Current.SearchingPop = new SearchingPopup();

                    
                    #endregion

                    // The suggestion supplies the ready-made request and its display label becomes
                    // the search key shown for the session.
                    Alrovia.UI.Search.SearchSession.Current.SearchSvr.SearchRequest = _viewModel.SearchSuggestionResult.Contents[SuggestionList.SelectedIndex].SearchRequest;
                    Alrovia.UI.Search.SearchSession.Current.SearchKey = _viewModel.SearchSuggestionResult.Contents[SuggestionList.SelectedIndex].DisplayLabel;


                    Alrovia.UI.Search.SearchSession.Current.IsFuzzySearch = true;
                    // Logs the click under the new session's TransactionId, so the log entry can
                    // be matched to the search it starts.
                    Alrovia.Service.Logging.SuggestionLogInfo clickSuggestionInfo = new Alrovia.Service.Logging.SuggestionLogInfo();
                    clickSuggestionInfo.Suggestion = _viewModel.SearchSuggestionResult.Contents[SuggestionList.SelectedIndex].DisplayLabel;
                    clickSuggestionInfo.TransactionId = Alrovia.UI.Search.SearchSession.Current.TransactionId;
                    Service.Logging.MISLogService.ReportClickSuggestion(clickSuggestionInfo);

                    // Called once before the awaited search and again with true after it;
                    // HandleSearchResult runs only after the search has finished.
                    Alrovia.UI.Search.SearchDisplayHelper.DisableBaseApplicationbar(_basePage);
                    await Alrovia.UI.Search.SearchSession.Current.SearchingPop.SearchAsync();
                    Alrovia.UI.Search.SearchDisplayHelper.DisableBaseApplicationbar(_basePage, true);
                    
                    Alrovia.UI.Search.SearchSession.Current.HandleSearchResult();
                }
                else
                {
                    // A failed parse leaves poiId at 0. For example, Identity "12345" opens the
                    // POI detail page, while an empty or non-numeric Identity opens the address
                    // detail page.
                    Int64 poiId = 0;
                    Int64.TryParse(_viewModel.SearchSuggestionResult.Contents[SuggestionList.SelectedIndex].NearPOI.Identity, out poiId);
                    if (0 != poiId)
                    {
                        GoToPOIDetailPage(_viewModel.SearchSuggestionResult.Contents[SuggestionList.SelectedIndex].NearPOI);
                    }
                    else
                    {
                        GoToAddressDetailPage(_viewModel.SearchSuggestionResult.Contents[SuggestionList.SelectedIndex].NearPOI);
                    }

                }
            }
        }

        /// <summary>
        /// Lets OneboxSearchPopUp forward a keyword without going through the text box; it behaves
        /// the same as a text change.
        /// </summary>
        public void UpdateSearchboxSuggestion(string keyword)
        {
            _basePopUpFrame.Opacity = 1;
            _viewModel.UpdateSuggestionListAsync(keyword);
            
        }
        private void GoToPOIDetailPage(POI selectedPOI)
        {
            // Each opening builds a fresh detail session marked as coming from one-box search;
            // POIIndex is set to empty.
            POIDetailSession.Current = new POIDetailSession();
            POIDetailSession.Current.FromType = POIDetailFromType.OneBoxSearch;
            POIDetailSession.Current.POI = selectedPOI;
            POIDetailSession.Current.POIIndex = string.Empty;
            POIDetailSession.Current.GoToPOIDetailPage();
        }

        private void GoToAddressDetailPage(POI selectedAddress)
        {
            // Replaces the current address detail session with one that holds the chosen
            // suggestion, then shows its page.
            Alrovia.UI.Addressing.AddrDetailSession.Current = new Alrovia.UI.Addressing.AddrDetailSession();

            Alrovia.UI.Addressing.AddrDetailSession.Current.DetailAddress = selectedAddress;
            Alrovia.UI.Addressing.AddrDetailSession.Current.ShowAddrDetailPage();
        }
    }
}
