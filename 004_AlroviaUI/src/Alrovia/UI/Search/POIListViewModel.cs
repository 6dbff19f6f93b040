/*
 * Turns search results held by a POIModel into numbered list items for the POI result list, and
 * pages through them ten at a time. LoadPOIListItems drains the model's raw result list into three
 * lists: a back-end list of every item loaded so far, a list of sponsored items, and the
 * observable collection the page binds to. The bound collection mirrors the back-end list by index
 * and may end with blank filler rows. The paging methods count only organic (non-sponsored) items,
 * find a page's first row by its Number text, and widen the range by one when a sponsored row sits
 * just before it. Most other properties forward to the POIModel instance, and calling, navigation,
 * sharing, sorting and fetching more results are delegated to it as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.ObjectModel;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Search;
using Alrovia.Foundation;
using System.Threading.Tasks;
using Alrovia.UI.Application;

namespace Alrovia.UI.Search
{
    /// <summary>
    /// Keeps paging state (PageIndex, SelectIndex) itself, while search key, sort, route, selection
    /// and result counts live on the model.
    /// </summary>
    internal class POIListViewModel : ViewModel
    {
        private bool _isShowNavIndicator = false;
        private bool _sortOptionsChecked = false;

        /// <summary>
        /// Bound list shown on the page. It holds the same items at the same indices as
        /// _poiBackEndListItems, optionally followed by blank filler items whose IsContentItem is
        /// false.
        /// </summary>
        private ObservableCollection<POIListItem> _poiResultListItems = null; // Main Item

        /// <summary>
        /// Sponsored items only. Its count is subtracted from the back-end count wherever organic
        /// items are counted for numbering and paging.
        /// </summary>
        private List<POIListItem> _sponsorListItems = null;

        /// <summary>
        /// Created in the constructor. Every pass-through property reads or writes it, so none may
        /// be used before it exists.
        /// </summary>
        private POIModel _model = null;

        /// <summary>
        /// Every item loaded across all batches, sponsored and organic, in load order. It never
        /// holds blank filler items.
        /// </summary>
        private List<POIListItem> _poiBackEndListItems = null;
        private bool _busy;
        private string _pageIndicator;
        public Alrovia.Foundation.Primitives.POI NearbyPOI
        {
            get
            {
                return this._model.SearchNearbyPOI;
            }
            set
            {
                this._model.SearchNearbyPOI = value;
            }
        }
        private string _gridBackGround = null;
        private bool _isShowSelectedGrid = false;
        private Uri _leftArrowImageSource;
        private Uri _rightArrowImageSource;
        private int _poiPinGridOffset = 0;
        private string _poiIndex;
        private string _poiName;
        private string _addressDetails;
        private string _subinfo;
        private string _openImageSource;
        private double _itemWidth = 0;
        private Visibility _searchAlongOptionVisible;

        public int POIPinGridOffset
        {
            get
            {
                return _poiPinGridOffset;
            }

            set
            {
                _poiPinGridOffset = value;
                OnPropertyChanged("POIPinGridOffset");
            }
        }

        public string Number
        {
            get
            {
                return _poiIndex;
            }
            set
            {
                _poiIndex = value;
                OnPropertyChanged("Number");
            }
        }
        public string Name
        {
            get
            {
                return _poiName;
            }
            set
            {
                _poiName = value;
                OnPropertyChanged("Name");
            }
        }

        public string Address
        {
            get
            {
                return _addressDetails;
            }
            set
            {
                _addressDetails = value;
                OnPropertyChanged("Address");
            }
        }

        public string SubInfo
        {
            get
            {
                return _subinfo;
            }
            set
            {
                _subinfo = value;
                OnPropertyChanged("SubInfo");
            }
        }

        public string OpenImageSource
        {
            get
            {
                return _openImageSource;
            }
            set
            {
                _openImageSource = value;
                OnPropertyChanged("OpenImageSource");
            }
        }

        public Uri LeftArrowImageSource
        {
            get
            {
                return _leftArrowImageSource;
            }
            set
            {
                _leftArrowImageSource = value;
                OnPropertyChanged("LeftArrowImageSource");
            }
        }

        public Uri RightArrowImageSource
        {
            get
            {
                return _rightArrowImageSource;
            }
            set
            {
                _rightArrowImageSource = value;
                OnPropertyChanged("RightArrowImageSource");
            }
        }

        #region
        public bool IsContentItem { get; set; }
        public int PageIndex { get; set; }

        public int SelectIndex { get; set; }

        /// <summary>
        /// Stored as the model's CurrentPOI. EnterPOIDetailsPage copies it to the shared
        /// POIModel.Current for the details pages.
        /// </summary>
        public POIListItem SelectItem
        {
            get { return _model.CurrentPOI; }

            set { _model.CurrentPOI = value; }
        }

        public bool IsFullMapShow { get; set; }

        public int SelectedPageIndex { get; set; }

        public ObservableCollection<POIListItem> POIResultListItems
        {
            get
            {
                return _poiResultListItems;
            }
            set
            {
                _poiResultListItems = value;
            }
        }

        public List<POIListItem> POISponsorListItems
        {
            get
            {
                return _sponsorListItems;
            }
        }

        public string GridBackGround
        {
            get
            {
                return _gridBackGround;
            }

            set
            {
                _gridBackGround = value;
                OnPropertyChanged("GridBackGround");
            }
        }

        public string PageIndicator
        {
            get
            {
                return _pageIndicator;
            }

            set
            {
                _pageIndicator = value;
                OnPropertyChanged("PageIndicator");
            }
        }

        public bool IsShowNavIndicator
        {
            get
            {
                return _isShowNavIndicator;
            }

            set
            {
                _isShowNavIndicator = value;
                OnPropertyChanged("IsShowNavIndicator");
            }
        }

        public bool SortOptionsChecked
        {
            get
            {
                return _sortOptionsChecked;
            }

            set
            {
                _sortOptionsChecked = value;
                OnPropertyChanged("SortOptionsChecked");
            }
        }

        public bool Busy
        {
            get
            {
                return _busy;
            }

            set
            {
                // Assigning the same value again raises no change notification.
                if (_busy == value)
                {
                    return;
                }

                _busy = value;
                OnPropertyChanged("Busy");
            }
        }

        public bool IsShowSelectedGrid
        {
            get
            {
                return _isShowSelectedGrid;
            }

            set
            {
                _isShowSelectedGrid = value;
                OnPropertyChanged("IsShowSelectedGrid");
            }
        }

        public Visibility SearchAlongOptionVisible
        {
            get
            {
                return _searchAlongOptionVisible;
            }

            set
            {
                _searchAlongOptionVisible = value;
                OnPropertyChanged("SearchAlongOptionVisible");
            }
        }

        public double ItemWidth
        {
            get
            {
                return _itemWidth;
            }

            set
            {
                _itemWidth = value;
                OnPropertyChanged("ItemWidth");
            }
        }

        public double ItemHeight { get; set; }
        public string ShortMessage { get; set; }
        public string RightArrowImg { get; set; }

        public bool IsPinToStart { get; set; }

        public POI SearchAlongOri
        {
            get
            {
                return _model.SearchAlongOriPOI;
            }
            set
            {
                _model.SearchAlongOriPOI = value;
            }
        }
        public POI SearchAlongDes
        {
            get
            {
                return _model.SearchAlongDesPOI;
            }
            set
            {
                _model.SearchAlongDesPOI = value;
            }
        }

        public Alrovia.Service.Navigation.Route SearchAlongRoute
        {
            get
            {
                return _model.SearchAlongRoute;
            }
            set
            {
                _model.SearchAlongRoute = value;
            }
        }

        public bool HasMore
        {
            get
            {
                return _model.HasMore;
            }
            set
            {
                _model.HasMore = value;
            }
        }

        public Alrovia.Service.Search.SearchAlongOption SearchAlongType
        {
            get
            {
                return _model.SearchAlongType;
            }
            set
            {
                _model.SearchAlongType = value;
            }
        }

        public string Searchkey
        {
            get
            {
                return _model.SearchKey;
            }

            set
            {
                _model.SearchKey = value;
            }
        }

        public Alrovia.Service.Search.SortbyOption SortType
        {
            get
            {
                return _model.SearchSortType;
            }
            set
            {
                _model.SearchSortType = value;
            }
        }

        public Alrovia.Service.Logging.POIDetailsLogInfo CurrentPoiLogInfo
        {
            get
            {
                return _model.CurrentPoiLogInfo;
            }
            set
            {
                _model.CurrentPoiLogInfo = value;
            }

        }

        public string TransactionId
        {
            get
            {
                return _model.SearchTransactionId;
            }

            set
            {
                _model.SearchTransactionId = value;
            }
        }

        public object CurrentSession
        {
            get
            {
                return _model.CurrentSession;
            }
            set
            {
                _model.CurrentSession = value;
            }
        }
        #endregion

#region
        public POIListViewModel()
        {
            POIPinGridOffset = 0;
            PageIndex = 0;
            // Items span the full width of the application's host content.
            ItemWidth = System.Windows.Application.Current.Host.Content.ActualWidth;

            // Must come before SelectItem is assigned below, because that setter writes to
            // _model.CurrentPOI.
            this._model = new POIModel();

            this._poiResultListItems = new ObservableCollection<POIListItem>();
            _poiBackEndListItems = new List<POIListItem>();
            _sponsorListItems = new List<POIListItem>();

            SelectIndex = 0;
            SelectItem = null;
            SearchAlongOptionVisible = Visibility.Collapsed;

            IsPinToStart = false;
        }

        #region

        /// <summary>
        /// Converts whatever the model's result list holds once the model's GetSearchResult
        /// returns.
        /// </summary>
        public void GetSearchResult()
        {
            this._model.GetSearchResult();
            LoadPOIListItems();
        }

        /// <summary>
        /// Does nothing when the model holds no results. Otherwise it appends the new results to
        /// the back-end list after any earlier batches and copies them into the bound collection.
        /// It then clears the model's list so the same results are not added twice.
        /// </summary>
        public void LoadPOIListItems()
        {
            if (this._model.POISearchResultList.Count > 0)
            {
                int sIndex = 0;
                int eIndex = this._model.POISearchResultList.Count;

                // Numbering continues from the organic items already loaded. With 12 back-end
                // items, 2 of them sponsored, nextIndex starts at 10 and the first new organic
                // item is numbered 11.
                int nextIndex = this._poiBackEndListItems.Count - this._sponsorListItems.Count;
                // Marks where this batch starts in the back-end list, for the copy loop below.
                int backEndListItemCount = this._poiBackEndListItems.Count;

                for (int i = sIndex; i < eIndex; i++)
                {
                    var poi = _model.POISearchResultList[i];
                    if (poi != null)
                    {
                        string address = poi.Address.FormatAddress(true).ToUpper();

                        POIListItem item = new POIListItem();
                        item.POI = poi;

                        item.Name = poi.Name;
                        item.Address = address;
                        // Distance text comes from the model; sponsored items overwrite it below.
                        item.SubInfo = GetDistance(poi);

                        item.SponsoredIocn = "/Assets/Images/searchIcons/search_results_number_icon.png";

                        item.RightArrowImg = "/Assets/Images/right-arrow.png";
                        item.ShortMessage = poi.OrganicAds;
                        // Sponsored items get the letter A instead of a number, the Sponsored
                        // label and the closed image. They are also tracked in _sponsorListItems
                        // and do not advance nextIndex.
                        if (poi.HasCategory("Sponsor"))
                        {
                            item.SubInfo = string.Empty;
                            item.Number = "A";
                            item.IsSponsor = true;
                            item.OpenImageSource = "/Assets/Images/searchIcons/closed.png";
                            item.SubInfo = "Sponsored";
                            this._poiBackEndListItems.Add(item);
                            this._sponsorListItems.Add(item);
                        }
                        else
                        {
                            // Incremented before use, so numbering starts at 1 for the first
                            // batch.
                            nextIndex++;
                            item.Number = nextIndex.ToString();
                            item.IsSponsor = false;
                            item.OpenImageSource = "/Assets/Images/searchIcons/open.png";
                            this._poiBackEndListItems.Add(item);
                        }
                    }
                }

                this._model.POISearchResultList.Clear();

                // Inserting at index i instead of appending keeps each item at the same index as
                // in the back-end list. MakeCall relies on this when it reads the bound list with
                // a back-end SelectIndex, and it also places new items ahead of any trailing blank
                // rows.
                for (int i = backEndListItemCount; i < this._poiBackEndListItems.Count; i++)
                {
                    POIListItem item = new POIListItem();
                    item = this._poiBackEndListItems[i];
                    _poiResultListItems.Insert(i, item);
                }

                // Once the model reports no more results, four blank rows pad the end of the list.
                // The count check adds them only when none are there yet.
                if (!this.HasMore && this._poiResultListItems.Count == _poiBackEndListItems.Count)
                {
                    AddBlankItems();
                }
            }
        }

        /// <summary>
        /// Sets PageIndicator for the page at PageIndex, ten organic items per page, against the
        /// model's total available count. Example: PageIndex 2 with 25 organic items loaded and 25
        /// available gives start 21 and end 30, which is clamped to 25, so "21 - 25 of 25".
        /// </summary>
        public void UpdateNavIndicatorInfo()
        {
            int totalCount = _poiBackEndListItems.Count - _sponsorListItems.Count;
            int start, end = 0;

            start = PageIndex * 10 + 1;
            end = PageIndex * 10 + 10;
            if (totalCount > 0)
            {
                // A page that begins past the available total leaves the indicator and the arrows
                // unchanged.
                if (start > _model.MaxAvailablePOIResult)
                {
                    return;
                }

                if (end >= totalCount)
                {
                    end = totalCount;
                }
            }
            else
            {
                // With no organic items, the indicator reads "0 - 0 of 0", and the model's
                // available total is reset to zero as well.
                start = end = _model.MaxAvailablePOIResult = 0;
            }
            PageIndicator = string.Format("{0} - {1} of {2}", start, end, _model.MaxAvailablePOIResult);
            UpdateArrowImage();
        }

        /// <summary>
        /// Picks arrow images from PageIndex and the last page index, which is the available total
        /// divided by ten with integer division; for 25 results the last page is 2. The last-page
        /// check runs first, so with fewer than ten results page 0 shows the right arrow disabled
        /// and the left arrow in its unfocused image rather than disabled.
        /// </summary>
        public void UpdateArrowImage()
        {
            if (PageIndex == GetMaxAvailablePOIResult() / 10)
            {
                RightArrowImageSource = new Uri("/Assets/Images/SearchIcons/next_arrow_unable.png", UriKind.Relative);
                LeftArrowImageSource = new Uri("/Assets/Images/SearchIcons/previous_arrow_unfocused.png", UriKind.Relative);
            }
            else if (PageIndex == 0)
            {
                LeftArrowImageSource = new Uri("/Assets/Images/SearchIcons/previous_arrow_unable.png", UriKind.Relative);
                RightArrowImageSource = new Uri("/Assets/Images/SearchIcons/next_arrow_unfocused.png", UriKind.Relative);
            }
            else
            {
                LeftArrowImageSource = new Uri("/Assets/Images/SearchIcons/previous_arrow_unfocused.png", UriKind.Relative);
                RightArrowImageSource = new Uri("/Assets/Images/SearchIcons/next_arrow_unfocused.png", UriKind.Relative);
            }


        }


        /// <summary>
        /// Returns through start and end the back-end indices of the first and last rows of the
        /// current page, sponsored rows included. start is the index of the item numbered
        /// PageIndex*10+1, moved back by one if a sponsored item sits right before it. end is start
        /// plus the page's organic span, plus one when that sponsor was included. Example: back-end
        /// list [A, 1, 2, ... 12] on page 0 gives start 0 and end 0 + 9 + 1 = 10, the index of item
        /// 10.
        /// </summary>
        public void GetCurrentPoiIndexRange(ref int start, ref int end)
        {
            int totalCount = _poiBackEndListItems.Count;
            if (totalCount > 0)
            {
                int st = PageIndex * 10 + 1;
                int et = PageIndex * 10 + 10;
                bool hasSponsor = false;
                // If no item carries the wanted number, start keeps whatever value the caller
                // passed in.
                for (int i = 0; i < _poiBackEndListItems.Count; i++)
                {
                    if (!_poiBackEndListItems[i].IsSponsor)
                    {
                        int n = 0;
                        // A Number that does not parse gives 0, which never equals a page start of
                        // 1 or more.
                        int.TryParse(_poiBackEndListItems[i].Number, out n);
                        if (n == st)
                        {
                            start = i;
                            // Only one sponsored item directly before the page's first row is
                            // pulled into the range.
                            if (i >= 1 && _poiBackEndListItems[i - 1].IsSponsor)
                            {
                                hasSponsor = true;
                                start = start - 1;
                            }
                            break;
                        }
                    }
                }

                // The last page ends at the organic count: with 25 organic items, page 2 spans
                // numbers 21 to 25.
                if (et >= totalCount - _sponsorListItems.Count)
                {
                    et = totalCount - _sponsorListItems.Count;
                }
                end = start + et - st + (hasSponsor ? 1 : 0);
            }
            else
            {
                start = end = 0;
            }
        }

        /// <summary>
        /// Moves PageIndex one page forward when prev is true and one page back otherwise. It then
        /// selects the first organic item of the new page, reports that page's back-end row range
        /// through start and end in the same way as GetCurrentPoiIndexRange, and updates
        /// PageIndicator. Returns false, with PageIndex unchanged, when there is no such page.
        /// </summary>
        public bool UpdateNavIndicatorInfo(bool prev, ref int start, ref int end)
        {
            int st = 0;
            int et = 0;
            bool hasSponsor = false;

            if (prev)
            {
                // The index is moved first and restored below if the new page would start past the
                // loaded organic items.
                this.PageIndex++;
                st = this.PageIndex * 10 + 1;
                et = this.PageIndex * 10 + 10;

                int totalCount = _poiBackEndListItems.Count - _sponsorListItems.Count;
                // Example: with 25 organic items, moving from page 2 to page 3 gives st 31, which
                // is greater than 25, so the move is undone.
                if (st > totalCount)
                {
                    this.PageIndex--;
                    return false;
                }

                if (et >= totalCount)
                {
                    // end is recomputed below; only the clamped et matters for the range and the
                    // indicator.
                    et = end = totalCount;
                }

                start = st;
                for (int i = 0; i < _poiBackEndListItems.Count; i++)
                {
                    if (!_poiBackEndListItems[i].IsSponsor)
                    {
                        int n = 0;
                        int.TryParse(_poiBackEndListItems[i].Number, out n);
                        if (n == st)
                        {
                            // SelectIndex and SelectItem follow the page's first organic item, not
                            // a sponsored row pulled in before it.
                            SelectIndex = i;
                            start = i;
                            if (i >= 1 && _poiBackEndListItems[i - 1].IsSponsor)
                            {
                                hasSponsor = true;
                                start = start - 1;
                            }
                            SelectItem = _poiBackEndListItems[i];
                            break;
                        }
                    }
                }

                // Example: back-end [A, 1 ... 10, A, 11 ... 20] moving to page 1. Item 11 sits at
                // index 12 after a sponsor, so start is 11 and end is 11 + 9 + 1 = 21, the index
                // of item 20.
                end = start + et - st;
                if (hasSponsor)
                {
                    end = end + 1;
                }

                PageIndicator = string.Format("{0} - {1} of {2}", st, et, _model.MaxAvailablePOIResult);
            }
            else
            {
                // start is set to 0 before the first-page check, so a refused move back returns
                // start as 0 and leaves end as passed in.
                start = st;
                if (this.PageIndex - 1 < 0)
                {
                    return false;
                }

                this.PageIndex--;
                st = this.PageIndex * 10 + 1;
                // Unlike the forward move, et for the earlier page is not clamped to the organic
                // count.
                et = this.PageIndex * 10 + 10;
                for (int i = 0; i < _poiBackEndListItems.Count; i++)
                {
                    if (!_poiBackEndListItems[i].IsSponsor)
                    {
                        int n = 0;
                        int.TryParse(_poiBackEndListItems[i].Number, out n);
                        if (n == st)
                        {
                            SelectIndex = i;
                            start = i;
                            if (i >= 1 && _poiBackEndListItems[i - 1].IsSponsor)
                            {
                                hasSponsor = true;
                                start = start - 1;
                            }
                            SelectItem = _poiBackEndListItems[i];
                            break;
                        }
                    }
                }

                end = start + et - st;
                if (hasSponsor)
                {
                    end = end + 1;
                }
                PageIndicator = string.Format("{0} - {1} of {2}", st, et, _model.MaxAvailablePOIResult);
            }
            return true;
        }

        /// <summary>
        /// Filler rows exist only in the bound collection, never in the back-end list, so they do
        /// not affect numbering or paging counts.
        /// </summary>
        public void AddBlankItems()
        {
            // add 4 blank items
            for (int i = 0; i < 4; i++)
            {
                POIListItem item = new POIListItem();
                item.IsContentItem = false;
                this._poiResultListItems.Add(item);
            }
        }

        /// <summary>
        /// Removes filler rows from the end of the bound collection only, stopping at the first
        /// null or content item.
        /// </summary>
        public void RemoveBlankItems()
        {
            for (int i = this._poiResultListItems.Count - 1; i >= 0; i--)
            {
                if (this._poiResultListItems[i] == null || this._poiResultListItems[i].IsContentItem)
                {
                    break;
                }
                else
                {
                    this._poiResultListItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// True when any item, sponsored or organic, has been loaded.
        /// </summary>
        public bool IsHasSearchList()
        {
            if (this._poiBackEndListItems.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hands the selection and its log info to the shared POIModel.Current, when one exists,
        /// before opening the details pages through a new POIDetailSession. The details pivot items
        /// read POIModel.Current.CurrentPOI when they are built.
        /// </summary>
        public void EnterPOIDetailsPage(AlroviaPhonePage page)
        {
            if (POIModel.Current != null)
            {
                POIModel.Current.CurrentPOI = SelectItem;
                POIModel.Current.CurrentPoiLogInfo = CurrentPoiLogInfo;
            }
            POIDetailSession.Current = new POIDetailSession();
            POIDetailSession.Current.GoToPOIDetailPage();
        }

        /// <summary>
        /// Without a given number, it dials the phone of the bound item at SelectIndex, provided
        /// the list is not empty and that slot is not null. The number, which may still be null or
        /// empty, is then passed to the model.
        /// </summary>
        public void MakeCall(string phoneNumber  = null)
        {
            if(string.IsNullOrEmpty(phoneNumber) && this._poiResultListItems.Count > 0 && 
                this._poiResultListItems[SelectIndex] != null){
                    phoneNumber = _poiResultListItems[SelectIndex].POI.Phone;
            }
            this._model.MakeCall(phoneNumber);
        }

        public void Navigation()
        {
            this._model.Navigation();
        }

        public void EnterShareAddressPage()
        {
            this._model.Share();
        }



        /// <summary>
        /// Empties all three lists and returns to page 0; the model's own state, such as its
        /// available total, is left as it is.
        /// </summary>
        public void ClearSearchResult()
        {
            this._poiResultListItems.Clear();
            this._poiBackEndListItems.Clear();

            this._sponsorListItems.Clear();
            this.PageIndex = 0;
        }

        public async Task<SearchResult> SortByAsync()
        {
            return await this._model.SorybyAsync();
        }

        public async Task<SearchResult> GetMoreAsync()
        {
            return await this._model.GetMoreAsync();
        }

        /// <summary>
        /// UpdateArrowImage divides this by ten to find the last page index.
        /// </summary>
        public int GetMaxAvailablePOIResult()
        {
            return _model.MaxAvailablePOIResult;
        }

        public void ToHomePage()
        {
            this._model.Home();
        }

        public void ToSettingsPage()
        {
            this._model.Settings();
        }

        public string GetDistance(Alrovia.Foundation.Primitives.POI destPOI)
        {
            return _model.GetDistance(destPOI);
        }
        #endregion
        #endregion
    }
}
