/*
 * Shows one point of interest: a map panel with the POI's pin above a pivot of detail sections,
 * plus an application bar for drive, call, share and pin-to-start. The constructor reads
 * POIDetailSession to find the entry source and, for sources other than the POI list, fills
 * POIModel's current item itself before the view model, app bar, swipe animation and overview
 * pivot item are built. When entry navigation completes, the POI detail is loaded asynchronously
 * and a LoadDetailsResult is reported; OnServiceSucceed reacts to that type by refreshing the
 * overview, rebuilding the extra pivot items and writing logs. Map setup waits for the map
 * engine's initialization callback, and the view is recentred on the pin each time the swipe
 * animation finishes.
 */
using KontagentLib;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Coding4Fun.Phone.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using Alrovia.UI.Addressing;
using Alrovia.UI.Application;
using Alrovia.UI.Map;
using Alrovia.Service;
using Alrovia.Service.Logging;
using Alrovia.Service.Map;
using Alrovia.Service.Search;
using Alrovia.Service.User;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.IO;



namespace Alrovia.UI.Search
{
    public partial class POIDetailsMainPage : AlroviaPhoneEntryPage
    {
        /// <summary>
        /// Serves as the page's DataContext; PrepareDisplayInfo reads its CurrentPOI to decide
        /// whether the POI has a phone.
        /// </summary>
        POIDetailsMainPageViewModel _viewModel;
        /// <summary>
        /// Shows and hides the details content over the map; its IsShown value drives the map's
        /// vertical offset and the Scout top line.
        /// </summary>
        SwipeDownAnimationHelper _swipDownAnimation;
        /// <summary>
        /// Entry source, captured once in the constructor from the session; it picks the category
        /// of every custom event and whether VBB logs are sent.
        /// </summary>
        POIDetailFromType _fromType;
        /// <summary>
        /// The first pivot item; AddPivotItem keeps index 0 and rebuilds only the items after it.
        /// </summary>
        POIDetailsOverviewPage _overviewPage;

        const float TOP_POI_GRID = 108;
        /// <summary>
        /// Passed to the swipe animation helper as its offset.
        /// </summary>
        const double POI_DETAIL_OFFSET = 73;

        /// <summary>
        /// Created only in OnMapEngineInitializationCompleted, so it stays null until the map
        /// engine is ready and LookAtPin checks it.
        /// </summary>
        Alrovia.UI.Map.CommonMapOverlap _mapOptions;

        /// <summary>
        /// Set once the detail load finishes; while false, OnPageLoaded shows the loading popup.
        /// </summary>
        bool _isDetailsLoaded;
        /// <summary>
        /// Set before the detail load and cleared unless the result error is a NetworkAbortError,
        /// so an aborted load is retried on a later entry even when the navigation mode is not New.
        /// </summary>
        bool _isNetworkAbort;
        /// <summary>
        /// Defaults to true and is cleared only by PrepareDisplayInfo; it decides whether the call
        /// button is added to the app bar.
        /// </summary>
        bool _hasPhone;                                 // Whether poi has phone.


        public POIDetailsMainPage()
        {
            InitializeComponent();

            // Starts true so that, when the view model has no current POI, the call button is
            // still shown.
            _hasPhone = true;
            // Runs before the view model exists, so the session's entry source is known and
            // non-list sources have their POI model built first.
            InitFromType();

            _viewModel = new POIDetailsMainPageViewModel();
            this.DataContext = _viewModel;

            MainMapPanel = MapControlGrid;
            _isNetworkAbort = false;

            // Must run before BuildLocalizedApplicationBar, because _hasPhone is read there to add
            // or omit the call button.
            PrepareDisplayInfo();
            BuildLocalizedApplicationBar();
            InitAnimation();
            InitEventHandler();
            CreatePOIdetailsItem();

            // Update Application Bar button
            UpdateApplicationBar(false);
        }

        private void PrepareDisplayInfo()
        {
            // With no current POI, _hasPhone keeps its default of true.
            if (_viewModel.CurrentPOI != null)
            {
                _hasPhone = !(string.IsNullOrEmpty(_viewModel.CurrentPOI.Phone));
            }
        }

        private void InitEventHandler()
        {
            this.LayoutUpdated += POIDetailsMainPage_LayoutUpdated;
        }

        private void InitFromType()
        {
            _fromType = POIDetailSession.Current.FromType;
            // Only non-list sources build the model here; the POIList path leaves POIModel as it
            // is.
            if (_fromType != POIDetailFromType.POIList)
            {
                InitPOIModel();
            }
        }

        private void InitPOIModel()
        {
            // Wraps the session's POI in a list item, reusing the session index as its number.
            var poi = POIDetailSession.Current.POI;
            POIListItem currentPoi = new POIListItem();
            currentPoi.POI = poi;
            currentPoi.Name = poi.Name;
            currentPoi.Number = POIDetailSession.Current.POIIndex;
            // A POI counts as sponsored when its AdsId is non-empty.
            currentPoi.IsSponsor = !string.IsNullOrEmpty(poi.AdsId);
            // Replaces any earlier detail with a fresh POIDetail for this POI;
            // OnEntryApplicationCompleted later loads it.
            currentPoi.POI.Detail = new POIDetail(currentPoi.POI);

            POIModel model = new POIModel();
            model.CurrentPOI = currentPoi;

            POIDetailsLogInfo logInfo = new POIDetailsLogInfo();
            logInfo.poi = poi;
            // Page name "1" is also reset in RecordMislog before the show log is written.
            logInfo.PageName = "1";
            POIModel.Current.CurrentPoiLogInfo = logInfo;

            // A fresh pin renderer, used by ShowPOIPinInMap to draw the pin image.
            POIPins.Default = new POIPins();
        }

        private void InitAnimation()
        {
            // The helper gets the map canvas, the down arrow image, the details content and the
            // 73-pixel offset.
            _swipDownAnimation = new SwipeDownAnimationHelper(MapControlCanvas, ImgDown, POIDetailsContent, POI_DETAIL_OFFSET);
            // Both completion events re-place the map bubble and recentre on the pin, so the map
            // matches the new layout.
            _swipDownAnimation.ShownCompleted += OnShownCompleted;
            _swipDownAnimation.HiddenCompleted += OnHiddenCompleted;
        }

        private void BuildLocalizedApplicationBar()
        {
            this.ApplicationBar = new ApplicationBar
            {
                IsVisible = true,
                Opacity = 1.0,
                BackgroundColor = (Color)System.Windows.Application.Current.Resources["locAppBarBackgroundColor"],
                ForegroundColor = (Color)System.Windows.Application.Current.Resources["locAppBarForegroundColor"],
                IsMenuEnabled = true
            };

            ApplicationBarIconButton appBarDrivetoBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/navigation.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_DRIVE_TO")
            };
            appBarDrivetoBtn.Click += OnApplicationBarDriveto_Click;

            ApplicationBarIconButton appBarCallBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/call.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_CALL")
            };
            appBarCallBtn.Click += OnClickApplicationBarCall_Click;

            ApplicationBarIconButton appBarShareBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/share.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_SHARE")
            };
            appBarShareBtn.Click += OnApplicationShare_Click;

            // UpdatePintoStartButton finds this button by its icon path, so the
            // "appbarIcons/pin.png" part of the URI must stay as it is.
            ApplicationBarIconButton appBarPinToStartBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/pin.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_PIN_TO_START")
            };
            appBarPinToStartBtn.Click += OnApplicationBarPin_Click;
            

            // Buttons are added in a fixed order: drive, call (only when the POI has a phone),
            // share, then pin, so the bar has three or four buttons.
            this.ApplicationBar.Buttons.Add(appBarDrivetoBtn);
            if (_hasPhone)
            {
                this.ApplicationBar.Buttons.Add(appBarCallBtn);
            }
            this.ApplicationBar.Buttons.Add(appBarShareBtn);
            this.ApplicationBar.Buttons.Add(appBarPinToStartBtn);
          

            ApplicationBarMenuItem appBarMenuItemHome = new ApplicationBarMenuItem(StringResource.GetString("IDS_HOMESCREEN"));
            appBarMenuItemHome.Click += OnAppBarMenuItemHomeScreen_Click;
            ApplicationBarMenuItem appBarMenuItemFeedBack = new ApplicationBarMenuItem(StringResource.GetString("IDS_FEEDBACK_LOWER"));
            appBarMenuItemFeedBack.Click += OnAppbarMenuItemFeedBack_Click;
            ApplicationBarMenuItem appBarMenuItemSettings = new ApplicationBarMenuItem(StringResource.GetString("IDS_SETTINGS"));
            appBarMenuItemSettings.Click += OnAppBarMenuItemSettings_Click;
            // Scout mode drops the home and settings items; feedback is added in every mode.
            if (!AlroviaApplication.Current.IsScout)
            {
                this.ApplicationBar.MenuItems.Add(appBarMenuItemHome);
                this.ApplicationBar.MenuItems.Add(appBarMenuItemSettings);
            }
            this.ApplicationBar.MenuItems.Add(appBarMenuItemFeedBack);
            this.ApplicationBar.StateChanged += OnApplicationBar_StateChanged;
            UIHelper.UpdateNetworkFeatureButtonStatus(this);
        }

        private void POIDetailsMainPage_LayoutUpdated(object sender, EventArgs e)
        {
            // Content fills what remains below the map, e.g. a root height of 800 and a map height
            // of 300 give 500; the handler runs on every layout pass.
            var contentHeigth = LayoutRoot.ActualHeight - _viewModel.MapHeight;

            // A zero or negative result leaves the previous height in place.
            if (contentHeigth > 0)
            {
                POIDetailsContent.Height = contentHeigth;
            }
        }

        private void OnHiddenCompleted(object sender, EventArgs e)
        {
            // Same as the shown case, but also logs that the details were hidden.
            AdjustBubblePosition();
            LookAtPin();

            _viewModel.RecordMislog(MISLogType.POIDetailsHide);
        }

        private void OnShownCompleted(object sender, EventArgs e)
        {
            AdjustBubblePosition();
            LookAtPin();
        }

        private void AdjustBubblePosition()
        {
            // The offset can only be set after map initialization; before that this step does
            // nothing.
            if (MainMapControl != null && MainMapControl.IsInitializationCompleted)
            {
                // The bubble sits at offset 0.8 while the details are shown and at 0 when they are
                // hidden.
                MainMapControl.VerticalOffset = _swipDownAnimation.IsShown ? 0.8F : 0F;
                ClientLog.GetInstance().AddLog(string.Format("Map offset: {0}", MainMapControl.VerticalOffset));
            }
        }

        private void UpdateApplicationBar(bool isShow)
        {
            // IsVisible is written only when it changes; the constructor passes false, so the bar
            // starts hidden.
            if (this.ApplicationBar.IsVisible != isShow)
            {
                this.ApplicationBar.IsVisible = isShow;
            }

            UpdatePintoStartButton(IsEnablePinToStart());
        }

        private bool IsEnablePinToStart()
        {
            // Pinning stays enabled only while no Start tile exists for this POI's identity.
            POI poi = POIModel.Current.CurrentPOI.POI;
            bool isPOITileExist = TilesHelper.IsTileExist(TilesHelper.MakeTileUri(POITileHelper.GetTileEntryType(), poi.Identity));
            return !isPOITileExist;
        }

        private void CreatePOIdetailsItem()
        {
            // The overview is created once and is always the first pivot item.
            _overviewPage = new POIDetailsOverviewPage();
            POIDetailPivot.HeaderTemplate = this.Resources["locPivotHeader"] as DataTemplate;

            POIDetailPivot.Items.Add(_overviewPage);
            POIDetailPivot.SelectionChanged += POIDetailPivot_SelectionChanged;
        }

        private void POIDetailPivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Focus moves to the newly selected pivot item.
            PivotItem item = POIDetailPivot.SelectedItem as PivotItem;

            if (item != null)
            {
                item.Focus();
            }

            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                // Matching uses exact types, so subclasses fall through; gas price pages send no
                // event, and deal pages are logged only for the VBB source.
                if (e.AddedItems[0].GetType() == typeof(POIMainInfoPage))
                {
                    Kontagent.CustomEvent("POI_Main_Page", "POIInfo", 1);
                }
                else if (e.AddedItems[0].GetType() == typeof(POIDetailsOverviewPage))
                {
                    Kontagent.CustomEvent("POI_Overview_Page", "POIInfo", 1);
                }
                else if (e.AddedItems[0].GetType() == typeof(POIMenuPage))
                {
                    Kontagent.CustomEvent("POI_Menu_Page", "POIInfo", 1);
                    if (_fromType == POIDetailFromType.VBB)
                    {
                        MISLogService.ReportPOIVBBEventMislog(POIDetailSession.Current.POI, POIDetailSession.Current.ADSource, MISLogType.POIDetailsVBBMenu);
                    }
                }
                else if (e.AddedItems[0].GetType() == typeof(POIShowsPage))
                {
                    Kontagent.CustomEvent("POI_Shows_Page", "POIInfo", 1);
                }
                else if (e.AddedItems[0].GetType() == typeof(POIDetailsReviewsPage))
                {
                    Kontagent.CustomEvent("POI_Ratings_Page", "POIInfo", 1);
                }
                else if (e.AddedItems[0].GetType() == typeof(POIDealPage) && _fromType == POIDetailFromType.VBB)
                {
                    MISLogService.ReportPOIVBBEventMislog(POIDetailSession.Current.POI, POIDetailSession.Current.ADSource, MISLogType.POIDetailsVBBDeal);
                }
            }
        }

        private void ShowPOIPinInMap(POIListItem poi)
        {
            // A missing number becomes an empty string, used both for the pin image and as the
            // annotation name.
            string name = poi.Number ?? string.Empty;
            byte[] data = POIPins.Default.GetPin(name, true);
            MapAnnotation anno = new MapAnnotation();
            anno.Data = data;
            anno.Location = new System.Device.Location.GeoCoordinate
            {
                Latitude = poi.POI.Address.Location.Latitude,
                Longitude = poi.POI.Address.Location.Longitude,
                Altitude = poi.POI.Address.Location.Altitude
            };
            anno.Name = name;
            anno.ZOrder = MapAnnotationDisplayOrder.POIPinAnoZOrder;
            anno.Type = MapAnnotationType.CustomPoi;
            anno.Width = POIPins.Default.ActualWidth;
            anno.Height = POIPins.Default.ActualHeight;
            // The anchor is the horizontal centre of the image's top edge.
            anno.PivotX = 0.5F;
            anno.PivotY = 0.0F;

            MainMapControl.AddAnnotation(anno);
            // Centres the view on the pin as soon as it is added.
            MainMapControl.LookAtViewpoint(anno.Location, 0);
        }

        private void OnAppbarMenuItemFeedBack_Click(object sender, EventArgs e)
        {
            _viewModel.EnterIntoPOIFeedbackPage();
        }

        private void OnApplicationBarDriveto_Click(object sender, EventArgs e)
        {
            // Navigation starts first; the event is sent afterwards. POIList and OneBoxSearch
            // share the "POIInfo" category, and VBB reports through the MIS log instead of a
            // custom event.
            _viewModel.EnterIntoNavPage();
            if (_fromType == POIDetailFromType.Recent)
            {
                Kontagent.CustomEvent("Drive_Clicked", "Recents", 1);
            }
            else if (_fromType == POIDetailFromType.Favorite)
            {
                Kontagent.CustomEvent("Drive_Clicked", "Favorites", 1);
            }
            else if (_fromType == POIDetailFromType.POIList || _fromType == POIDetailFromType.OneBoxSearch)
            {
                Kontagent.CustomEvent("Drive_Clicked", "POIInfo", 1);
            }
            else if (_fromType == POIDetailFromType.VBB)
            {
                MISLogService.ReportPOIVBBEventMislog(POIDetailSession.Current.POI, POIDetailSession.Current.ADSource, MISLogType.POIDetailsVBBDrive);
            }
        }

        private void OnClickApplicationBarCall_Click(object sender, EventArgs e)
        {
            _viewModel.MakeCall();
            // The VBB log and the category event are separate checks, but no source takes both
            // branches.
            if (_fromType == POIDetailFromType.VBB)
            {
                MISLogService.ReportPOIVBBEventMislog(POIDetailSession.Current.POI, POIDetailSession.Current.ADSource, MISLogType.POIDetailsVBBCall);
            }
            if (_fromType == POIDetailFromType.Recent)
            {
                Kontagent.CustomEvent("Call_Clicked", "Recents", 1);
            }
            else if (_fromType == POIDetailFromType.Favorite)
            {
                Kontagent.CustomEvent("Call_Clicked", "Favorites", 1);
            }
            else if (_fromType == POIDetailFromType.POIList || _fromType == POIDetailFromType.OneBoxSearch)
            {
                Kontagent.CustomEvent("Call_Clicked", "POIInfo", 1);
            }
        }

        private void OnApplicationShare_Click(object sender, EventArgs e)
        {
            _viewModel.EnterShareAddressPage();
            if (_fromType == POIDetailFromType.Recent)
            {
                Kontagent.CustomEvent("Share_Clicked", "Recents", 1);
            }
            else if (_fromType == POIDetailFromType.Favorite)
            {
                Kontagent.CustomEvent("Share_Clicked", "Favorites", 1);
            }
            else if (_fromType == POIDetailFromType.POIList || _fromType == POIDetailFromType.OneBoxSearch)
            {
                Kontagent.CustomEvent("Share_Clicked", "POIInfo", 1);
            }
        }

        private void OnApplicationBarPin_Click(object sender, EventArgs e)
        {
            // The button is disabled before pinning and comes back only through
            // IsEnablePinToStart, which enables it again only once no tile exists.
            UpdatePintoStartButton(false);
            _viewModel.PinToStart();
            if (_fromType == POIDetailFromType.Recent)
            {
                Kontagent.CustomEvent("Pin_to_Start_Clicked", "Recents", 1);
            }
            else if (_fromType == POIDetailFromType.Favorite)
            {
                Kontagent.CustomEvent("Pin_to_Start_Clicked", "Favorites", 1);
            }
            else if (_fromType == POIDetailFromType.POIList || _fromType == POIDetailFromType.OneBoxSearch)
            {
                Kontagent.CustomEvent("Pin_to_Start_Clicked", "POIInfo", 1);
            }
        }

        private void OnAppBarMenuItemHomeScreen_Click(object sender, EventArgs e)
        {
            _viewModel.EnterIntoHomePage();
        }

        private void OnAppBarMenuItemSettings_Click(object sender, EventArgs e)
        {
            _viewModel.EnterIntoSettingsPage();
        }

        private void OnApplicationBar_StateChanged(object sender, ApplicationBarStateChangedEventArgs e)
        {
            // Only the opening of the menu counts; closing it sends nothing.
            if (e.IsMenuVisible)
            {
                if (_fromType == POIDetailFromType.POIList || _fromType == POIDetailFromType.OneBoxSearch)
                {
                    Kontagent.CustomEvent("More_Clicked", "POIInfo", 1);
                }
            }
        }


        private void AddPivotItem(POIDetail detail)
        {
            // Removes everything after the overview from the end, e.g. with 4 items it removes
            // indexes 3, 2 and 1, so repeated loads do not pile up duplicates.
            int count = POIDetailPivot.Items.Count;
            while (count > 1)
            {
                POIDetailPivot.Items.RemoveAt(--count);
            }
            // Sections follow a fixed order (main, reviews, gas prices, menu, deal, shows); the
            // main page needs a non-empty description as well as main data.
            if (detail.HasMain()&& !string.IsNullOrEmpty(detail.Main.Description))
            {
                POIDetailPivot.Items.Add(new POIMainInfoPage());
            }
            if (detail.HasReview())
            {
                POIDetailPivot.Items.Add(new POIDetailsReviewsPage());
            }
            if (detail.HasGasPrice())
            {
                POIDetailPivot.Items.Add(new POIGasPricePage());
            }
            if (detail.HasMenu())
            {
                POIDetailPivot.Items.Add(new POIMenuPage());
            }
            if (detail.HasDeal())
            {
                POIDetailPivot.Items.Add(new POIDealPage());
            }
            if (detail.HasMovie())
            {
                POIDetailPivot.Items.Add(new POIShowsPage());
            }
        }

        private void UpdatePintoStartButton(bool isEnable)
        {
            if (this.ApplicationBar != null)
            {
                // Only the first button whose icon path contains the pin image is changed; menu
                // items are never touched.
                foreach (object applicationbaricon in this.ApplicationBar.Buttons)
                {
                    ApplicationBarIconButton sidden = applicationbaricon as ApplicationBarIconButton;
                    if (sidden != null && sidden.IconUri.OriginalString.Contains("appbarIcons/pin.png"))
                    {
                        sidden.IsEnabled = isEnable;
                        break;
                    }
                }
            }
        }

        private void LookAtPin()
        {
            if (MainMapControl != null)
            {
                // Reads the location from POIModel, the same source that
                // OnMapEngineInitializationCompleted uses for the pin.
                var addr = POIModel.Current.CurrentPOI.POI.Address;
                var loc = new System.Device.Location.GeoCoordinate
                {
                    Latitude = addr.Location.Latitude,
                    Longitude = addr.Location.Longitude,
                    Altitude = addr.Location.Altitude
                };
                MainMapControl.LookAtViewpoint(loc, 0);
                
                if (_mapOptions != null)
                {
                    // The top line shows only in Scout mode while the details are shown.
                    _mapOptions.IsTopLineEnabled = AlroviaApplication.Current.IsScout && _swipDownAnimation.IsShown;
                }
            }
        }

        private void RecordMislog(POIDetail detail)
        {
            if (POIModel.Current.CurrentPoiLogInfo != null)
            {
                // Resets the page name before the show log so that the record names the main page.
                POIModel.Current.CurrentPoiLogInfo.PageName = "1";
            }
            _viewModel.RecordMislog(MISLogType.POIDetailsShow);
            // Ad, deal and menu logs are added on top of the show log only when the detail has
            // those parts.
            if (detail.HasMain() && !string.IsNullOrEmpty(detail.Main.AdSource))
            {
                _viewModel.RecordMislog(MISLogType.POIDetailsAd);
            }
            if (detail.HasDeal())
            {
                _viewModel.RecordMislog(MISLogType.POIDetailsDeal);
            }
            if (detail.HasMenu())
            {
                _viewModel.RecordMislog(MISLogType.POIDetailsMenu);
            }
        }

        protected override void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            // Covers the page until the detail load in OnEntryApplicationCompleted finishes.
            if (!_isDetailsLoaded)
            {
                ShowLoadingPopup("", true);
            }
            base.OnPageLoaded(sender, e);
        }

        protected override void OnMapEngineInitializationCompleted(object sender, EventArgs e)
        {
            // Map options exist only from here on; LookAtPin and AdjustBubblePosition depend on
            // initialization being complete.
            _mapOptions = new CommonMapOverlap(MainMapControl, 0);
            MainMapControl.Overlap = (MapOverlap)_mapOptions;
            MainMapControl.RenderingMode = MapRenderingMode.Satellite;
            MainMapControl.ZoomLevel = 2.0F;
            _mapOptions.UpdateTrafficLayerPanelStatus();

            _mapOptions.IsTopLineEnabled = AlroviaApplication.Current.IsScout && _swipDownAnimation.IsShown;

            // The handler unsubscribes itself, so each subscription applies the colour mode once.
            User.Current.SyncupPreferenceCompleted += OnSyncupPreferenceCompleted;
            // The pin is added before the bubble offset is set, so the first view is centred on
            // the POI.
            ShowPOIPinInMap(POIModel.Current.CurrentPOI);
            
            AdjustBubblePosition();
        }

        private void OnSyncupPreferenceCompleted(object sender, EventArgs e)
        {
            User.Current.SyncupPreferenceCompleted -= OnSyncupPreferenceCompleted;
            // The map may not be ready when the sync finishes, and then the colour mode is not
            // applied.
            if (MainMapControl != null && MainMapControl.IsInitializationCompleted)
            {
                MainMapControl.ColorMode = User.Current.Preferences.MapColorMode;
            }
        }

        protected override async void OnEntryApplicationCompleted(NavigationEventArgs e)
        {
            // If we jumped from home launcher and navigated back to this page,
            // we should ignore this navigation event.
            if (e.NavigationMode == NavigationMode.New || _isNetworkAbort)
            {
                // The detail object was created either by InitPOIModel or by the page that built
                // the POI model.
                var detail = POIModel.Current.CurrentPOI.POI.Detail as POIDetail;

                // Set before awaiting, so if this load ends in a network abort, the next entry
                // reloads whatever its navigation mode.
                _isNetworkAbort = true;
                ShowLoadingPopup("", true);
                AsyncOperationResult result = await detail.LoadAsync(null);

                // Success and every other kind of error clear the flag; only a network abort keeps
                // it.
                if (!(result.Error is NetworkAbortError))
                {
                    _isNetworkAbort = false;
                }

                // Update the tags about if the POI has been pinned to Start
                if (POIDetailSession.Current.IsFromTile == true)
                {
                    // Entry from a tile syncs favourites so the pinned-state tags are up to date.
                    await User.Current.SyncupFavoritesAsync(false);
                }

                _isDetailsLoaded = true;
                HideLoadingPopup();

                // OnServiceSucceed is the method in this class that reacts to this result type.
                AsyncOperationCompleted(new LoadDetailsResult { IsSuccessful = true });
            }

            // Runs for every navigation mode, so the pin button also refreshes after returning
            // from Start.
            UpdatePintoStartButton(IsEnablePinToStart());
            CheckPushNotificationService();

            base.OnEntryApplicationCompleted(e);
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            // Matches the exact result type; other results go straight to the base handler.
            if (typeof(LoadDetailsResult) == e.GetType())
            {
                POIDetail detail = POIModel.Current.CurrentPOI.POI.Detail as POIDetail;
                if (_overviewPage != null)
                {
                    // Overview is refreshed first, then the extra pivot items are rebuilt and
                    // logged.
                    _overviewPage.UpdatePOIInfo();
                }
                AddPivotItem(detail);
                RecordMislog(detail);
            }
            base.OnServiceSucceed(sender, e);
        }

        protected override void OnStartLocationServiceCompleted()
        {
            base.OnStartLocationServiceCompleted();

            // Distance is refreshed only for tile entries once location service has started.
            if (_overviewPage != null && POIDetailSession.Current.IsFromTile)
            {
                _overviewPage.UpdateDistance();
            }
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            HideLoadingPopup();
            Kontagent.CustomEvent("Back_Clicked", "POIInfo", 1);
            // AddressSelectMediator.Last runs only when the back press was not cancelled.
            if (!e.Cancel)
            {
                AddressSelectMediator.Last();
            }
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            if (e.NavigationMode == NavigationMode.Back)
            {
                // Only back navigation trims the back stack; forward navigation leaves it
                // unchanged.
                RemoveExtraPageForSearchNearBy();
            }
            base.OnNavigatingFrom(e);
        }

        public override void OnLostNetwork(object sender, EventArgs e)
        {
            if (_overviewPage != null)
            {
                // The nearby button's state is refreshed whenever network is lost or regained.
                _overviewPage.UpdateNearbBtnStatus();
            }
            base.OnLostNetwork(sender, e);
        }

        public override void OnGotNetWork(object sender, EventArgs e)
        {
            if (_overviewPage != null)
            {
                _overviewPage.UpdateNearbBtnStatus();
            }
            base.OnGotNetWork(sender, e);
        }

        private void RemoveExtraPageForSearchNearBy()
        {
            var journalEntries = this.NavigationService.BackStack;
            var count = journalEntries.Count();
            if (count > 0)
            {
                // BackStack lists the newest entry first, so index 0 is the page that back
                // navigation returns to; when that is another details page or an address details
                // page, the helper removes extra entries.
                var lastPageUri = journalEntries.ElementAt(0).Source.ToString();
                if (lastPageUri == PageUri.POIDetailsMainPage ||
                    lastPageUri == PageUri.AddressDetailedPage)
                {
                    UIHelper.RemoveExtraPageForSearchNearBy();
                }
            }
        }
    }
}
