/*
 * Runs the search-results screen: a list of POI results stacked over a map, with one pin per
 * loaded result; the list can be swiped away to leave the map, with previous/next paging through
 * groups of ten. On a new navigation the page copies the shared SearchSession into its
 * POIListViewModel, then either reads results already held by the session or runs the search
 * itself, and passes results to the inherited AsyncOperationCompleted. List selection, pin focus
 * and map viewpoint are kept in step through the view model's SelectIndex, _poiPinAnnotationList
 * and _focusedPoiAno, whose Name holds a list index. Scrolling is animated through the page's own
 * ListBoxVerticalOffset property, whose change callback moves the list's ScrollViewer and fetches
 * more results near the bottom. Async searches check _isCancelSearched, set by the back key,
 * before using their result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Device.Location;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Shell;
using Alrovia.Service;
using Alrovia.Service.Map;
using Alrovia.Service.Search;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Feedback;
using Alrovia.UI.Map;
using Alrovia.UI.Purchase;
using Alrovia.Service.Logging;
using Alrovia.UI.Addressing;
using System.Windows.Media;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Primitives;

namespace Alrovia.UI.Search
{
    public partial class POIListPage : AlroviaPhoneEntryPage
    {
        #region Constants and Fields

        /// <summary>
        /// Subtracted from the combined height of the map and selected-POI rows to size the result
        /// list grid in the layout handler; with rows totalling 800 the grid gets 560.
        /// </summary>
        private const short POI_RESULT_LIST_PAGE_SHRINKED_MAP_HEIGHT = 240;
        /// <summary>
        /// Map VerticalOffset used while the list is shown, that is while the nav indicator is
        /// hidden.
        /// </summary>
        private const double TOP = 0.5;
        /// <summary>
        /// Map VerticalOffset used once the list has been swiped away and the nav indicator is
        /// shown.
        /// </summary>
        private const double CENTER = 0;

        /// <summary>
        /// Backing property for ListBoxVerticalOffset. ScrollViewer.VerticalOffset is read-only and
        /// cannot be animated, so GetScrollStoryboard animates this property instead, and
        /// ListBoxVerticalOffsetChanged forwards each new value to the ScrollViewer.
        /// </summary>
        private static readonly DependencyProperty listBoxVerticalOffsetProperty = DependencyProperty.Register(
                "ListBoxVerticalOffset",
                typeof(Double),
                typeof(POIListPage),
                new PropertyMetadata(ListBoxVerticalOffsetChanged));
        private String _fromType = String.Empty;
        /// <summary>
        /// Overlay created by TrySetMapCtrlOptions once the map engine is ready; UpdateMapOverlap
        /// reads its panels, so it has to exist before any swipe animation completes.
        /// </summary>
        private CommonMapOverlap _mapCtlOptions;
        private POIListViewModel _viewModel;
        private PopupContainer _popup;
        private SortOptionsControl _sortOption;
        /// <summary>
        /// Moves the map canvas and the result list grid; its IsShownState tells whether the list
        /// is currently shown, and its four events drive the handlers hooked in InitAnimation.
        /// </summary>
        private POISwipeDownAnimationHelper _swipDownAnimation;
        /// <summary>
        /// Pin currently drawn in focused style; its Name is the list index of its POI as text,
        /// parsed back by the selection, focus and click handlers.
        /// </summary>
        private MapAnnotation _focusedPoiAno;
        /// <summary>
        /// Created on first use; each start gives one 500 ms tick, because DefaultZoomTimerTick
        /// stops it before applying the default zoom and viewpoint.
        /// </summary>
        private DispatcherTimer defaultZoomTimer;
        /// <summary>
        /// ScrollViewer inside POIResultList, found in OnPageLoaded; it is null before the page has
        /// loaded.
        /// </summary>
        private ScrollViewer _poiListBoxScrollviewer;
        /// <summary>
        /// Pins currently added for POIs, passed to LookAtAnnotations to frame the map and searched
        /// by Name when focus moves.
        /// </summary>
        private List<MapAnnotation> _poiPinAnnotationList = new List<MapAnnotation>();
        /// <summary>
        /// True when the session's page type is SearchAlong; it selects route display and the
        /// Nearby/Near Destination buttons instead of the single nearby marker.
        /// </summary>
        private Boolean isSearchAlongRoute;
        /// <summary>
        /// Location picked in the search box; the next DefaultZoomTimerTick centres on it instead
        /// of on the selected POI and then clears it, so it is used once.
        /// </summary>
        private POI userSelectedLocation;
        /// <summary>
        /// Sort menu item, kept so Refresh can remove it when the session becomes a fuzzy search;
        /// null when it was never added.
        /// </summary>
        private ApplicationBarMenuItem _sortMenuOption;
        private SearchRequestLogInfo _searchReqLogInfo;
        /// <summary>
        /// Set by the back key; each async search path checks it after its await, so a result
        /// arriving after cancellation is not applied.
        /// </summary>
        private Boolean _isCancelSearched = false;
        /// <summary>
        /// Set once InitPOIList has run for a new navigation; until then OnPageLoaded shows the
        /// loading popup, and afterwards a map re-initialisation redraws the existing pins instead
        /// of redoing the first-result setup.
        /// </summary>
        private Boolean _isContentLoaded = false;
        /// <summary>
        /// Makes TryUpdateListPageByFirstSearch complete only once per search; each new search,
        /// sort or refresh clears it.
        /// </summary>
        private Boolean _isFirstSearchUpdated = false;
        /// <summary>
        /// True when the host scale factor exceeds 100; after a page of results loads, the list is
        /// then nudged 0.7 items instead of 0.3.
        /// </summary>
        private Boolean _isLargeScreen = System.Windows.Application.Current.Host.Content.ScaleFactor > 100 ? true : false;
        /// <summary>
        /// List offset, in items, saved when the list is swiped away or moved in map mode, and
        /// restored when the list is shown again.
        /// </summary>
        private Double oldVerticalOffset = 0;
        /// <summary>
        /// Keeps RegisterScrollViewerMonitor from hooking the scroll-state event more than once.
        /// </summary>
        private Boolean _isHookedScrollEvent = false;
        #endregion

        #region Constructors and Destructors

        public POIListPage()
        {
            // Order matters: the application bar and texts are set up first, then the swipe
            // animation and the view model, so later handlers find them all in place.
            this.InitializeComponent();
            this.BuildLocalizedApplicationBar();
            this.LoadControlText();
            this.InitAnimation();
            this.InitPageEvent();

            // The pin image source is shared through POIPins.Default and created only when no
            // instance exists yet.
            if (POIPins.Default == null)
            {
                POIPins.Default = new POIPins();
            }

            this.MainMapPanel = this.MapControlGrid;

            // A single log record reused for every search and sort request this page reports; each
            // report overwrites its fields.
            _searchReqLogInfo = new SearchRequestLogInfo();
            
            // Reports a custom event that the results page was displayed.
            KontagentLib.Kontagent.CustomEvent("Searchresults_Page_Displayed","SearchResults",1);
        }

        private void InitPageEvent()
        {
            // The view model is created and bound as DataContext here, so this has to run before
            // any code reads _viewModel.
            this._viewModel = new POIListViewModel();
            this.DataContext = this._viewModel;
            this.OneboxSearch.ParentPage = this;
            // The layout handler is hooked here for the first entry; OnNavigatedFrom unhooks it
            // and OnEntryApplicationCompleted hooks it again on later entries.
            this.LayoutUpdated += OnPOIResultListPageLayoutUpdated;
            this.OneboxSearch.GotFocus += OnOneboxSearchGotFocus;
            this.OneboxSearch.LocationChanged += OnSearchLocationChanged;
        }

        void OnOneboxSearchGotFocus(object sender, RoutedEventArgs e)
        {
            // Stores the current map centre in the shared MapCenter as soon as the search box
            // takes focus, when both the shared instance and the map exist.
            if (MapCenter.Default != null && this.MainMapControl != null)
            {
                MapCenter.Default.MapCenterLocation = this.MainMapControl.CenterLocation;
            }
        }
        #endregion

        #region Properties

        private Double ListBoxVerticalOffset
        {
            get
            {
                // Reads the animatable mirror of the list offset; setting it runs
                // ListBoxVerticalOffsetChanged.
                return (Double)this.GetValue(listBoxVerticalOffsetProperty);
            }

            set
            {
                this.SetValue(listBoxVerticalOffsetProperty, value);
            }
        }
        #endregion

        #region Methods

        private void GetPintoStartParam()
        {
            // Applies parameters from a pinned tile: the Id and Title query values become the
            // search category and the nearby point becomes the last known location. Has to run
            // before GetSearchSessionInfo, which reads the category and nearby point set here.
            if (SearchSession.Current != null && SearchSession.Current.IsPintoStart)
            {
                string _categoryId = null;
                // A missing query key leaves the id or title null.
                NavigationContext.QueryString.TryGetValue("Id", out _categoryId);
                string _categoryTitle = null;
                NavigationContext.QueryString.TryGetValue("Title", out _categoryTitle);

                POICategory _category = new POICategory();
                _category.Id = _categoryId;
                _category.Name = _categoryTitle;
                SearchSession.Current.Category = _category;

                SearchSession.Current.NearbyPOI = new POI();
                GeoPosition<System.Device.Location.GeoCoordinate> _postion = GetLastknownLocation();
                SearchSession.Current.NearbyPOI.Address.Location = _postion.Location;
                // The flag is cleared so the same tile parameters are not applied again, and the
                // previous page is dropped from the back stack.
                SearchSession.Current.IsPintoStart = false;
                this.NavigationService.RemoveBackEntry();

                _viewModel.IsPinToStart = true;
            }
            
        }

        private void GetSearchSessionInfo()
        {
            // Copies the shared SearchSession into the view model: the nearby point, the
            // search-along origin, destination and route, the search-along flag, and the search
            // key with its default sort. Session fields that are null leave the current view-model
            // values unchanged.
            if (SearchSession.Current != null)
            {
                this._viewModel.CurrentSession = SearchSession.Current;
                // A missing nearby point, or one with an unknown location, is replaced by a new
                // POI at the last known device location.
                if(SearchSession.Current.NearbyPOI != null && SearchSession.Current.NearbyPOI.Address.Location.IsUnknown == false)
                {
                    this._viewModel.NearbyPOI = SearchSession.Current.NearbyPOI;
                }
                else
                {
                    POI _poi = new POI();
                    _poi.Address.Location = GetLastknownLocation().Location;
                    this._viewModel.NearbyPOI = _poi;
                }

                if (SearchSession.Current.SearchAlongOri != null)
                {
                    this._viewModel.SearchAlongOri = SearchSession.Current.SearchAlongOri;
                }

                if (SearchSession.Current.SearchAlongDes != null)
                {
                    this._viewModel.SearchAlongDes = SearchSession.Current.SearchAlongDes;
                }

                if (SearchSession.Current.SearchAlongRoute != null)
                {
                    this._viewModel.SearchAlongRoute = SearchSession.Current.SearchAlongRoute;
                    
                }

                // Only this page type turns on route mode; otherwise the flag keeps its current
                // value.
                if (SearchSession.Current.SearchAlongPageType == SearchAlongPageType.SearchAlong)
                {
                    this.isSearchAlongRoute = true;
                }

                if (SearchSession.Current.Category != null && !string.IsNullOrEmpty(SearchSession.Current.Category.Name))
                {
                    this._viewModel.Searchkey = SearchSession.Current.Category.Name;

                    // When the category id appears in this fixed list, results start sorted by
                    // rating, descending, and the session sort is set to match; any other category
                    // starts unsorted.
                    if ("50500,49,702,703,704,705".IndexOf(SearchSession.Current.Category.Id) >= 0)
                    {
                        this._viewModel.SortType = SortbyOption.RATING_DESCENDING;
                        SearchSession.Current.Sortby = SortbyOption.RATING_DESCENDING;
                    }
                    else
                    {
                        this._viewModel.SortType = SortbyOption.NONE;
                    }
                }
                else
                {
                    // Without a named category, the typed search key is shown instead.
                    this._viewModel.Searchkey = SearchSession.Current.SearchKey;
                }
            }
        }

        private void GetPoiListSearchSession()
        {
            // Makes the view model's session current again if another page replaced
            // SearchSession.Current; follow-up requests call this first so that they run against
            // this page's search.
            if (this._viewModel.CurrentSession != null && SearchSession.Current != this._viewModel.CurrentSession)
            {
                //ReSharper disable once CastToConcreteClass
                SearchSession.Current = this._viewModel.CurrentSession as SearchSession;
            }
        }

        private void ShowOrHideSearchAlongOptions()
        {
            // The Nearby/Near Destination options are shown only for a search along a route.
            if (this.isSearchAlongRoute)
            {
                this._viewModel.SearchAlongOptionVisible = Visibility.Visible;
            }
            else
            {
                this._viewModel.SearchAlongOptionVisible = Visibility.Collapsed;
            }
        }

        private void TryUpdateListPageByFirstSearch()
        {
            // Runs once per search and only when both a session result and an initialised map
            // exist, whichever becomes ready last. Each early return leaves the flag unset, so a
            // later call from the map or service callbacks can retry.
            if (_isFirstSearchUpdated)
            {
                return;
            }

            if (SearchSession.Current == null || !SearchSession.Current.HasResult || this.MainMapControl == null || !this.MainMapControl.IsInitializationCompleted)
            {
                return;
            }
            
            if (this._viewModel.POIResultListItems.Count == 0)
            {
                return;
            }
            
            // When a sponsor comes first and other results follow, index 1 is selected instead of
            // 0. For example, with a sponsor at 0 and nine results after it, index 1 is selected,
            // and MakeFirstSponsorVisible later scrolls back so the sponsor can still be seen.
            if (this._viewModel.POIResultListItems[0].POI.HasCategory("Sponsor") && this._viewModel.POIResultListItems.Count > 1)
            {
                this.POIResultList.SelectedIndex = 1;
            }
            else
            {
                if (this._viewModel.POIResultListItems.Count > 0)
                {
                    this.POIResultList.SelectedIndex = 0;
                }
            }

            this._viewModel.SelectIndex = this.POIResultList.SelectedIndex;
            this._viewModel.SelectItem = this.POIResultList.SelectedItem as POIListItem;
            this._viewModel.UpdateArrowImage();
            // Old POI pins are removed before ShowPOIInMap adds pins for the whole range 0 to
            // Count - 1.
            this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.POIPinAnoZOrder);
            this._poiPinAnnotationList.Clear();
            this.ShowPOIInMap(0, this._viewModel.POIResultListItems.Count - 1);
            this._viewModel.UpdateNavIndicatorInfo();
            
            // The default zoom runs 500 ms later; the immediate LookAtViewPointPOI centres on the
            // selection straight away.
            this.StartSettingDefaultZoom();
            this.LookAtViewPointPOI(this._viewModel.SelectIndex);

            _isFirstSearchUpdated = true;
        }
        #region Animation

        private void InitAnimation()
        {
            // Links the swipe animation to the map canvas, the ImgDown image and the list grid.
            // The started handlers adjust the list before it moves and the completed handlers
            // adjust the map afterwards.
            this._swipDownAnimation = new POISwipeDownAnimationHelper(this.MapControlCanvas, this.ImgDown, this.POIResultListGrid);
            this._swipDownAnimation.HiddenAnimationStarted += new EventHandler(OnPOISwipDownAnimationHiddenAnimationStarted);
            this._swipDownAnimation.ShownAnimationStarted += new EventHandler(OnPOISwipDownAnimationShownAnimationStarted);
            this._swipDownAnimation.ShownCompleted += new EventHandler(this.OnPOISwipDownAnimationShownCompleted);
            this._swipDownAnimation.HiddenCompleted += new EventHandler(this.OnPOISwipDownAnimationHiddenCompleted);
        }
        #endregion

        private void LoadControlText()
        {
            this.NearbyButton.Content = StringResource.GetString("IDS_NEARBY");
            this.NearDestinationButton.Content = StringResource.GetString("IDS_SEARCH_NEARDESTNATION");
        }

        private void OnSearchLocationChanged(object sender, EventArgs e)
        {
            // Keeps a location chosen in the search box only when its coordinates are known;
            // unknown locations are ignored.
            if(this.OneboxSearch.ChangedLocation != null && !this.OneboxSearch.ChangedLocation.Address.Location.IsUnknown)
            {
                userSelectedLocation = new POI();
                userSelectedLocation = this.OneboxSearch.ChangedLocation;
            }
        }

        /// <summary>
        ///     Builds the localized application bar.
        /// </summary>
        private void BuildLocalizedApplicationBar()
        {
            // The bar starts hidden; InitPOIList and ResetPOIResultListContent make it visible.
            this.ApplicationBar = new ApplicationBar
            {
                IsVisible = false,
                BackgroundColor = (Color)System.Windows.Application.Current.Resources["locAppBarBackgroundColor"],
                ForegroundColor = (Color)System.Windows.Application.Current.Resources["locAppBarForegroundColor"],
                IsMenuEnabled = true,
            };

            // Drive To
            var driveToButton = new ApplicationBarIconButton(
                new Uri("/Assets/Images/appbarIcons/navigation.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_DRIVE_TO")
            };
            driveToButton.Click += OnClickApplicationBarDriveTo;

            // Call
            var callButton = new ApplicationBarIconButton(
                new Uri("/Assets/Images/appbarIcons/call.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_CALL")
            };
            callButton.Click += OnClickApplicationBarCall;

            // Share
            var shareButton = new ApplicationBarIconButton(
                new Uri("/Assets/Images/appbarIcons/share.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_SHARE")
            };
            shareButton.Click += OnClickApplicationBarShare;

            this.ApplicationBar.Buttons.Add(driveToButton);
            this.ApplicationBar.Buttons.Add(callButton);
            this.ApplicationBar.Buttons.Add(shareButton);

            // Sort Menu option

            var sortMenuOption = new ApplicationBarMenuItem(StringResource.GetString("IDS_SORTED"));
            sortMenuOption.Click += OnClickApplicationBarSort;

            var homeMenuOption = new ApplicationBarMenuItem(StringResource.GetString("IDS_HOMESCREEN"));
            homeMenuOption.Click += this.OnAppBarMenuItemHomeScreenClick;
            var settingsMenuOption = new ApplicationBarMenuItem(StringResource.GetString("IDS_SETTINGS"));
            settingsMenuOption.Click += this.OnAppBarMenuItemSettingsClick;
            var feedBackMenuOption = new ApplicationBarMenuItem(StringResource.GetString("IDS_FEEDBACK_LOWER"));
			feedBackMenuOption.Click += this.OnAppbarMenuItemFeedBackClick;

            // Sorting is offered only for searches that are not fuzzy; when no session exists yet,
            // the sort item is also left out.
            if (SearchSession.Current != null && !SearchSession.Current.IsFuzzySearch)
            {
                this.ApplicationBar.MenuItems.Add(sortMenuOption);
                this._sortMenuOption = sortMenuOption;
            }
            else
            {
                this._sortMenuOption = null; 
            }
            // Home and settings items are left out when IsScout is set; the feedback item is
            // always added.
            if (!AlroviaApplication.Current.IsScout)
            {
                this.ApplicationBar.MenuItems.Add(homeMenuOption);
                this.ApplicationBar.MenuItems.Add(settingsMenuOption);
            }
			this.ApplicationBar.MenuItems.Add(feedBackMenuOption);
            UIHelper.UpdateNetworkFeatureButtonStatus(this);
        }

        private async void InitPOIList()
        {
            // Clears any cancellation left by an earlier back-key press so that this load is
            // applied.
            this._isCancelSearched = false;

            this._viewModel.TransactionId = SearchSession.Current.TransactionId;

            // In route mode the route and its markers are drawn, and the button for the current
            // mode is disabled while the other stays enabled; otherwise the nearby marker is
            // drawn.
            if (this.isSearchAlongRoute)
            {
                this.TryShowSearchAlongRouteInfo();
                if (this._viewModel.SearchAlongType == SearchAlongOption.NEARDESTINATION)
                {
                    this.UpdateSearchAlongOptionButtons(true, false);
                }
                else
                {
                    this.UpdateSearchAlongOptionButtons(false, true);
                }

                // Logs the search-along mode as its enum value; -1 stands for a plain nearby
                // search.
                this._searchReqLogInfo.SearchMode = (int) this._viewModel.SearchAlongType;
            }
            else
            {
                this.TryShowNearbyPOI();
                this._searchReqLogInfo.SearchMode = -1;
            }

            // While the map-only view is showing, the options keep the state set by the swipe
            // handlers.
            if (!this._viewModel.IsShowNavIndicator)
            {
                this.ShowOrHideSearchAlongOptions();
            }

            if (!string.IsNullOrEmpty(this._viewModel.Searchkey))
            {
                this.OneboxSearch.SearchText = this._viewModel.Searchkey;
            }

            
            // The session already holds a result, for example from a search started on the
            // previous page, so the page only needs to read it.
            if (SearchSession.Current.HasResult)
            {
                // Deferred to the dispatcher queue, and the session is checked again inside,
                // because it can change before the callback runs; clearing HasResult keeps the
                // same result from being read twice.
                Dispatcher.BeginInvoke(() =>
                {
                    if (SearchSession.Current != null && SearchSession.Current.HasResult)
                    {
                        this._viewModel.GetSearchResult();
                        this.TryUpdateListPageByFirstSearch();
                        SearchSession.Current.HasResult = false;
                        this.HideLoadingPopup();
                    }
                    
                });
            }
            else
            {
                // Without a session result and with an empty list, the search runs here through
                // the session's SearchingPopup; the app bar stays hidden while it is awaited and
                // is shown again afterwards, whatever the result.
                if (this._viewModel.POIResultListItems.Count == 0)
                {
                   this.HideLoadingPopup();
                   this.ShowApplicationBar(false);
                   
                   SearchingPopup searchView = SearchSession.Current.SearchingPop;
                   SearchResult result = await searchView.SearchAsync();
                   this._searchReqLogInfo.NearPOI = this._viewModel.NearbyPOI;
                   // Fixed value used to tag the source of this request in the log.
                   this._searchReqLogInfo.SearchReqFrom = "6";
                   // Logs the number of returned items, or 0 when the result or its content is
                   // null.
                   this._searchReqLogInfo.PageSize = (result != null && result.Content != null) ? result.Content.Count.ToString() : "0";
                   MISLogService.ReportSearchRequest(_searchReqLogInfo);
                    // A back-key press during the await sets _isCancelSearched, and the result is
                    // then dropped.
                    if (!_isCancelSearched)
                   {
                       AsyncOperationCompleted(result);
                   };
                   this.ShowApplicationBar(true);
                    // A failed search leaves the base buttons of the app bar disabled.
                    if (result != null && !result.IsSuccessful)
                    {
                        SearchDisplayHelper.DisableBaseApplicationbar(this, false);
                    }
                    
                }
            }
        }

        private void ResetPOIResultListContent()
        {
            // Reapplies the view model's selection to the list and shows the app bar; SelectIndex
            // has to be a valid index into POIResultListItems.
            this.POIResultList.SelectedIndex = this._viewModel.SelectIndex;
            this._viewModel.SelectItem = this._viewModel.POIResultListItems[this._viewModel.SelectIndex];
            ShowApplicationBar(true);
        }

		private void StartSettingDefaultZoom()
        {
            // Creates the timer on first use; each call starts it, giving one tick 500 ms later.
            if (defaultZoomTimer == null)
            {
                defaultZoomTimer = new DispatcherTimer();
                defaultZoomTimer.Interval = new TimeSpan(0,0,0,0,500);
                defaultZoomTimer.Tick += new EventHandler(DefaultZoomTimerTick);
            }

            defaultZoomTimer.Start();
        }

        private void DefaultZoomTimerTick(object sender, EventArgs e)
		{
            // Stopping first makes every start produce a single tick. The tick applies zoom level
            // 2 and the map offset for the current view, then centres on the search-box location
            // if one was chosen, or else on the selected POI.
            defaultZoomTimer.Stop();
            if (this.MainMapControl != null)
            {
                this.MainMapControl.ZoomLevel = 2f;
               
                if(this._viewModel.IsShowNavIndicator == false)
                {
                    this.MainMapControl.VerticalOffset = (float)TOP;
                }
                else
                {
                    this.MainMapControl.VerticalOffset = (float)CENTER;
                }


                if (userSelectedLocation != null)
                {
                    MainMapControl.LookAtViewpoint(
                    new GeoCoordinate
                    {
                        Latitude = userSelectedLocation.Address.Location.Latitude,
                        Longitude = userSelectedLocation.Address.Location.Longitude,
                    }, 0);
                    // Cleared so the chosen location is used for only one recentring.
                    userSelectedLocation = null;
                }
                else
                {
                    this.LookAtViewPointPOI(this._viewModel.SelectIndex);
                }
            }
            // Runs even when the map is missing, so the list scroll still matches the selection.
            MakeFirstSponsorVisible();
            
        }

        private void MakeFirstSponsorVisible()
        {
            // Selection at index 1 is what TryUpdateListPageByFirstSearch picks when a sponsor
            // comes first. The list is then scrolled to offset 0 so the sponsor stays visible, or
            // to 1 in map mode, where the top item has to be the selected one.
            if (_viewModel.SelectIndex == 1 && _viewModel.POIResultListItems.Count > 0)
            {
                if (_viewModel.IsShowNavIndicator == false)
                {
                    this._poiListBoxScrollviewer.ScrollToVerticalOffset(0);
                }
                else
                {
                    this._poiListBoxScrollviewer.ScrollToVerticalOffset(1);
                }
            }
        }

        private void UpdateSearchAlongOptionButtons(Boolean isNearbyEnabled, Boolean isNearDestinationEnabled)
        {
            // The button for the active mode is disabled and the other enabled, so only a switch
            // can be requested.
            NearbyButton.IsEnabled = isNearbyEnabled;
            NearDestinationButton.IsEnabled = isNearDestinationEnabled;
        }
        #region Event Handlers

        /// <summary>
        ///     Called when [POI result list page layout updated].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnPOIResultListPageLayoutUpdated(object sender, EventArgs e)
        {
            // Runs on every layout pass while hooked. The map canvas spans both grid rows and the
            // list grid is 240 shorter than that.
            this.MapControlCanvas.Height = this.MapGridRow.ActualHeight + this.SelectedPOIRow.ActualHeight;
            this.POIResultListGrid.Height = this.MapGridRow.ActualHeight + this.SelectedPOIRow.ActualHeight - POI_RESULT_LIST_PAGE_SHRINKED_MAP_HEIGHT;
           
            CompositeTransform transform = this.POIResultListGrid.RenderTransform as CompositeTransform;
            // When the list is swiped down (TranslateY above zero), its translation is reset to
            // its current height less 114, so the hidden position follows size changes; a result
            // of zero or less leaves the translation as it is.
            if (transform.TranslateY > 0)
            {
                double height = this.POIResultListGrid.ActualHeight - 114;
                if (height > 0)
                {
                    transform.TranslateY = height;
                }
                
            }
        }

        /// <summary>
        /// Runs as the list starts to slide away. It switches the view model to map mode and saves
        /// the list offset rounded to the nearest item and clamped to the last item; with 20 items,
        /// an offset of 4.6 saves 5 and an offset of 19.8 saves 19.
        /// </summary>
        private void OnPOISwipDownAnimationHiddenAnimationStarted(object sender, EventArgs e)
        {
            this._viewModel.SearchAlongOptionVisible = Visibility.Collapsed;
            this._viewModel.IsShowNavIndicator = true;

            if (this._poiListBoxScrollviewer != null)
            {
                this.oldVerticalOffset = (int)(this._poiListBoxScrollviewer.VerticalOffset + 0.5);

                if (oldVerticalOffset >= this.POIResultList.Items.Count)
                {
                    oldVerticalOffset = this.POIResultList.Items.Count - 1;
                }

                // If the saved top item is not the selection, the selection falls back to the view
                // model's index when the list's item is not a content item with a POI, and the
                // list scrolls so the selection is the top item.
                if (oldVerticalOffset != this.POIResultList.SelectedIndex)
                {
                    POIListItem item = this.POIResultList.SelectedItem as POIListItem;
                    if (item == null || !item.IsContentItem || item.POI == null)
                    {
                        if (this._viewModel.SelectIndex >= 0 && 
                            this._viewModel.SelectIndex < this.POIResultList.Items.Count)
                        {
                            this.POIResultList.SelectedIndex = this._viewModel.SelectIndex;
                        }
                    }
                    this._poiListBoxScrollviewer.ScrollToVerticalOffset(this.POIResultList.SelectedIndex);
                }

                // When more results exist, blank items are appended while the list is hidden;
                // OnPOISwipDownAnimationShownCompleted removes them again. Scrolling is disabled
                // while the list is away.
                if (this._viewModel.HasMore)
                {
                    this._viewModel.AddBlankItems();
                    this.POIResultList.UpdateLayout();
                }
                this._poiListBoxScrollviewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
        }

        private void OnPOISwipDownAnimationShownAnimationStarted(object sender, EventArgs e)
        {
            // Restores the saved offset and re-enables scrolling as the list starts to come back.
            if (this._poiListBoxScrollviewer != null)
            {
                this._poiListBoxScrollviewer.ScrollToVerticalOffset(this.oldVerticalOffset);
                this._poiListBoxScrollviewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
        }

        /// <summary>
        ///     Called when [POI swip down animation completed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnPOISwipDownAnimationHiddenCompleted(object sender, EventArgs e)
        {
            // Finishes the switch to map mode: the map offset moves to CENTER and UpdateMapOverlap
            // shows the side panels.
            this._viewModel.IsShowNavIndicator = true;
            this._viewModel.Busy = false;

            this.MainMapControl.VerticalOffset = (float)CENTER;

            this.UpdateMapOverlap();
            ClientLog.GetInstance().AddLog(Thread.CurrentThread.ManagedThreadId.ToString(), "OnPOISwipDownAnimationHiddenCompleted");
            int selectedIndex;
            // When the view model's selected item has no POI, the list selects the index held in
            // the focused pin's name, but only if that name parses and lies within the results.
            if (this._viewModel.SelectItem != null && this._viewModel.SelectItem.POI == null && Int32.TryParse(this._focusedPoiAno.Name, out selectedIndex) && selectedIndex < this._viewModel.POIResultListItems.Count)
            {
                this.POIResultList.SelectedIndex = selectedIndex;
            }

            GeoCoordinate location = this.GetSelectedPOILocation();
            if (location != null)
            {
                this.MainMapControl.LookAtViewpoint(location, 0d);
            }

            // The nav indicator text is refreshed before the selection is logged, so the log uses
            // the final selection.
            this._viewModel.UpdateNavIndicatorInfo();
            MISLogService.ReportPOIDetails(MISLogType.SEARCH_POILIST_SELECTED, _viewModel.CurrentPoiLogInfo);
            KontagentLib.Kontagent.CustomEvent("Display_Changed","SearchResults",1);
        }

        private void OnPOISwipDownAnimationShownCompleted(object sender, EventArgs e)
        {
            // Finishes the switch back to list mode: it restores the search-along options, moves
            // the map offset back to TOP, hides the side panels, recentres on the selected POI and
            // removes the blank items added on hiding.
            this.ShowOrHideSearchAlongOptions();

            this._viewModel.IsShowNavIndicator = false;
           this.MainMapControl.VerticalOffset = (float)TOP;

            this.UpdateMapOverlap();
            ClientLog.GetInstance().AddLog(Thread.CurrentThread.ManagedThreadId.ToString(), "OnPOISwipDownAnimationShownCompleted");
            this.MainMapControl.VerticalOffset = (float)TOP;
            GeoCoordinate location = this.GetSelectedPOILocation();
            if (location != null)
            {
                this.MainMapControl.LookAtViewpoint(location, 0d);
            }

            if (this._viewModel.HasMore)
            {
                this._viewModel.RemoveBlankItems();
            }

            KontagentLib.Kontagent.CustomEvent("Display_Changed", "SearchResults", 2);
        }

        private void ScrollToVerticalOffsetWithAnimation()
        {
            // Snaps the list to the nearest whole item after a scroll ends. An offset of 3.4 gives
            // 3 and 3.6 gives 4, clamped to the last item, and the move is animated over 300 ms
            // through ListBoxVerticalOffset, in list mode only.
            if (this._viewModel.POIResultListItems.Count > 0)
            {
                int toBound = (int)(this._poiListBoxScrollviewer.VerticalOffset + 0.5);
                if (toBound >= this.POIResultList.Items.Count)
                {
                    toBound = this.POIResultList.Items.Count - 1;
                }
                
                if (!this._viewModel.IsShowNavIndicator && this._poiListBoxScrollviewer != null)
                {
                    Storyboard autoScrollBoard = GetScrollStoryboard(this._poiListBoxScrollviewer.VerticalOffset, toBound, this);
                    autoScrollBoard.Begin();
                }
            }
        }

        private void OnScrollViewerVisualStateGroupCurrentStateChanged(object sender, VisualStateChangedEventArgs e)
        {
            // Fired by the ScrollViewer's ScrollStates group; only the change to NotScrolling,
            // when a drag or flick ends, starts the snap.
            string stateName = e.NewState.Name;
            if (stateName == "NotScrolling")
            {
                ScrollToVerticalOffsetWithAnimation();
            }
        }

        private bool ScrollToBottomHittest()
        {
            // True when the content left below the current offset, less a fixed 342, is no more
            // than one viewport height.
            double distanceToBottom = this._poiListBoxScrollviewer.ExtentHeight - this._poiListBoxScrollviewer.VerticalOffset - 342;
            double viewportHeight = this._poiListBoxScrollviewer.ViewportHeight;
            return distanceToBottom <= viewportHeight;
        }

        /// <summary>
        /// Registers the list box scroll viewer monitor for scroll state changes.
        /// </summary>
        private void RegisterScrollViewerMonitor()
        {
            // Hooks the ScrollStates group on the ScrollViewer's first visual child, the template
            // root where visual state groups are defined. Runs only once the scroll viewer has
            // been found, and then only once.
            if (this._isHookedScrollEvent)
            {
                return;
            }

            if (this._poiListBoxScrollviewer != null)
            {
                // The flag is set before the lookup, so a group that cannot be found is not
                // searched for again.
                this._isHookedScrollEvent = true;
                FrameworkElement element = VisualTreeHelper.GetChild(this._poiListBoxScrollviewer, 0) as FrameworkElement;
                if (element != null)
                {
                    VisualStateGroup visualStateGroup = ScrollViewerMonitor.FindVisualState(element, "ScrollStates");
                    if (visualStateGroup != null)
                    {
                        visualStateGroup.CurrentStateChanged += OnScrollViewerVisualStateGroupCurrentStateChanged;
                    }
                }
            }
        }

        /// <summary>
        ///     Handles the <c>SelectionChanged</c> event of the POIResultList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void POIResultListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fills the current POI log record when the selection has a POI, then updates the app
            // bar for any selection.
            POIListItem poiItem = this.POIResultList.SelectedItem as POIListItem;
            if (poiItem != null && poiItem.POI != null)
            {
                // Log pages hold 11 items when sponsor items exist and 10 otherwise; index 21 logs
                // page 1 (21 / 11) with sponsors and page 2 (21 / 10) without.
                int pageNum = this._viewModel.POISponsorListItems.Count > 0 ? 11 : 10;
                this._viewModel.CurrentPoiLogInfo.PageName = "0";
                this._viewModel.CurrentPoiLogInfo.PageNumber = (this.POIResultList.SelectedIndex / pageNum).ToString();
                this._viewModel.CurrentPoiLogInfo.PageSize = pageNum.ToString();
                this._viewModel.CurrentPoiLogInfo.PageIndex = this.POIResultList.SelectedIndex.ToString();
                this._viewModel.CurrentPoiLogInfo.poi = poiItem.POI;
                this._viewModel.CurrentPoiLogInfo.TransactionId = this._viewModel.TransactionId;
                this._viewModel.CurrentPoiLogInfo.Distance = this._viewModel.GetDistance(poiItem.POI);
            }

            this.UpdateApplicationStatus();
        }

        private static async void ListBoxVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs for every animated or set value of ListBoxVerticalOffset. It acts only in list
            // mode, once the scroll viewer exists and while no other load is running.
            POIListPage page = d as POIListPage;
            if (page._poiListBoxScrollviewer != null && !page._viewModel.Busy && !page._viewModel.IsShowNavIndicator)
            {
                // Being within 3 of ScrollableHeight counts as the bottom; with ScrollableHeight
                // 17, any offset from 14 up triggers a load when more results exist.
                bool isAtBottom = page._poiListBoxScrollviewer.VerticalOffset + 3 >= page._poiListBoxScrollviewer.ScrollableHeight;
                if (isAtBottom && page._viewModel.HasMore)
                {
                    bool shouldShowBottomHittest = false;
                    // If the selection is within 8 items of the end, the list returns to the
                    // selection after the load; otherwise it is nudged slightly past the offset
                    // that triggered the load.
                    if (page.POIResultList.Items.Count - page.POIResultList.SelectedIndex <= 8)
                    {
                        shouldShowBottomHittest = true;
                    }

                    KontagentLib.Kontagent.CustomEvent("Scrolled_To_Bottom", "SearchResults", 1);
                            
                    // Busy makes further offset changes skip this branch until the fetch ends,
                    // although the animation keeps producing values meanwhile.
                    page._viewModel.Busy = true;

                    // Both cancellation markers are cleared and the page's session is made current
                    // before the follow-up request.
                    page.IsAsyncOperationCanceled = false;
                    page._isCancelSearched = false;
                    page.GetPoiListSearchSession();
                    SearchResult poiResult = await page._viewModel.GetMoreAsync();
                    if (poiResult != null && poiResult.Content != null)
                    {
                        page._searchReqLogInfo.PageSize = poiResult.Content.Count.ToString();
                    }
                    else
                    {
                        page._searchReqLogInfo.PageSize = "0";
                    }
                    MISLogService.ReportSearchRequest(page._searchReqLogInfo);
                    // Results are applied only while the list still holds items; a failed fetch
                    // goes to AsyncOperationCompleted in that case.
                    if (page._viewModel.POIResultListItems.Count > 0)
                    {
                        if (poiResult != null && poiResult.IsSuccessful)
                        {
                            page._viewModel.GetSearchResult();

                            // Map mode could have started during the await, so it is checked again
                            // before the list is scrolled.
                            if(!page._viewModel.IsShowNavIndicator)
                            {
                                if (shouldShowBottomHittest)
                                {
                                    page._poiListBoxScrollviewer.ScrollToVerticalOffset(page.POIResultList.SelectedIndex);
                                }
                                else
                                {
                                    // The nudge is 0.7 items on large screens and 0.3 otherwise,
                                    // added to the offset that triggered the load.
                                    double offset = page._isLargeScreen ? (double) e.NewValue + 0.7 : (double) e.NewValue + 0.3;
                                    if (!page._viewModel.IsShowNavIndicator)
                                    {
                                        page._poiListBoxScrollviewer.ScrollToVerticalOffset(offset);
                                    }
                                }
                            }
                        }
                        else
                        {
                            page.AsyncOperationCompleted(poiResult);
                        }
                    }
                    page._viewModel.Busy = false;
                }
                else if (!page._viewModel.HasMore)
                {
                    // With no more results, the offset stops five items before the end: with 20
                    // items, any value of 15 or more becomes 15.
                    double offset = (double) e.NewValue;
                    if (offset < page.POIResultList.Items.Count - 4 - 1)
                    {
                        page._poiListBoxScrollviewer.ScrollToVerticalOffset((double) e.NewValue);
                    }
                    else
                    {
                        page._poiListBoxScrollviewer.ScrollToVerticalOffset(page.POIResultList.Items.Count - 4 - 1);
                    }
                }
                else
                {
                    // With more results but not yet near the bottom, the animated value is applied
                    // unchanged.
                    page._poiListBoxScrollviewer.ScrollToVerticalOffset((double)e.NewValue);
                }
            }
        }

        /// <summary>
        ///     Handles the <c>Tap</c> event of the POIResultList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GestureEventArgs" /> instance containing the event data.</param>
        private void POIResultListTap(object sender, GestureEventArgs e)
        {
            // A tap on the item the view model already has selected opens it: in address-pick mode
            // the POI goes to AddressSelectMediator, otherwise the details page opens and
            // sponsored and short-message items are reported separately.
            if (this._viewModel.POIResultListItems.Count > 0)
            {
                if (this._viewModel.SelectIndex == this.POIResultList.SelectedIndex)
                {
                    POIListItem selectedItem = this.POIResultList.SelectedItem as POIListItem;
                    if (selectedItem != null && selectedItem.POI != null && selectedItem.IsContentItem)
                    {
                        if (AddressSelectMediator.Current != null)
                        {
                            AddressSelectMediator.Current.AddressSelected = selectedItem.POI;
                            AddressSelectMediator.Current.NotifySelectCompleted();
                        }
                        else
                        {
                            this._viewModel.SelectItem = selectedItem;
                            this._viewModel.EnterPOIDetailsPage(this);

                            if (_viewModel.SelectItem.IsSponsor)
                            {
                                KontagentLib.Kontagent.CustomEvent("POI_Sponsored_Clicked", "SearchResults", 1);
                            }
                            else if ((selectedItem.ShortMessage != null) && (selectedItem.ShortMessage != string.Empty))
                            {                                
                                KontagentLib.Kontagent.CustomEvent("POI_OrganicAd_Clicked", "SearchResults", 1);
                            }

                            KontagentLib.Kontagent.CustomEvent("POI_Clicked", "SearchResults", 1);
                        }
                    }
                }
                else if (this._viewModel.IsShowNavIndicator == false)
                {
                    // A tap that changed the list selection in list mode animates the list to the
                    // tapped item; pin focus moves once the animation completes.
                    if (this._viewModel.SelectItem != null && this._viewModel.SelectItem.IsContentItem)
                    {
                        if (this._poiListBoxScrollviewer != null)
                        {
                            Storyboard autoScrollBoard = GetScrollStoryboard(this._poiListBoxScrollviewer.VerticalOffset, this.POIResultList.SelectedIndex, this);
                            autoScrollBoard.Completed += OnScrollToVerticalOffsetAnimationCompleted;
                            autoScrollBoard.Begin();
                        }
                    }
                }
            }
        }

        private void UpdateApplicationStatus()
        {
            // The app bar buttons are enabled, and a landing logged, only when the list selection
            // carries a POI; any other selection disables them.
            POIListItem currentItem = this.POIResultList.SelectedItem as POIListItem;
            if (currentItem != null && currentItem.POI != null)
            {
                MISLogService.ReportPOIDetails(MISLogType.SEARCH_POILIST_LANDED, this._viewModel.CurrentPoiLogInfo);

                SearchDisplayHelper.DisableBaseApplicationbar(this, true);
            }
            else
            {
                SearchDisplayHelper.DisableBaseApplicationbar(this, false);
            }
        }

        private void OnScrollToVerticalOffsetAnimationCompleted(object sender, EventArgs e)
        {
            // After the tap scroll, the list selection is copied into the view model and the map
            // pins are refocused. This is skipped when there was no earlier selection, nothing
            // changed, or the new item is not a content item with a POI.
            if (this._viewModel.SelectIndex != -1 && this._viewModel.SelectIndex != this.POIResultList.SelectedIndex)
            {
                POIListItem currentItem = this.POIResultList.SelectedItem as POIListItem;
                if (currentItem != null && currentItem.IsContentItem && currentItem.POI != null)
                {
                    this._viewModel.SelectIndex = this.POIResultList.SelectedIndex;
                    this._viewModel.SelectItem = this.POIResultList.SelectedItem as POIListItem;
                    this.FocusedSelectedPOI(this._viewModel.SelectIndex);
                }
                
            }
        }

        private Storyboard GetScrollStoryboard(double fromVerticalOffset, double toVerticalOffset, POIListPage thisPage)
        {
            // Builds a 300 ms animation of the page's ListBoxVerticalOffset between two item
            // offsets; the caller starts it and may hook Completed first.
            Storyboard boardResult = new Storyboard();
            DoubleAnimation ani = new DoubleAnimation();

            ani.From = fromVerticalOffset;
            ani.To = toVerticalOffset;
            ani.Duration = new Duration(TimeSpan.FromMilliseconds(300));

            Storyboard.SetTarget(ani, thisPage);
            Storyboard.SetTargetProperty(ani, new PropertyPath("ListBoxVerticalOffset"));

            boardResult.Children.Add(ani);

            return boardResult;
        }
        #endregion

        private void TrySetMapCtrlOptions()
        {
            // Configures the map only after its engine has initialised: a new overlay, 2D
            // rendering, the TOP offset and panel visibility matching the current swipe state.
            if (this.MainMapControl != null && this.MainMapControl.IsInitializationCompleted)
            {
                this._mapCtlOptions = new CommonMapOverlap(MainMapControl, 0);
                this.MainMapControl.Overlap = this._mapCtlOptions;
                this.MainMapControl.RenderingMode = MapRenderingMode.H2D;
               this.MainMapControl.VerticalOffset = (float)TOP;
                UpdateMapOverlap();
                if (this.MainMapControl.Overlap != null)
                {
                    this.MainMapControl.Overlap.UpdateUI();
                }
            }
        }

        private void ClearMapAnnotations()
        {
            // Removes POI pins, routes and search-along markers from the map.
            this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.POIPinAnoZOrder);
            this.MainMapControl.RemoveAllRoutes();
            this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.SearchAlongAnoZOrder);
        }

        private void UpdateMapOverlap()
        {
            // IsShownState is true while the list is shown: the map's left and right panels are
            // then hidden, and shown in map mode.
            bool overlapStatus = this._swipDownAnimation.IsShownState;

            this._mapCtlOptions.LeftControlPanel.Visibility = overlapStatus ? Visibility.Collapsed : Visibility.Visible;
            this._mapCtlOptions.RightControlPanel.Visibility = overlapStatus ? Visibility.Collapsed : Visibility.Visible;

            // The top line is enabled only when IsScout is set and the list is shown.
            this._mapCtlOptions.IsTopLineEnabled = AlroviaApplication.Current.IsScout ? overlapStatus : false;
        }

        private void ResetMapContent()
        {
            // Redraws pins for the view model's current index range and schedules the default
            // zoom; nothing is drawn unless start is at least 0 and end is above 0.
            int startIndex = 0;
            int endIndex = 0;
            this._viewModel.GetCurrentPoiIndexRange(ref startIndex, ref endIndex);
            if (startIndex >= 0 && endIndex > 0)
            {
                this.ShowPOIInMap(startIndex, endIndex);
                this.StartSettingDefaultZoom();
                this.LookAtViewPointPOI(this._viewModel.SelectIndex);
            }
        }

        private void TryShowNearbyPOI()
        {
            // Draws the nearby search point with an origin marker, and only when it has a known
            // location and the map engine is ready.
            if (SearchSession.Current.NearbyPOI != null && SearchSession.Current.NearbyPOI.Address.Location.IsUnknown == false
             && this.MainMapControl != null && this.MainMapControl.IsInitializationCompleted)
            {
                MapAnnotation nearbyAnnotation = MapAnnotaionHelper.CreateOriginationAnnotation();
                nearbyAnnotation.Location = SearchSession.Current.NearbyPOI.Address.Location;
                nearbyAnnotation.ZOrder = MapAnnotationDisplayOrder.SearchAlongAnoZOrder;
                MainMapControl.AddAnnotation(nearbyAnnotation);
            }
            
        }

        private void TryShowSearchAlongRouteInfo()
        {
            // Needs an initialised map, a route and a destination. The route is drawn and framed,
            // then earlier search-along markers are replaced by an origin marker and a destination
            // marker.
            if (this.MainMapControl != null && this.MainMapControl.IsInitializationCompleted
                && this._viewModel.SearchAlongRoute != null && this._viewModel.SearchAlongDes != null)
            {
                if (this._viewModel.SearchAlongRoute != null)
                {
                    this.MainMapControl.AddRoute(this._viewModel.SearchAlongRoute);
                    this.MainMapControl.LookAtRoute(this._viewModel.SearchAlongRoute);
                }

                // A missing origin, or one with an unknown location, is replaced by the last known
                // device location, and the view model keeps that replacement.
                if (this._viewModel.SearchAlongOri == null || this._viewModel.SearchAlongOri.Address.Location.IsUnknown)
                {
                    this._viewModel.SearchAlongOri = new POI();
                    this._viewModel.SearchAlongOri.Address.Location = this.GetLastknownLocation().Location;
                }

                this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.SearchAlongAnoZOrder);
                MapAnnotation oriAnnotation = MapAnnotaionHelper.CreateOriginationAnnotation();
                oriAnnotation.Location = this._viewModel.SearchAlongOri.Address.Location;
                oriAnnotation.ZOrder = MapAnnotationDisplayOrder.SearchAlongAnoZOrder;
                MainMapControl.AddAnnotation(oriAnnotation);

                if (this._viewModel.SearchAlongDes != null)
                {
                    MapAnnotation desAnnotation = MapAnnotaionHelper.CreateDestinationAnnotation();
                    desAnnotation.Location = this._viewModel.SearchAlongDes.Address.Location;
                    desAnnotation.ZOrder = MapAnnotationDisplayOrder.SearchAlongAnoZOrder;
                    MainMapControl.AddAnnotation(desAnnotation);
                }
            }
        }

        private GeoCoordinate GetSelectedPOILocation()
        {
            // Returns the selected result's coordinates, or null when the list is empty, the index
            // is past the end, or the item has no POI.
            GeoCoordinate result = null;
            int count = this._viewModel.POIResultListItems.Count;
            if (count > 0 && this._viewModel.SelectIndex < count)
            {
                POIListItem selectPoiListItem = this._viewModel.POIResultListItems[this._viewModel.SelectIndex];
                if (selectPoiListItem != null && selectPoiListItem.POI != null)
                {
                    result = new GeoCoordinate
                    {
                        Latitude = selectPoiListItem.POI.Address.Location.Latitude,
                        Longitude = selectPoiListItem.POI.Address.Location.Longitude,
                        Altitude = selectPoiListItem.POI.Address.Location.Altitude
                    };
                }
            }

            return result;
        }

        private void ShowPOIInMap(int start, int end)
        {
            // Adds pins for indexes start to end inclusive. The selected index is added last, in
            // focused style, and stored in _focusedPoiAno. Callers clear the old pins first.
            if (this.MainMapControl != null)
            {
                int selectedIndex = -1;
                MapAnnotation anno = null;
                for (int i = start; i <= end; i++)
                {
                    if (this._viewModel.SelectIndex == i)
                    {
                        selectedIndex = i;
                    }
                    else
                    {
                        anno = AddPOIAnnotation(i, false);
                    }

                    if (anno != null)
                    {
                        this._poiPinAnnotationList.Add(anno);
                    }
                }

                if (selectedIndex != -1)
                {
                    anno = AddPOIAnnotation(selectedIndex, true);
                    this._focusedPoiAno = anno;
                    this._poiPinAnnotationList.Add(anno);
                }

                // Frames all pins in the view, then schedules the default zoom, which later
                // recentres on the selection.
                this.MainMapControl.LookAtAnnotations(this._poiPinAnnotationList);

                this.StartSettingDefaultZoom();
            }
        }

        private void LookAtViewPointPOI(int index)
        {
            // Centres the map on the POI at index; an index past the end or an item without a POI
            // is ignored.
            if (index < this._viewModel.POIResultListItems.Count)
            {
                POIListItem poiListItem = this._viewModel.POIResultListItems[index];
                if (poiListItem != null && poiListItem.POI != null)
                {
                    GeoCoordinate location = new GeoCoordinate
                                             {
                                                 Latitude = poiListItem.POI.Address.Location.Latitude, 
                                                 Longitude = poiListItem.POI.Address.Location.Longitude, 
                                                 Altitude = poiListItem.POI.Address.Location.Altitude
                                             };

                    MainMapControl.LookAtViewpoint(location, 0);
                }
            }
        }

        private void RemovePOIAnnotation(int index)
        {
            // Removes from the map every stored pin whose Name equals the index.
            for (int i = 0; i < this._poiPinAnnotationList.Count; i++)
            {
                if (this._poiPinAnnotationList[i] != null && this._poiPinAnnotationList[i].Name == index.ToString())
                {
                    this.MainMapControl.RemoveAnnotation(this._poiPinAnnotationList[i]);
                }
            }
        }

        private int CalculatePageIndex(int index)
        {
            // Finds the group of ten holding the item at index, using its displayed Number when
            // that is numeric and the index otherwise.
            int i = index;
            // A sponsor with no numeric Number takes the next item's Number if that item has a POI
            // and a numeric Number, and falls back to its own index otherwise.
            if (!Int32.TryParse(this._viewModel.POIResultListItems[index].Number, out i) && this._viewModel.POIResultListItems[index].IsSponsor)
            {
                if (index + 1 < this._viewModel.POIResultListItems.Count && this._viewModel.POIResultListItems[index + 1].POI != null)
                {
                    if (!Int32.TryParse(this._viewModel.POIResultListItems[index + 1].Number, out i))
                    {
                        i = index;
                    }
                }
                else
                {
                    i = index;
                }
            }

            // Numbers count from 1, so one is subtracted: Number 15 gives 14 / 10 = page 1, and
            // Number 10 gives 9 / 10 = page 0.
            if (i > 0)
            {
                i--;
            }

            return i / 10;
        }

        private void FocusedSelectedPOI(int index)
        {
            // Moves pin focus to the item at index and logs the focus either way.
            bool found = false;

            for (int i = 0; i < this._poiPinAnnotationList.Count; i++)
            {
                if (this._poiPinAnnotationList[i].Name == index.ToString())
                {
                    found = true;
                    break;
                }
            }

            // When a pin for index is already drawn and is not the focused one, the old focused
            // pin is redrawn plain, the pin at index is redrawn focused, and the map recentres.
            if (found && index.ToString() != this._focusedPoiAno.Name)
            {
                this.MainMapControl.RemoveAnnotation(this._focusedPoiAno);
                this.RemovePOIAnnotation(index);
                int prePoi = 0;
                Int32.TryParse(this._focusedPoiAno.Name, out prePoi);
                MapAnnotation preAnno = AddPOIAnnotation(prePoi, false);
                if (preAnno != null)
                {
                    this._poiPinAnnotationList.Add(preAnno);
                }
                this._focusedPoiAno = AddPOIAnnotation(index, true);
                if (this._focusedPoiAno != null)
                {
                    this._poiPinAnnotationList.Add(this._focusedPoiAno);
                }
                this.LookAtViewPointPOI(index);
            }
            else
            {
                // Otherwise (no pin for index, or it is already focused) the page index is
                // recomputed and the pins of that page replace the current ones.
                if (this._viewModel.POIResultListItems[this._viewModel.SelectIndex].POI != null)
                {
                    this._viewModel.PageIndex = this.CalculatePageIndex(index);

                    int start = 0;
                    int end = 0;
                    this._viewModel.GetCurrentPoiIndexRange(ref start, ref end);
                    this.MainMapControl.RemoveAnnotations(this._poiPinAnnotationList);
                    this._poiPinAnnotationList.Clear();
                    this.ShowPOIInMap(start, end);
                    this.LookAtViewPointPOI(this._viewModel.SelectIndex);
                }
            }

            MISLogService.ReportPOIDetails(MISLogType.SEARCH_POILIST_FOCUSED, this._viewModel.CurrentPoiLogInfo);
        }

        private MapAnnotation AddPOIAnnotation(int index, bool isFocused)
        {
            // Creates and adds a clickable image pin for the POI at index, choosing the image by
            // the item's Number and focus state. Returns null when index is past the end or the
            // item has no POI.
            if (index < this._viewModel.POIResultListItems.Count)
            {
                POIListItem poiListItem = this._viewModel.POIResultListItems[index];
                if (this._viewModel.POIResultListItems[index] != null && this._viewModel.POIResultListItems[index].POI != null)
                {
                    Byte[] pin = POIPins.Default.GetPin(poiListItem.Number, isFocused);

                    MapAnnotation anno = new MapAnnotation();
                    anno.Data = pin;
                    anno.Location = new GeoCoordinate
                                    {
                                        Latitude = poiListItem.POI.Address.Location.Latitude,
                                        Longitude = poiListItem.POI.Address.Location.Longitude,
                                        Altitude = poiListItem.POI.Address.Location.Altitude
                                    };
                    // The index stored as text lets AnnotationClicked and the focus logic map a
                    // pin back to its list item.
                    anno.Name = index.ToString();
                    anno.ZOrder = MapAnnotationDisplayOrder.POIPinAnoZOrder;
                    anno.Type = MapAnnotationType.Image;
                    anno.PivotX = 0.5f;
                    anno.PivotY = 0;
                    anno.Width = POIPins.Default.ActualWidth;
                    anno.Height = POIPins.Default.ActualHeight;
                    anno.IsClickable = true;
                    anno.Click = new EventHandler<string>(this.AnnotationClicked);

                    MainMapControl.AddAnnotation(anno);
                    return anno;
                }
            }

            return null;
        }

        private void AnnotationClicked(object sender, string annoName)
        {
            // Acts only in map mode and for a pin other than the focused one; a tap on a list-mode
            // map or on the focused pin does nothing.
            if (this._viewModel.IsShowNavIndicator && annoName != this._focusedPoiAno.Name)
            {
                int selectedIndex = 0;
                // A name that does not parse gives index 0.
                Int32.TryParse(annoName, out selectedIndex);
                int i = selectedIndex;

                // Focus is swapped as in FocusedSelectedPOI: the old focused pin is redrawn plain
                // and the tapped one is redrawn focused.
                this.RemovePOIAnnotation(i);
                this.MainMapControl.RemoveAnnotation(this._focusedPoiAno);
                int prePoi = 0;
                Int32.TryParse(this._focusedPoiAno.Name, out prePoi);
                MapAnnotation preAnno = AddPOIAnnotation(prePoi, false);
                if (preAnno != null)
                {
                    this._poiPinAnnotationList.Add(preAnno);
                }
                this._focusedPoiAno = AddPOIAnnotation(i, true);
                if (this._focusedPoiAno != null)
                {
                    this._poiPinAnnotationList.Add(this._focusedPoiAno);
                }

                this.LookAtViewPointPOI(i);

                if (i < this._viewModel.POIResultListItems.Count)
                {
                    this.POIResultList.SelectedIndex = i;
                    // The list is hidden in map mode, so the selection and the saved offset are
                    // updated with scrolling kept disabled, ready for when the list returns.
                    this.oldVerticalOffset = this.POIResultList.SelectedIndex;
                    this._poiListBoxScrollviewer.ScrollToVerticalOffset(this.oldVerticalOffset);
                    this._poiListBoxScrollviewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    this._viewModel.SelectIndex = i;
                    this._viewModel.SelectItem = this.POIResultList.SelectedItem as POIListItem;
                }

                KontagentLib.Kontagent.CustomEvent("Location_Pin_Clicked","SearchResults",1);
            }
        }

        private void OnAppBarMenuItemHomeScreenClick(object sender, EventArgs e)
        {
            // Navigates to the home page through the view model.
            this._viewModel.ToHomePage();
        }

        private void OnAppBarMenuItemSettingsClick(object sender, EventArgs e)
        {
            this._viewModel.ToSettingsPage();
        }

        private void OnDriveToButtonClick(object sender, MouseButtonEventArgs e)
        {
            // Starts navigation using whatever item the view model currently has selected.
            this._viewModel.Navigation();
            KontagentLib.Kontagent.CustomEvent("Drive_Clicked","SearchResults",1);
        }

        private void OnCallButtonClick(object sender, MouseButtonEventArgs e)
        {
            // Calls the phone number of the view model's selected result; SelectIndex has to point
            // at an item with a POI.
            this._viewModel.SelectItem = this._viewModel.POIResultListItems[this._viewModel.SelectIndex];
            this._viewModel.MakeCall(this._viewModel.SelectItem.POI.Phone);
            KontagentLib.Kontagent.CustomEvent("Call_Clicked","SearchResults",1);
        }

        private void OnShareButtonClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the share page for the selected address.
            this._viewModel.EnterShareAddressPage();
            KontagentLib.Kontagent.CustomEvent("Share_Clicked","SearchResults",1);
        }

        private void OnAppbarMenuItemFeedBackClick(object sender, EventArgs e)
        {
            // Opens feedback with a new FeedbackSession of type poilist. The category, transaction
            // id and page index are added when a session exists, and the search key and nearby
            // location are always set when available.
            FeedbackSession.Current = new FeedbackSession();
            FeedbackSession.Current.feedbackType = "poilist";
            if (SearchSession.Current != null)
            {
                if (SearchSession.Current.Category != null)
                {
                    FeedbackSession.Current.SearchCatName = SearchSession.Current.Category.Name;
                }
                if(SearchSession.Current.TransactionId != null)
                {
                    FeedbackSession.Current.TransactionId = SearchSession.Current.TransactionId; 
                }

                FeedbackSession.Current.PageIndex = this._viewModel.PageIndex.ToString();
            }
            

            FeedbackSession.Current.SearchKeyword = this._viewModel.Searchkey;

            if (this._viewModel.NearbyPOI != null && this._viewModel.NearbyPOI.Address != null)
            {
                 FeedbackSession.Current.PoiListLocation = this._viewModel.NearbyPOI.Address.Location;
            }

            FeedbackSession.Current.ShowFeedbackPage();
        }

        private void OnRightArrowTap(object sender, GestureEventArgs e)
        {
            // Opens the details page for the view model's current selection.
            this._viewModel.EnterPOIDetailsPage(this);
        }

        private async void OnSearchAlongNearByClicked(object sender, RoutedEventArgs e)
        {
            // Switches a route search to Nearby: its own button is disabled, the first-update flag
            // is reset, and the session gets the last known location with a new search service and
            // popup before searching again.
            KontagentLib.Kontagent.CustomEvent("Nearby", "SearchResults", 1);
            this.UpdateSearchAlongOptionButtons(false, true);
            SearchDisplayHelper.DisableBaseApplicationbar(this, false);

            this.GetPoiListSearchSession();

            this._isFirstSearchUpdated = false;     

            SearchSession.Current.SearchAlongOptions = SearchAlongOption.NEARBY;
            SearchSession.Current.NearbyPOI = new POI();
            SearchSession.Current.NearbyPOI.Address.Location = this.GetLastknownLocation().Location;
            this._viewModel.NearbyPOI = SearchSession.Current.NearbyPOI;

            SearchSession.Current.SearchSvr = new SearchService();
            SearchSession.Current.SearchingPop = new SearchingPopup();
            this._viewModel.CurrentSession = SearchSession.Current;

            this.IsAsyncOperationCanceled = false;
            this._isCancelSearched = false;

            SearchResult poiResult = await SearchSession.Current.SearchingPop.SearchAsync();
            
            SearchDisplayHelper.DisableBaseApplicationbar(this, true);
            // The result is applied only when it was not cancelled and the session is still in
            // Nearby mode, so a later switch to Near Destination takes priority.
            if (!_isCancelSearched && SearchSession.Current.SearchAlongOptions == SearchAlongOption.NEARBY)
            {
                this.DealWithSearchAlongResult(SearchAlongOption.NEARBY, poiResult);
            }
        }

        private async void OnSearchAlongNearDesClicked(object sender, RoutedEventArgs e)
        {
            // Same flow as the Nearby switch, but the route destination becomes the search point.
            KontagentLib.Kontagent.CustomEvent("Near_Destination","SearchResults",1);
            SearchDisplayHelper.DisableBaseApplicationbar(this, false);
            this.UpdateSearchAlongOptionButtons(true, false);

            this.GetPoiListSearchSession();

            SearchSession.Current.NearbyPOI = this._viewModel.SearchAlongDes;
            this._viewModel.NearbyPOI = SearchSession.Current.NearbyPOI;
            SearchSession.Current.SearchAlongOptions = SearchAlongOption.NEARDESTINATION;
            SearchSession.Current.SearchSvr = new SearchService();
            SearchSession.Current.SearchingPop = new SearchingPopup();
            this._viewModel.CurrentSession = SearchSession.Current;

            this.IsAsyncOperationCanceled = false;
            this._isCancelSearched = false;
            this._isFirstSearchUpdated = false;

            SearchResult poiResult = await SearchSession.Current.SearchingPop.SearchAsync(); 
           
            SearchDisplayHelper.DisableBaseApplicationbar(this, true);
            if (!_isCancelSearched && SearchSession.Current.SearchAlongOptions == SearchAlongOption.NEARDESTINATION)
            {
                this.DealWithSearchAlongResult(SearchAlongOption.NEARDESTINATION, poiResult);
            }
        }

        private void DealWithSearchAlongResult(SearchAlongOption alongType, SearchResult poiResult)
        {
            // On success, the old results and pins are cleared before AsyncOperationCompleted
            // receives the new ones.
            if (alongType == SearchAlongOption.NEARBY)
            {
                if (poiResult.IsSuccessful)
                {
                    this.ClearPoiList();
                }
                else
                {
                    // On failure, if results remain, the buttons go back to the mode active before
                    // the switch; with no results, the base app bar is disabled.
                    if (this._viewModel.IsHasSearchList())
                    {
                        this.UpdateSearchAlongOptionButtons(true, false);
                    }
                    else
                    {
                        SearchDisplayHelper.DisableBaseApplicationbar(this, false);
                    }
                }

                AsyncOperationCompleted(poiResult);
            }
            else
            {
                if (poiResult.IsSuccessful)
                {
                    this.ClearPoiList();
                }
                else
                {
                    if (this._viewModel.IsHasSearchList())
                    {
                        this.UpdateSearchAlongOptionButtons(false, true);
                    }
                    else
                    {
                        SearchDisplayHelper.DisableBaseApplicationbar(this, false);
                    }
                }

                AsyncOperationCompleted(poiResult);
            }
        }

        private void ClearPoiList()
        {
            // Empties the results, selects index 0 and removes the POI pins together, so the list
            // and the map stay in step.
            this._viewModel.ClearSearchResult();
            this._viewModel.SelectIndex = 0;
            this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.POIPinAnoZOrder);
            this._poiPinAnnotationList.Clear();
        }

        private void PrevTap(object sender, GestureEventArgs e)
        {
            // Shows the previous group in map mode; nothing happens on page 0 or when the view
            // model reports no change.
            if (this._viewModel.PageIndex == 0)
            {
                return;
            }

            int startIndex = 0;
            int endIndex = 0;
            if (this._viewModel.UpdateNavIndicatorInfo(false, ref startIndex, ref endIndex))
            {
                this.ViewNextGroupPOIResult(startIndex, endIndex);
                this.LookAtViewPointPOI(this._viewModel.SelectIndex);
                this._viewModel.UpdateArrowImage();
            }
        }

        private void UpdateNextGroupPOIResult()
        {
            // After more results load in map mode, advances to the next group if the view model
            // allows it, then refreshes the arrows, zoom and viewpoint.
            if (this._viewModel.IsShowNavIndicator)
            {
                int startIndex = 0;
                int endIndex = 0;
                if (this._viewModel.UpdateNavIndicatorInfo(true, ref startIndex, ref endIndex))
                {
                    this.ViewNextGroupPOIResult(startIndex, endIndex);
                }
                
                this._viewModel.UpdateArrowImage();
                StartSettingDefaultZoom();
                this.LookAtViewPointPOI(this._viewModel.SelectIndex);
            }
        }

        private async void NextTap(object sender, GestureEventArgs e)
        {
            // Stops on the last page, the maximum available count divided by ten: with 25
            // available results, paging ends at page 2.
            if (this._viewModel.PageIndex == this._viewModel.GetMaxAvailablePOIResult() / 10)
            {
                return;
            }

            int startIndex = 0;
            int endIndex = 0;
            if (this._viewModel.UpdateNavIndicatorInfo(true, ref startIndex, ref endIndex))
            {
                this.ViewNextGroupPOIResult(startIndex, endIndex);
                this._viewModel.UpdateArrowImage();
            }
            else
            {
                // When the loaded results end before that page but the server has more, they are
                // fetched first. The session popup is used when present; otherwise the view model
                // fetches them behind a loading popup.
                if (this._viewModel.HasMore)
                {
                    SearchDisplayHelper.DisableBaseApplicationbar(this, false);

                    SearchResult svrResult = null;
                    this.IsAsyncOperationCanceled = false;
                    this._isCancelSearched = false;

                    this.GetPoiListSearchSession();
                    if (SearchSession.Current != null && SearchSession.Current.SearchingPop != null)
                    {
                        svrResult = await SearchSession.Current.SearchingPop.GetMoreAsync();
                    }
                    else
                    {
                        this.ShowLoadingPopup("");
                        svrResult = await this._viewModel.GetMoreAsync();
                        this.HideLoadingPopup();
                    }

                    // Skipped after a back-key press; otherwise success advances a group and
                    // re-enables the app bar, and failure goes to AsyncOperationCompleted.
                    if (!_isCancelSearched)
                    {
                        if (svrResult != null && svrResult.IsSuccessful)
                        {
                            this._viewModel.GetSearchResult();
                            this.UpdateNextGroupPOIResult();
                            SearchDisplayHelper.DisableBaseApplicationbar(this, true);
                        }
                        else
                        {
                            AsyncOperationCompleted(svrResult);
                        }
                    }
                }
            }            
        }

        private void ViewNextGroupPOIResult(int start, int end)
        {
            // Syncs the list to the view model's selection with scrolling disabled and replaces
            // the pins with those for start to end.
            this.POIResultList.SelectedIndex = this._viewModel.SelectIndex;
            this.oldVerticalOffset = this.POIResultList.SelectedIndex;
            this._poiListBoxScrollviewer.ScrollToVerticalOffset(this.oldVerticalOffset);
            this._poiListBoxScrollviewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

            this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.POIPinAnoZOrder);
            this._poiPinAnnotationList.Clear();
            this.ShowPOIInMap(start, end);

            this.LookAtViewPointPOI(this._viewModel.SelectIndex);
        }

        private void ShowApplicationBar(bool isShow)
        {
            // Writes visibility only when it changes.
            if (this.ApplicationBar.IsVisible != isShow)
            {
                this.ApplicationBar.IsVisible = isShow;
            }
        }

        private void OnClickApplicationBarDriveTo(object sender, EventArgs e)
        {
            // Takes the selection from the list itself before starting navigation.
            this._viewModel.SelectItem = this.POIResultList.SelectedItem as POIListItem;
            this._viewModel.Navigation();
            KontagentLib.Kontagent.CustomEvent("Drive_Clicked","SearchResults",1);
        }

        private void OnClickApplicationBarCall(object sender, EventArgs e)
        {
            this._viewModel.MakeCall(null);
            KontagentLib.Kontagent.CustomEvent("Call_Clicked","SearchResults",1);
        }

        private void OnClickApplicationBarShare(object sender, EventArgs e)
        {
            // Opens the share page for the selected address.
            this._viewModel.EnterShareAddressPage();
            KontagentLib.Kontagent.CustomEvent("Share_Clicked","SearchResults",1);
        }

        private void OnClickApplicationBarSort(object sender, EventArgs e)
        {
            // Opens the sort picker when results exist and no picker is showing, and disables the
            // base app bar until a choice is made.
            if (this._viewModel.POIResultListItems.Count > 0)
            {
                if (this._popup == null || !this._popup.IsShown)
                {
                    this._popup = new PopupContainer(this, false);
                    this._sortOption = new SortOptionsControl(this._viewModel.SortType);
                    this._sortOption.SortOptionsChoosed += OnGetSortOptionsSelected;
                    this._popup.Show(this._sortOption);
                    SearchDisplayHelper.DisableBaseApplicationbar(this, false);
                }
            }
        }

        public async void OnGetSortOptionsSelected(object sender, EventArgs e)
        {
            // Closes the picker and unhooks this handler, so the next picker gets a fresh
            // subscription.
            this._popup.Close();
            this._sortOption.SortOptionsChoosed -= this.OnGetSortOptionsSelected;
            // Only a changed sort fetches again, through the session popup or, without one, the
            // view model behind a loading popup.
            if (this._viewModel.SortType != this._sortOption.GetSortType())
            {
                this._viewModel.SortType = this._sortOption.GetSortType();

                SearchResult poiResult = null;
                this._isCancelSearched = false;
                this.IsAsyncOperationCanceled = false;
                this._isFirstSearchUpdated = false;

                this.GetPoiListSearchSession();
                if (SearchSession.Current != null && SearchSession.Current.SearchingPop != null)
                {
                    poiResult = await SearchSession.Current.SearchingPop.SorybyAsync(this._viewModel.SortType);
                }
                else
                {
                    this.ShowLoadingPopup(""); 
                    poiResult = await this._viewModel.SortByAsync();
                    this.HideLoadingPopup(); 
                }

                this._searchReqLogInfo.SortBy = this._viewModel.SortType;
                this._searchReqLogInfo.Count = this.POIResultList.Items.Count().ToString();
                MISLogService.ReportSortPOIResult(this._searchReqLogInfo);

                if (this._sortOption.GetSortType() == SortbyOption.RATING_DESCENDING)
                {
                    KontagentLib.Kontagent.CustomEvent("Sorting_Clicked","SearchResults",2);
                }
                else if (this._sortOption.GetSortType() == SortbyOption.NONE)
                {
                    KontagentLib.Kontagent.CustomEvent("Sorting_Clicked","SearchResults",1);
                }

                // The list, page index and pins are cleared before AsyncOperationCompleted
                // receives the sorted result.
                this._viewModel.ClearSearchResult();
                this._viewModel.SelectIndex = 0;
                this._viewModel.PageIndex = 0;
                
                if (this.MainMapControl != null)
                {
                    this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.POIPinAnoZOrder);
                }
                
                this._poiPinAnnotationList.Clear();

                if (!_isCancelSearched)
                {
                    AsyncOperationCompleted(poiResult);
                };
            }

            // The base app bar is enabled again whether or not the sort changed.
            SearchDisplayHelper.DisableBaseApplicationbar(this, true);
        }

        public override void Refresh()
        {
            // Reloads the page from the current session: it updates the search text and removes
            // the sort item for fuzzy searches.
            if (SearchSession.Current != null)
            {
                OneboxSearch.SearchText = SearchSession.Current.SearchKey;
                if (SearchSession.Current.IsFuzzySearch)
                {
                 if (base.ApplicationBar.MenuItems.Contains(_sortMenuOption))
                         base.ApplicationBar.MenuItems.Remove(_sortMenuOption);
                }   
            }
            
            this.POIResultList.Focus();
            // Clears results and pins before the session is read again, then replays any results
            // the session's search service already holds.
            this._isFirstSearchUpdated = false;
            this._viewModel.ClearSearchResult();
            this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.POIPinAnoZOrder);
            this._poiPinAnnotationList.Clear();
            
            this.GetSearchSessionInfo();

            if (SearchSession.Current != null && SearchSession.Current.SearchSvr != null && SearchSession.Current.SearchSvr.Results != null)
            {
                AsyncOperationCompleted(SearchSession.Current.SearchSvr.Results);
            }
        }
        
        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            // Results are re-read and the first-result setup runs only when the list is empty or
            // starts with a non-content item; a list already holding content is left unchanged.
            bool isBackFromMapPage = true;

            if (this._viewModel.POIResultListItems.Count <= 0)
            {
                isBackFromMapPage = true;
            }
            else if (this._viewModel.POIResultListItems[0] != null && !this._viewModel.POIResultListItems[0].IsContentItem)
            {
                isBackFromMapPage = true;
            }
            else
            {
                isBackFromMapPage = false;
            }

            if (isBackFromMapPage)
            {
                this._viewModel.GetSearchResult();
                this.TryUpdateListPageByFirstSearch(); 
            } 
            
        }

        private void OnSyncupPreferenceCompleted(object sender, EventArgs e)
        {
            if(this.MainMapControl != null)
            {
                this.TrySetMapCtrlOptions();
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            // Shows the error text in a message popup; OnMessagePopupHiddenCompleted handles what
            // follows.
            this.ShowMessagePopup(e.Error.Message, "");
        }
        
        public override void OnMessagePopupHiddenCompleted(object sender, Microsoft.Phone.Controls.DismissedEventArgs e)
        {
           // When the popup closes with no results, the page is left: it goes back unless this is
           // a route search, or the app ends when there is no back entry.
           if ((this._viewModel.POIResultListItems == null || this._viewModel.POIResultListItems.Count == 0))
           {
               if (this.NavigationService.CanGoBack == true)
               {

                   if(!isSearchAlongRoute)
                   {
                       this.NavigationService.GoBack();
                   }
               }
               else
               {
                   System.Windows.Application.Current.Terminate();
               }
               SearchDisplayHelper.DisableBaseApplicationbar(this, false);
           }
          
        }
        
        
        
        protected override void OnMapEngineInitializationCompleted(object sender, EventArgs e)
        {
            base.OnMapEngineInitializationCompleted(sender, e);
            // A ZIndex of -1 places the map behind the other children of its canvas.
            Canvas.SetZIndex(MainMapControl, -1);
            this.TrySetMapCtrlOptions();
            if(!this.isSearchAlongRoute)
            {
                this.TryShowNearbyPOI();
                
            }
            else
            {
                this.TryShowSearchAlongRouteInfo();
            }

            // If results were already laid out before the map became ready, their pins are redrawn
            // for the current range; otherwise the first-result setup is tried, since it needs an
            // initialised map.
            if (this._isContentLoaded && this._isFirstSearchUpdated)
            {
                if (this._viewModel.IsHasSearchList())
                {
                    this.ResetMapContent();
                }
            }
            else
            {
                this.TryUpdateListPageByFirstSearch();
            }
        }
        protected override void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            base.OnPageLoaded(sender, e);
            // The loading popup shows until InitPOIList has run for a new navigation.
            if(!this._isContentLoaded)
            {
                this.ShowLoadingPopup("");
            }
            // The ScrollViewer is part of the list's template, so it is looked up only once the
            // page has loaded.
            this._poiListBoxScrollviewer = ScrollViewerMonitor.FindChildOfType<ScrollViewer>(this.POIResultList);
            this.RegisterScrollViewerMonitor();

            if (!this._viewModel.IsHasSearchList())
            {
                SearchDisplayHelper.DisableBaseApplicationbar(this, false);
            }
        }
        protected override void OnEntryApplicationCompleted(NavigationEventArgs e)
        {
            
            // For navigations this page started, a new entry loads the tile parameters, the
            // session info and the list, in that order.
            if (e.IsNavigationInitiator)
            {
                if (e.NavigationMode == NavigationMode.New)
                {
                    GetPintoStartParam();
                    this.GetSearchSessionInfo();
                    this.InitPOIList();
                    this._isContentLoaded = true;

                }
                else
                {
                    // Other modes hook the layout handler again, since OnNavigatedFrom unhooked
                    // it.
                    this.LayoutUpdated += this.OnPOIResultListPageLayoutUpdated;
                }

                // A completed voice-command purchase is consumed, so it is handled once, and the
                // voice command is opened.
                if (PurchaseSession.Current != null && PurchaseSession.Current.PurchaseSuccess && PurchaseType.VOICECOMMAND_PURCHASE.Equals(PurchaseSession.Current.Type))
                {
                    PurchaseSession.Current = null;
                    this.OneboxSearch.NavToVoiceCommand();
                }

                if(this._viewModel.CurrentPoiLogInfo != null)
                {
                    this._viewModel.CurrentPoiLogInfo.PageName = "1";
                }
            }
            // Push notifications are checked and the base handler runs for every entry.
            CheckPushNotificationService();
            base.OnEntryApplicationCompleted(e);
            
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Unhooks the layout handler so it stops running while the page is away;
            // OnEntryApplicationCompleted hooks it again.
            if (e.IsNavigationInitiator)
            {
                this.LayoutUpdated -= this.OnPOIResultListPageLayoutUpdated;
            }
            base.OnNavigatedFrom(e);
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // A back navigation runs the shared helper that removes the extra nearby-search page.
            if (e.NavigationMode == NavigationMode.Back)
            {
                UIHelper.RemoveExtraPageForSearchNearBy();
            }
            base.OnNavigatingFrom(e);
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The back key dismisses any searching popup and marks the session as cancelled.
            if (SearchSession.Current!= null && SearchSession.Current.SearchingPop != null)
            {
                SearchSession.Current.SearchingPop.Dismiss();
                
            }
            if (SearchSession.Current != null)
            {
                SearchSession.Current.IsSearchCanceled = true;
            }
            // An open sort picker is closed and the navigation cancelled; otherwise
            // _isCancelSearched makes pending awaits drop their results.
            if (this._popup != null && this._popup.IsShown)
            {
                this._popup.Close();
                e.Cancel = true;
            }
            else
            {
                this._isCancelSearched = true;
            }
            this.ShowApplicationBar(true);
            SearchDisplayHelper.DisableBaseApplicationbar(this, true);
            KontagentLib.Kontagent.CustomEvent("Back_Clicked","SearchResults",1);
            base.OnBackKeyPress(e);
            // AddressSelectMediator.Last runs only when the back navigation goes ahead.
            if (!e.Cancel)
            {
                AddressSelectMediator.Last();
            }
        }

       
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Refreshes the search box hint and its DSR icon on each arrival.
            UIHelper.SetSearchBoxHintText(this.OneboxSearch);
           
            this.OneboxSearch.UpdateDSRIcon();
            base.OnNavigatedTo(e);
        }

        public override void OnLostNetwork(object sender, EventArgs e)
        {
            // The search box hint follows network availability, here on loss of network.
            UIHelper.SetSearchBoxHintText(this.OneboxSearch);
            base.OnLostNetwork(sender, e);
        }

        public override void OnGotNetWork(object sender, EventArgs e)
        {
            // The search box hint is updated again when the network returns.
            UIHelper.SetSearchBoxHintText(this.OneboxSearch);
            base.OnGotNetWork(sender, e);
        }
        #endregion
    }
}
