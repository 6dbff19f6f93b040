/*
 * Backs a search-box suggestion list. The constructor makes sure a shared POIModel exists, stamps
 * it with a new search transaction id and sets a black list background. UpdateSuggestionListAsync
 * asks the model for suggestions for a keyword, throws away replies that a newer keyword has
 * overtaken, and rebuilds the bound SuggestionList from the reply it keeps. While rebuilding, each
 * label is split into the part that matches the typed query and the rest, and an icon is picked
 * from the POI's categories. The field _queryString is shared by the async query and the rebuild,
 * so the order of calls decides which reply is shown.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using Alrovia.Foundation.Network;
using Alrovia.Service;
using Alrovia.Service.Search;
using System.Collections.ObjectModel;
using Alrovia.Foundation.Primitives;
using Microsoft.Phone.Controls;
using Alrovia.UI.Application;
using KontagentLib;

namespace Alrovia.UI.Search
{
    internal class OneBoxSearchSuggestionListViewModel : Alrovia.UI.Application.ViewModel
    {
        /// <summary>
        /// Captured from POIModel.Current in the constructor; every suggestion query goes through
        /// this instance.
        /// </summary>
        private POIModel _model;
        private string _searchKeyword;
        private Brush _suggesListBackgroundBrush;
        /// <summary>
        /// Last keyword passed to UpdateSuggestionListAsync. It starts null, so even a first call
        /// with "" runs a query, because null differs from "".
        /// </summary>
        private string _queryString;

        /// <summary>
        /// Cleared and refilled in place rather than replaced, so controls bound to this instance
        /// see each change; the setter raises no PropertyChanged.
        /// </summary>
        public ObservableCollection<SuggestItem> SuggestionList
        {
            get;
            set;
        }

        private SuggestionResult _searchSuggestionResult;

        public SuggestionResult SearchSuggestionResult
        {
            get
            {
                return _searchSuggestionResult;
            }

            set
            {
                _searchSuggestionResult = value;
                this.OnPropertyChanged("SearchSuggestionResult");
            }
        }

        public string SearchKeyword
        {
            get
            {
                return _searchKeyword;
            }

            set
            {
                _searchKeyword = value;
                this.OnPropertyChanged("SearchKeyword");
            }
        }

        /// <summary>
        /// Set to opaque black at construction and to the theme brush "locSecondaryBackGroundBrush"
        /// on every update call.
        /// </summary>
        public Brush SuggesListBackgroundBrush
        {
            get
            {
                return _suggesListBackgroundBrush;
            }

            set
            {
                _suggesListBackgroundBrush = value;
                this.OnPropertyChanged("SuggesListBackgroundBrush");
            }
        }

        /// <summary>
        /// Each new instance writes a fresh SearchTransactionId from the current tick count onto
        /// the shared model, so every view model begins a new transaction.
        /// </summary>
        public OneBoxSearchSuggestionListViewModel(PhoneApplicationPage basePage)
        {
            this.SuggestionList = new ObservableCollection<SuggestItem>();

            if (POIModel.Current == null)
            {
                POIModel.Current = new POIModel();
            }

            POIModel.Current.SearchTransactionId = DateTime.Now.Ticks.ToString();                               
            _model = POIModel.Current;
            InitializeData();
        }

        /// <summary>
        /// This is async void, so callers cannot await it. A call whose keyword equals the last one
        /// queried changes only the background and runs no query.
        /// </summary>
        public async void UpdateSuggestionListAsync(string keyword = "")
        {
            this.SuggesListBackgroundBrush = System.Windows.Application.Current.Resources["locSecondaryBackGroundBrush"] as SolidColorBrush;
            if (_queryString != keyword)
            {                
                _queryString = keyword;
                var result = await _model.SearchSuggestionListAsync(keyword);
                // If another call changed _queryString during the await, this reply is stale. For
                // example, "co" is sent and then "cof" is typed before the "co" reply arrives, so
                // that reply is dropped and cannot overwrite the "cof" suggestions.
                if (_queryString != keyword)
                {
                    return;
                }

                this.SearchSuggestionResult = result;
                this.UpdateSuggestionList(this.SearchSuggestionResult);
            }         
        }
        public void InitializeData()
        {
            var AddSearchBoxBGColor = Color.FromArgb(255, 0, 0, 0);
            var addSearchBoxBGBrush = new SolidColorBrush(AddSearchBoxBGColor);
            this.SuggesListBackgroundBrush = addSearchBoxBGBrush;            
        }

        /// <summary>
        /// Clears first, so a null result leaves the list empty. An empty query shows whole labels,
        /// while a non-empty query splits each label around the typed prefix.
        /// </summary>
        private void UpdateSuggestionList(SuggestionResult result = null)
        {
            try
            {
                this.SuggestionList.Clear();

                if (result == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(_queryString))
                {
                    foreach (var item in result.Contents)
                    {
                        SuggestItem suggestItem = new SuggestItem();
                        if (!string.IsNullOrEmpty(item.DisplayLabel))
                        {
                            suggestItem.Leftword = item.DisplayLabel;
                            suggestItem.Suggestion = item.DisplayLabel;
                        } 
                        else
                        {
                            // With no label, the name is taken from the nearby POI's address, or
                            // an empty string when there is no POI.
                            suggestItem.Leftword = item.NearPOI != null ? item.NearPOI.Address.ExtractName() : string.Empty;
                            suggestItem.Suggestion = item.NearPOI != null ? item.NearPOI.Address.ExtractName() : string.Empty;
                        }
                        

                        if (item.NearPOI != null)
                        {
                            suggestItem.IconSource = GetSuggestedItemIcon(item.NearPOI);
                            suggestItem.FormattedAddress = item.NearPOI.Address.FormatAddress(true);
                            // If the POI has no formatted address and the label has a comma after
                            // its first character, such as "Main St, Springfield", the label
                            // itself becomes the address line.
                            if (suggestItem.FormattedAddress.Length < 1 && suggestItem.Suggestion.IndexOf(',') > 0)
                            {
                                suggestItem.FormattedAddress = suggestItem.Suggestion;
                            }
                        }                        

                        this.SuggestionList.Add(suggestItem);
                    }
                }
                else
                {
                    foreach (var item in result.Contents)
                    {
                        SuggestItem suggestItem = new SuggestItem();
                        // Null entries are skipped in this branch; the empty-query branch does not
                        // check for them.
                        if (item != null)
                        {
                            suggestItem.Suggestion = item.DisplayLabel ?? string.Empty;
                            // This is a case-insensitive prefix test. With query "cof" and label
                            // "Coffee Shop", Filter becomes "Cof" in the label's own casing and
                            // Leftword becomes "fee Shop". When the label does not start with the
                            // query, the whole label goes to Leftword.
                            if (suggestItem.Suggestion.ToUpper().IndexOf(_queryString.ToUpper(), 0) == 0)
                            {
                                suggestItem.Filter = suggestItem.Suggestion.Substring(0, _queryString.Length);
                                suggestItem.Leftword = suggestItem.Suggestion.Substring(_queryString.Length);
                            }
                            else
                            {
                                suggestItem.Leftword = suggestItem.Suggestion;
                                suggestItem.Filter = string.Empty;
                            }
                            if (item.NearPOI != null)
                            {
                                suggestItem.IconSource = GetSuggestedItemIcon(item.NearPOI);
                                suggestItem.FormattedAddress = item.NearPOI.Address.FormatAddress(true);
                                if (suggestItem.FormattedAddress.Length < 1 && suggestItem.Suggestion.IndexOf(',') > 0)
                                {
                                    suggestItem.FormattedAddress = suggestItem.Suggestion;
                                }
                            }

                            this.SuggestionList.Add(suggestItem);
                        }
                    }
                }
            }
            catch
            {
                // Any exception part-way through reruns the method with null, which only clears
                // the list, so no half-built list is left shown.
                UpdateSuggestionList(null);
            }
        }

        /// <summary>
        /// Tests categories in a fixed order and the first match wins. A POI that is both
        /// "Favorite" and "Recent" therefore gets the favorite icon, and a POI with none of them
        /// gets the pin.
        /// </summary>
        private string GetSuggestedItemIcon(POI poi)
        {
            string imgSource = "/Assets/Images/searchIcons/list_pin.png";
            if (poi.HasCategory("Favorite"))
            {
                imgSource = "/Assets/Images/searchIcons/list_favorite.png";
            }
            else if (poi.HasCategory("Shared"))
            {
                imgSource = "/Assets/Images/acicons/ac_fav_contacts.png";
            }
            else if (poi.HasCategory("Recent"))
            {
                imgSource = "/Assets/Images/searchIcons/list_recent.png";
            }
            else if (poi.HasCategory("Home"))
            {
                imgSource = "/Assets/Images/acicons/ac_home.png";
            }
            else if (poi.HasCategory("Work"))
            {
                imgSource = "/Assets/Images/acicons/ac_work.png";
            }
            else if (poi.HasCategory("Airport"))
            {
                imgSource = "/Assets/Images/acicons/ac_fav_airports.png";
            }

            return imgSource;
        }

        /// <summary>
        /// Clears the suggestion list, whatever the sender or arguments.
        /// </summary>
        public void OnGetSuggestionListCompleted(object sender, EventArgs e)
        {
            UpdateSuggestionList(null);
        }
    }
}
