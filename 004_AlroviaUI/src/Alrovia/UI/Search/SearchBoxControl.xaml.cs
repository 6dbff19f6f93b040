/*
 * Hosts a search box with voice-command, favorites and change-location buttons. It drives one-box
 * search, debounced suggestions and full searches through a shared SearchBoxViewModel and the
 * static SearchSession.Current. For English (US) users, focusing the box runs two chained
 * storyboards. The voice icon slides out and the favorite icon shrinks, then the change-location
 * icon slides in. Losing focus plays them in reverse. Each storyboard's Completed handler applies
 * the final button visibilities only if the focus state set by the focus handlers still matches.
 * Picking a location through AddressSelectMediator recenters MapCenter.Default and raises
 * LocationChanged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using Alrovia.UI.Addressing;
using KontagentLib;
using Alrovia.UI.Application;
using Alrovia.Service.Search;
using Alrovia.UI.Speech;
using Alrovia.UI.Purchase;
using Alrovia.Service.Logging;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.Network;

namespace Alrovia.UI.Search
{
    public partial class SearchBoxControl : UserControl
    {
        #region Dependency property
        /// <summary>
        /// Registered without metadata, so the default is null and no change callback runs; the CLR
        /// setters below push values into the child controls themselves.
        /// </summary>
        public static DependencyProperty SearchHintTextProperty = DependencyProperty.Register("SearchHintText", typeof(string), typeof(SearchBoxControl), null);
        public static DependencyProperty SearchTextProperty = DependencyProperty.Register("SearchText", typeof(string), typeof(SearchBoxControl), null);
        public static DependencyProperty SearchButtonVisibilityProperty = DependencyProperty.Register("SearchButtonVisibility", typeof(Visibility), typeof(SearchBoxControl), null);

        public string SearchHintText
        {
            get
            {
                return (string)GetValue(SearchHintTextProperty);
            }
            set
            {
                // A null hint is ignored, so both the stored value and SearchBox.Hint keep their
                // previous text.
                if (value != null)
                {
                    SetValue(SearchHintTextProperty, value);
                    SearchBox.Hint = value;
                }
            }
        }

        public string SearchText
        {
            get
            {
                return (string)GetValue(SearchTextProperty);
            }
            set
            {
                // Null is ignored; otherwise the text goes straight into SearchBox and its style
                // is reset to the application's PhoneTextBoxStyle resource.
                if (value != null)
                {
                    SearchBox.Text = value;
                    SearchBox.Style = System.Windows.Application.Current.Resources["PhoneTextBoxStyle"] as Style;
                }
            }
        }

        public Visibility SearchButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(SearchButtonVisibilityProperty);
            }
            set
            {
                // Drives the voice, favorite and change-location buttons together; in Scout mode
                // the favorite button stays collapsed and the box gets a 12-pixel right margin to
                // fill its space.
                SetValue(SearchButtonVisibilityProperty, value);
                VoiceCommandBtn.Visibility = value;
                if (AlroviaApplication.Current.IsScout)
                {
                    FavoriteBtn.Visibility = Visibility.Collapsed;
                    SearchBox.Margin = new Thickness(0, 0, 12, 0);
                }
                else
                {
                    FavoriteBtn.Visibility = value;
                }
                ChangeLocationBtn.Visibility = value;
            }
        }
        #endregion Dependency property

        /// <summary>
        /// Created in the constructor and used as DataContext, so the ParentPage getter and every
        /// handler assume it is non-null.
        /// </summary>
        private SearchBoxViewModel _viewModel = null;

        /// <summary>
        /// Plays the voice-icon slide together with the favorite-icon width change;
        /// _changeLocationStoryboard is chained after or before it by the Completed handlers.
        /// </summary>
        private Storyboard _switchStoryboard = null;
        private Storyboard _changeLocationStoryboard = null;

        private Duration _switchDuration = new Duration(TimeSpan.FromMilliseconds(300));

        private DoubleAnimation _voiceCommandImageAnimation = null;
        private DoubleAnimation _changeLocationImageAnimation = null;
        private DoubleAnimation _favoriteImageAnimation = null;
        private CompositeTransform _voiceCommandImageTransform = null;
        private CompositeTransform _changeLocationTransform = null;

        /// <summary>
        /// TranslateX range of the voice icon: 0 to -80 for English (US), -80 to -80 (no movement)
        /// otherwise, as set in the constructor.
        /// </summary>
        private double _dsr_ani_x_start = 0;
        private double _dsr_ani_x_end = 0;

        /// <summary>
        /// TranslateY range of the change-location icon: -60 (hidden above) to 0 for English (US),
        /// 0 to 0 otherwise.
        /// </summary>
        private double _location_ani_y_start = 0;
        private double _location_ani_y_end = 0;

        /// <summary>
        /// Full width of the favorite icon; the focus animation shrinks it from this to 0 and the
        /// lost-focus chain grows it back.
        /// </summary>
        private double _fav_icon_width = 48;

        /// <summary>
        /// Text that was last scheduled for a suggestion request; compared in
        /// OnSearchBox_TextChanged so an unchanged text does not restart the debounce.
        /// </summary>
        private string _lastInputText = null;
        /// <summary>
        /// Set by the focus handlers before the animations start and checked in the Completed
        /// handlers, so a chain finishes its layout only if focus has not flipped while it ran.
        /// </summary>
        private bool _isGotFocus = false;

        /// <summary>
        /// Takes the ParentPage value.
        /// </summary>
        public AlroviaPhonePage ParentPage
        {
            set
            {
                // The getter reads _viewModel without this check, relying on the constructor
                // having created it.
                if (null != _viewModel)
                {
                    _viewModel.ParentPage = value;
                }
            }
            get
            {
                return _viewModel.ParentPage;
            }
        }

        public POI ChangedLocation { get; set; }

        /// <summary>
        /// When true, losing focus on a home page clears the text; Enter and a newly adopted
        /// session key set it false for one lost-focus cycle.
        /// </summary>
        private bool NeedDeleteSearchText { get; set; }

        public event EventHandler LocationChanged;

        public SearchBoxControl()
        {
            // InitializeComponent must run first because every later step touches named children
            // such as SearchBox and VoiceCommandImage.
            InitializeComponent();
            _viewModel = new SearchBoxViewModel();
            DataContext = _viewModel;

            this.Loaded += new RoutedEventHandler(OnSearchBoxControl_Loaded);

            SearchBox.Hint = StringResource.GetString("IDS_SEARCH_HINTTEXT");
            // With the hybrid map available the hint switches to the no-network text, and GotFocus
            // navigates away instead of animating.
            if (UIHelper.HybridMapAvailable())
            {
                SearchBox.Hint = StringResource.GetString("IDS_SEARCH_NO_NETWORK_HINT");
            }
            SearchBox.Text = string.Empty;
            // Runs the setter, which shows the voice and favorite buttons; the change-location
            // button is then collapsed again so only the voice button occupies that slot.
            SearchButtonVisibility = Visibility.Visible;
            ChangeLocationBtn.Visibility = Visibility.Collapsed;
            // Without voice support (any language but English (US)) the change-location button is
            // shown permanently in place of the voice button, and the focus animations are
            // skipped.
            if (!IsDsrAvailable())
            {
                ChangeLocationBtn.Visibility = Visibility.Visible;
                VoiceCommandBtn.Visibility = Visibility.Collapsed;
            }

            _viewModel.SearchLocationVisiblity = Visibility.Collapsed;

            _lastInputText = string.Empty;
            _isGotFocus = false;

            if ((Alrovia.Service.User.User.Current.Preferences.Language) == Alrovia.Service.User.Language.EN_US)
            {
                _dsr_ani_x_start = 0;
                _dsr_ani_x_end = -80;
                _location_ani_y_start = -60;
                _location_ani_y_end = 0;
            }
            else
            {
                _dsr_ani_x_start = -80;
                _dsr_ani_x_end = -80;
                _location_ani_y_start = 0;
                _location_ani_y_end = 0;
            }
            
            // Transforms must exist before InitializeAnimation, because the animations target
            // these transform objects directly.
            InitializeRenderTransform();
            InitializeAnimation();

            // Default is to clear the text on the next lost focus on a home page.
            NeedDeleteSearchText = true;
        }

        void OnSearchBoxControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Deferred to Loaded so the network check reflects the state when the control appears;
            // UpdateDSRIcon is public for callers that need to refresh it later.
            UpdateDSRIcon();
        }

        public void UpdateDSRIcon()
        {
            // With no network the voice icon is dimmed to half opacity and its button disabled;
            // otherwise both are restored.
            if (!NetworkInformation.IsNetworkAvailable)
            {
                VoiceCommandImage.Opacity = 0.5;
                VoiceCommandBtn.IsEnabled = false;
            }
            else
            {
                VoiceCommandImage.Opacity = 1.0;
                VoiceCommandBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Starts each icon at its "unfocused" position: voice icon at _dsr_ani_x_start,
        /// change-location icon at _location_ani_y_start (above the box for English (US)).
        /// </summary>
        private void InitializeRenderTransform()
        {
            _voiceCommandImageTransform = new CompositeTransform();
            _voiceCommandImageTransform.TranslateX = _dsr_ani_x_start;
            VoiceCommandImage.RenderTransform = _voiceCommandImageTransform;

            _changeLocationTransform = new CompositeTransform();
            _changeLocationTransform.TranslateY = _location_ani_y_start;
            ChangeLocationImage.RenderTransform = _changeLocationTransform;
        }

        /// <summary>
        /// From/To values are left unset here; PlayFocusAnimation, PlayLostFocusAnimation and the
        /// Completed handlers fill them in before each Begin, so the same animations run in both
        /// directions.
        /// </summary>
        private void InitializeAnimation()
        {
            _switchStoryboard = new Storyboard();
            _voiceCommandImageAnimation = new DoubleAnimation();
            {
                _voiceCommandImageAnimation.Duration = _switchDuration;

                Storyboard.SetTarget(_voiceCommandImageAnimation, _voiceCommandImageTransform);
                Storyboard.SetTargetProperty(_voiceCommandImageAnimation, new PropertyPath("TranslateX"));
                _switchStoryboard.Children.Add(_voiceCommandImageAnimation);
            }

            _favoriteImageAnimation = new DoubleAnimation();
            {
                _favoriteImageAnimation.Duration = _switchDuration;

                Storyboard.SetTarget(_favoriteImageAnimation, FavoriteImage);
                Storyboard.SetTargetProperty(_favoriteImageAnimation, new PropertyPath("Width"));
                _switchStoryboard.Children.Add(_favoriteImageAnimation);
            }

            _changeLocationStoryboard = new Storyboard();
            _changeLocationImageAnimation = new DoubleAnimation();
            {
                _changeLocationImageAnimation.Duration = _switchDuration;

                Storyboard.SetTarget(_changeLocationImageAnimation, _changeLocationTransform);
                Storyboard.SetTargetProperty(_changeLocationImageAnimation, new PropertyPath("TranslateY"));
                _changeLocationStoryboard.Children.Add(_changeLocationImageAnimation);
            }
        }

        /// <summary>
        /// Second step of the focus chain, after the voice icon has slid to -80 and the favorite
        /// width reached 0. For English (US) the change-location icon then slides from -60 to 0.
        /// </summary>
        private void OnShown_Completed(object sender, EventArgs e)
        {
            // Skipped if focus was lost during the 300 ms switch, leaving the unfocused layout
            // from the lost-focus chain in place.
            if (_isGotFocus)
            {
                FavoriteImage.Margin = new Thickness(12, 12, 0, 12);
                _changeLocationImageAnimation.From = _location_ani_y_start;
                _changeLocationImageAnimation.To = _location_ani_y_end;
                _changeLocationStoryboard.Begin();

                VoiceCommandBtn.Visibility = Visibility.Collapsed;
                // The change-location button takes the voice button's slot, but only while the
                // control's buttons are meant to be visible.
                ChangeLocationBtn.Visibility =
                    (SearchButtonVisibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Voice command is treated as available only for the English (US) language preference; the
        /// same test picks the animation ranges in the constructor.
        /// </summary>
        private bool IsDsrAvailable()
        {
            if (Alrovia.Service.User.User.Current.Preferences.Language == Alrovia.Service.User.Language.EN_US)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Second step of the lost-focus chain: once the change-location icon is back at -60, the
        /// voice icon slides -80 to 0 and the favorite width grows 0 to 48.
        /// </summary>
        private void OnChangeLocation_Completed(object sender, EventArgs e)
        {
            // Skipped if the box regained focus meanwhile, so the focused layout is not
            // overwritten.
            if (!_isGotFocus)
            {
                // Restores the right margin that OnShown_Completed removed while the favorite icon
                // was hidden.
                FavoriteImage.Margin = new Thickness(12, 12, 12, 12);
                _voiceCommandImageAnimation.From = _dsr_ani_x_end;
                _voiceCommandImageAnimation.To = _dsr_ani_x_start;
                _favoriteImageAnimation.From = 0;
                _favoriteImageAnimation.To = _fav_icon_width;
                _switchStoryboard.Begin();

                VoiceCommandBtn.Visibility =
                    (SearchButtonVisibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
                ChangeLocationBtn.Visibility = Visibility.Collapsed;
            }
        }

        private void PlayFocusAnimation()
        {
            // Without voice support the icons never move, so the chain is not started.
            if (!IsDsrAvailable())
            {
                return;
            }
            _voiceCommandImageAnimation.From = _dsr_ani_x_start;
            _voiceCommandImageAnimation.To = _dsr_ani_x_end;
            _favoriteImageAnimation.From = _fav_icon_width;
            _favoriteImageAnimation.To = 0;
            // Hooks the next step of this direction and unhooks the other direction's step; -=
            // with a new delegate still removes a matching handler because delegates compare by
            // target and method.
            _switchStoryboard.Completed += new EventHandler(OnShown_Completed);
            _changeLocationStoryboard.Completed -= new EventHandler(OnChangeLocation_Completed);
            _switchStoryboard.Begin();
        }

        private void PlayLostFocusAnimation()
        {
            if (!IsDsrAvailable())
            {
                return;
            }
            // Starts from 0 rather than the current position, so a lost focus during the focus
            // chain makes the icon jump to 0 before sliding up.
            _changeLocationImageAnimation.From = 0;
            _changeLocationImageAnimation.To = _location_ani_y_start;
            _changeLocationStoryboard.Completed += new EventHandler(OnChangeLocation_Completed);
            _switchStoryboard.Completed -= new EventHandler(OnShown_Completed);
            _changeLocationStoryboard.Begin();
        }

        private void OnSearchBox_Tap(object sender, GestureEventArgs e)
        {
            // Analytics are sent only from the two home pages and only while the one-box search
            // view is not already showing.
            if (this.ParentPage.GetType() == typeof(Alrovia.UI.Home.HomePage)
                || this.ParentPage.GetType() == typeof(Alrovia.UI.Home.ScoutHomePage))
            {
                if (!_viewModel.IsOneBoxSearchShow)
                {
                    Kontagent.CustomEvent("One_Box_Search", "Dashboard", 1);
                }
            }

            // Existing text passes null and an empty box passes an empty string, letting the view
            // model tell the two cases apart.
            if (SearchBox.Text.Length > 0)
            {
                _viewModel.NavToOneBoxSearchView(null);
            }
            else
            {
                _viewModel.NavToOneBoxSearchView(string.Empty);
            }
        }

        private void OnVoiceCommand_Tap(object sender, GestureEventArgs e)
        {
            // Users without the voice-command premium feature get a new purchase session and the
            // upsell page instead of speech recognition.
            if (!Alrovia.Service.User.User.Current.IsFeatureAvailable(Alrovia.Service.User.PremiumFeature.VOICECOMMAND))
            {
                PurchaseSession.Current = new PurchaseSession();
                PurchaseSession.Current.Type = PurchaseType.VOICECOMMAND_PURCHASE;
                PurchaseSession.Current.NavigationService = ParentPage.NavigationService;

                PurchaseSession.Current.ShowUpsellPage();

            }
            else
            {
                NavToVoiceCommand();
            }
            // The click is logged for the home pages whether the user went to speech or to the
            // upsell page.
            if (this.ParentPage.GetType() == typeof(Alrovia.UI.Home.HomePage)
                || this.ParentPage.GetType() == typeof(Alrovia.UI.Home.ScoutHomePage))
            {
                Kontagent.CustomEvent("DSR_Clicked", "Dashboard", 1);
            }
        }

        public void NavToVoiceCommand()
        {
            SpeechSession session = new SpeechSession();
            session.BasePage = this.ParentPage;

            // Only during a search-along session viewed from the POI list page does the speech
            // session inherit that route's origin, destination and route.
            if (SearchSession.Current != null && SearchSession.Current.SearchAlongPageType == SearchAlongPageType.SearchAlong)
            {
                if (this.ParentPage.NavigationService.Source.OriginalString == PageUri.POIListPage)
                {
                    session.Origin = SearchSession.Current.SearchAlongOri;
                    session.Destination = SearchSession.Current.SearchAlongDes;
                    session.CurrentRoute = SearchSession.Current.SearchAlongRoute;
                }
            }

            session.Start();
        }

        private void OnFavorite_Tap(object sender, GestureEventArgs e)
        {
            _viewModel.NavToFavorite();

            // Favorite clicks are logged with a different context for the home pages and for the
            // POI list page; other pages log nothing.
            if (this.ParentPage.GetType() == typeof(Alrovia.UI.Home.HomePage)
             || this.ParentPage.GetType() == typeof(Alrovia.UI.Home.ScoutHomePage))
            {
                Kontagent.CustomEvent("Favorites_Clicked", "Dashboard", 1);
            }
            else if (this.ParentPage.GetType() == typeof(POIListPage))
            {
                Kontagent.CustomEvent("Favorites_Clicked", "SearchResults", 1);
            }
        }

        private void OnChangeLocation_Tap(object sender, GestureEventArgs e)
        {
            // A fresh mediator replaces any earlier one; OnAddressSelectCompleted is subscribed on
            // this instance and reads the selection back from AddressSelectMediator.Current.
            AddressSelectMediator.Current = new AddressSelectMediator();

            PageInfo info = new PageInfo();
            info.PageUri = PageUri.AddrSelectPage;
            info.FromType = FromPageType.OneboxSearch;
            info.Title = StringResource.GetString("IDS_SEARCH").ToUpper();
            info.SecondTitle = StringResource.GetString("IDS_SELECT_LOCATION").ToLower();
            AddressSelectMediator.Current.POISelectCompleted += OnAddressSelectCompleted;
            AddressSelectMediator.Current.AppendPage(info);
            AddressSelectMediator.Next();
        }

        private void OnSearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Mirrors every text change into SearchText, but schedules a suggestion request only
            // when the text differs from the last scheduled one.
            if (SearchBox.Text.Length >= 0)
            {
                SearchText = SearchBox.Text;
                if (_lastInputText != SearchBox.Text)
                {
                    _lastInputText = SearchBox.Text;
                    DispatchSuggestionRequest();
                }
            }
        }

        private DispatcherTimer suggestionRequestTimer;
        /// <summary>
        /// Debounces suggestion requests: each change restarts a 500 ms timer, so typing "a", "ab",
        /// "abc" within 500 ms sends one request for "abc" 500 ms after the last keystroke.
        /// </summary>
        private void DispatchSuggestionRequest()
        {
            // The timer is created lazily on first use and reused; its Tick handler is attached
            // once here.
            if (suggestionRequestTimer == null)
            {
                suggestionRequestTimer = new DispatcherTimer();
                suggestionRequestTimer.Interval = TimeSpan.FromMilliseconds(500);
                suggestionRequestTimer.Tick += new EventHandler(OnSuggestionRequestTimerTicked);
            }

            if (suggestionRequestTimer.IsEnabled)
                suggestionRequestTimer.Stop();
            suggestionRequestTimer.Start();
        }

        private void OnSuggestionRequestTimerTicked(object sender, EventArgs e)
        {
            // Stopped first so the timer fires once per burst of typing instead of every 500 ms.
            suggestionRequestTimer.Stop();
            SendSuggestionRequest();
        }

        private void SendSuggestionRequest()
        {
            // Uses _lastInputText, the text at the last change, rather than reading SearchBox
            // again.
            _viewModel.UpdateSearchboxSuggestion(_lastInputText);

            //MIS log marker
            SearchRequestLogInfo slInfo = new SearchRequestLogInfo();
            slInfo.SearchMode = -1;
            slInfo.SearchReqFrom = "6";
            slInfo.SearchArea = "2";
            MISLogService.ReportSearchRequest(slInfo);
        }

        /// <summary>
        /// Session seen on the previous lost focus; a different SearchSession.Current means a
        /// search finished elsewhere and its key should be shown.
        /// </summary>
        private SearchSession previousSession = null;
        private void OnSearchBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Cleared before the animation starts so OnChangeLocation_Completed later sees the
            // unfocused state.
            _isGotFocus = false;
            PlayLostFocusAnimation();
            _viewModel.CloseSearchBoxPopup();
            Suggestion.ClearupHistories();

            if (SearchSession.Current != previousSession)
            {
                previousSession = SearchSession.Current;
                // Adopting a new session's key also keeps that text through the home-page clearing
                // below.
                if (previousSession != null && previousSession.SearchKey != null)
                {
                    SearchText = previousSession.SearchKey;
                    NeedDeleteSearchText = false;
                }
            }

            if (this.ParentPage.GetType() == typeof(Alrovia.UI.Home.HomePage)
                || this.ParentPage.GetType() == typeof(Alrovia.UI.Home.ScoutHomePage))
            {
                // On home pages the box is emptied on lost focus unless Enter or a new session key
                // asked to keep it; the flag then resets so the next lost focus clears again.
                if (NeedDeleteSearchText)
                {
                    SearchText = string.Empty;
                }
                NeedDeleteSearchText = true;
            }
        }

        private void OnSearchBox_GotFocus(object sender, RoutedEventArgs e)
        {
            _isGotFocus = true;
            // With the hybrid map available, focusing the box opens the two-box address page
            // instead of running the focus animation.
            if (!UIHelper.HybridMapAvailable())
                PlayFocusAnimation();
            else
                GoToAddressPage();
        }

        private void GoToAddressPage()
        {
            ParentPage.NavigationService.Navigate(new Uri(PageUri.TwoBoxPage + "?from=OneBoxSearch", UriKind.Relative));
        }

        protected override async void OnKeyDown(KeyEventArgs e)
        {
            // Only Enter on a non-empty box starts a full search; every other key, and Enter on an
            // empty box, goes to the base handler.
            if (e.Key == Key.Enter && SearchBox != null && SearchBox.Text.Length > 0)
            {
                // Set before focus leaves the box so the lost-focus handler keeps the typed text
                // on home pages.
                NeedDeleteSearchText = false;
                _viewModel.CloseSearchBoxPopup();
                this.ParentPage.Focus();
                // The page's application bar stays disabled while the search runs and is
                // re-enabled after the await, before results are handled.
                SearchDisplayHelper.DisableBaseApplicationbar(this.ParentPage, false);

                // Do full search & auto redirect.
                {
                    // The previous session is kept so the new one can copy its state via
                    // RestorePrevSessionInfo before it is replaced.
                    var oldSession = SearchSession.Current;

                    SearchSession.Current = new SearchSession();
                    SearchSession.Current.NearbyPOI = new Alrovia.Foundation.Primitives.POI();
                    // The search is centered on the current default map center, which
                    // OnAddressSelectCompleted updates when the user picks a location.
                    SearchSession.Current.NearbyPOI.Address.Location = MapCenter.Default.MapCenterLocation;
                    SearchSession.Current.SearchKey = SearchBox.Text;
                    SearchSession.Current.ParentPage = this.ParentPage;
                    SearchSession.Current.IsFuzzySearch = true;
                    SearchSession.Current.RestorePrevSessionInfo(oldSession);
                    SearchSession.Current.SearchSvr = new Alrovia.Service.Search.SearchService();
                    SearchSession.Current.SearchingPop = new SearchingPopup();

                    await SearchSession.Current.SearchingPop.SearchAsync();
                }

                SearchDisplayHelper.DisableBaseApplicationbar(this.ParentPage, true);
                {
                    //MIS log marker
                    SearchRequestLogInfo slInfo = new SearchRequestLogInfo();
                    slInfo.SearchMode = -1;
                    slInfo.SearchReqFrom = "6";
                    // Logged after the search completes, so the log can carry the session's nearby
                    // POI and transaction id; the other values match SendSuggestionRequest.
                    slInfo.NearPOI = SearchSession.Current.NearbyPOI;
                    slInfo.SearchArea = "2";
                    slInfo.TransactionId = SearchSession.Current.TransactionId;
                    MISLogService.ReportSearchRequest(slInfo);
                }

                // A canceled search leaves the results unhandled.
                if (!SearchSession.Current.IsSearchCanceled)
                {
                    _viewModel.CloseSearchBoxPopup();
                    SearchSession.Current.HandleSearchResult();
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Runs in one 500 ms storyboard: the voice icon slides from 0 to -80 and the
        /// change-location icon drops from -60 to 0.
        /// </summary>
        public void RemoveDsrIcon()
        {
            Storyboard sb = new Storyboard();
            {
                var placeholderAnimation = new DoubleAnimation();
                Duration duration = new Duration(TimeSpan.FromMilliseconds(500));
                placeholderAnimation.Duration = duration;
                placeholderAnimation.From = 0;
                placeholderAnimation.To = -80;

                // New transforms replace the ones created by InitializeRenderTransform on both
                // images.
                var translateTransform = new CompositeTransform();
                translateTransform.TranslateX = 0;
                this.VoiceCommandImage.RenderTransform = translateTransform;

                Storyboard.SetTarget(placeholderAnimation, translateTransform);
                Storyboard.SetTargetProperty(placeholderAnimation, new PropertyPath("TranslateX"));

                sb.Children.Add(placeholderAnimation);
            }

            {
                var placeholderAnimation = new DoubleAnimation();
                Duration duration = new Duration(TimeSpan.FromMilliseconds(500));
                placeholderAnimation.Duration = duration;
                placeholderAnimation.From = -60;
                placeholderAnimation.To = 0;

                var translateTransform = new CompositeTransform();
                translateTransform.TranslateY = -60;
                this.ChangeLocationImage.RenderTransform = translateTransform;

                Storyboard.SetTarget(placeholderAnimation, translateTransform);
                Storyboard.SetTargetProperty(placeholderAnimation, new PropertyPath("TranslateY"));

                sb.Children.Add(placeholderAnimation);
            }
            sb.Begin();
        }

        private void SearchBox_DoubleTap(object sender, GestureEventArgs e)
        {
            SearchBox.SelectAll();
        }

        private void OnAddressSelectCompleted(object sender, EventArgs e)
        {
            // The selected POI becomes ChangedLocation and its location the new map center used by
            // later Enter searches; then the mediator rolls back and LocationChanged fires with
            // null event args.
            if (AddressSelectMediator.Current != null)
            {
                ChangedLocation = AddressSelectMediator.Current.AddressSelected;
                MapCenter.Default.MapCenterLocation = ChangedLocation.Address.Location;
                AddressSelectMediator.Current.RollbackToCurrent();

                if (null != LocationChanged)
                    LocationChanged(this, null);
            }
        }

    }
}
