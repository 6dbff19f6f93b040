/*
 * Shows a page where the user either keeps the current route or switches to an alternative, with
 * origin, destination and candidate routes drawn on the map. OnLoadContent places the markers, has
 * the view model refresh its route comparison, and then draws and frames the routes. The new-route
 * button asks the view model for directions and passes the result to AsyncOperationCompleted.
 * OnServiceSucceed turns a successful NavigationResult into a move to the dynamic or static page
 * and sets NavigationSession.Current.IsNavigating. The current-route button goes back past summary
 * and traffic-detail entries, and route state is shared through the view model's
 * NavigationModel.Current.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Alrovia.Service.User;
using Alrovia.Service;
using Alrovia.Service.Navigation;
using Alrovia.Service.Map;
using System.Device.Location;
using Alrovia.UI.Application;
using Alrovia.Foundation.Primitives;
using System.Windows;
using System.Windows.Navigation;

namespace Alrovia.UI.Navigation
{
    public partial class RouteSelectionPage : AlroviaPhonePage
    {
        #region private throughout
        /// <summary>
        /// Serves as the DataContext for bindings and is also called directly for map data and
        /// route requests.
        /// </summary>
        private RouteSelectionViewModel _viewModel;
        #endregion
        public RouteSelectionPage()
        {
            InitializeComponent();
          
            NewRouteTxb.Text = StringResource.GetString("IDS_NEW_ROUTE");
            NewRouteBtn.Content = StringResource.GetString("IDS_NEW_ROUTE");
            CurrentRouteBtn.Content = StringResource.GetString("IDS_CURRENT_ROUTE");
            _viewModel = new RouteSelectionViewModel();
            this.DataContext = _viewModel;

            MainMapPanel = MapControlGrid;
        }

        private void OnCurrentRouteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Flags are set when a summary or traffic-detail page is found anywhere in the back
            // stack.
            bool hasSummaryOnStack = false;
            bool hasTrafficDetailOnStack = false;
            foreach (var backEntry in NavigationService.BackStack)
            {
                string url = backEntry.Source.ToString();
                // The query string is cut off so that an entry such as "/Page.xaml?id=3" compares
                // equal to the bare "/Page.xaml" constant.
                if (url.Contains("?"))
                {
                    url = url.Substring(0, url.IndexOf("?"));
                }
                if (url == PageUri.SummariesPage)
                {
                    hasSummaryOnStack = true;
                }
                else if (url == PageUri.TrafficDetailPage)
                {
                    hasTrafficDetailOnStack = true;
                }
            }
            // RemoveBackEntry drops the newest back entry, not the matched one, so each flag
            // removes one entry from the top before GoBack. Both flags remove two entries, and a
            // page that appears twice still removes only one.
            if (hasSummaryOnStack)
            {
                NavigationService.RemoveBackEntry();
            }
            if (hasTrafficDetailOnStack)
            {
                NavigationService.RemoveBackEntry();
            }
            NavigationService.GoBack();
            MainMapControl.RemoveAllRoutes();
        
        }

        /// <summary>
        /// Every branch requests a new route (isNewRoute true), awaits it, hides the popup and
        /// hands the result on. Users without the Navigation premium feature get static directions.
        /// Users with it get dynamic navigation only while a session is already navigating, and
        /// static directions otherwise.
        /// </summary>
        private async void OnNewRouteBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowLoadingPopup(StringResource.GetString("IDS_GETTING_ROUTE")+"...",true);
            // Clears the drawn candidate routes before the request so they are not left on the
            // map.
            MainMapControl.RemoveAllRoutes();

            if (!User.Current.IsFeatureAvailable(PremiumFeature.Navigation))
            {
                ShowLoadingPopup(StringResource.GetString("IDS_GETTING_ROUTE") + "...", true);
                NavigationResult navigationResult = await _viewModel.StartStaticDirection(true);
                HideLoadingPopup();
                AsyncOperationCompleted(navigationResult);
            }
            else
            {
                if (NavigationSession.Current.IsNavigating)
                {
                    ShowLoadingPopup(StringResource.GetString("IDS_GETTING_ROUTE") + "...", true);
                    NavigationResult navigationResult = await this._viewModel.StartDynamicNavigation(true);
                    HideLoadingPopup();
                    AsyncOperationCompleted(navigationResult);
                }
                else
                {
                    ShowLoadingPopup(StringResource.GetString("IDS_GETTING_ROUTE") + "...", true);
                    NavigationResult navigationResult = await this._viewModel.StartStaticDirection(true);
                    HideLoadingPopup();
                    AsyncOperationCompleted(navigationResult);
                }
            }
        }

        /// <summary>
        /// Places the origin and destination markers and applies the preference-driven map layers;
        /// it does nothing when MainMapControl is null.
        /// </summary>
        private void InitilizeMap()
        {
            if (null != MainMapControl)
            {
                // Removes earlier navigation markers at this z-order so that repeated loads do not
                // stack duplicate markers.
                MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.NavgationAnoZOrder);
                if (null != _viewModel.OriginAddr)
                {
                    GeoCoordinate oriCor = _viewModel.OriginAddr.Address.Location;
                    // An unknown origin coordinate falls back to the last known device location;
                    // if that is also null, the unknown coordinate is still used for the marker.
                    if (oriCor.IsUnknown)
                    {
                       var lastKnowlocation= GetLastknownLocation();
                       if (null != lastKnowlocation)
                            oriCor = lastKnowlocation.Location;
                    }
                    else
                        oriCor = _viewModel.OriginAddr.Address.Location;
                    MapAnnotation oriAnnotation = MapAnnotaionHelper.CreateOriginationAnnotation();
                    oriAnnotation.Location = oriCor;
                    oriAnnotation.ZOrder = MapAnnotationDisplayOrder.NavgationAnoZOrder;
                    MainMapControl.AddAnnotation(oriAnnotation);
                }
                if (null != _viewModel.DestinationAddr)
                {
                    GeoCoordinate desCor = _viewModel.DestinationAddr.Address.Location;
                    MapAnnotation desAnnotation = new MapAnnotation();
                    desAnnotation.Asset = "destination.png";
                    desAnnotation.Name = "destination";
                    desAnnotation.Location = desCor;
                    desAnnotation.ZOrder = MapAnnotationDisplayOrder.NavgationAnoZOrder;
                    desAnnotation.Type = MapAnnotationType.Destination;
                    desAnnotation.PivotX = 0.5f;
                    desAnnotation.PivotY = 0.0f;
                    MainMapControl.AddAnnotation(desAnnotation);
                }
                MainMapControl.IsAerialViewEnabled = false;
                MainMapControl.IsTrafficCameraEnabled = User.Current.Preferences.IsTrafficCameraEnabled;
                // Speed traps appear only when the app is neither IsATTNav nor IsYND and the user
                // has enabled them.
                MainMapControl.IsSpeedTrapEnabled = (!AlroviaApplication.Current.IsATTNav && !AlroviaApplication.Current.IsYND) && User.Current.Preferences.IsSpeedTrapEnabled;
                MainMapControl.IsTrafficIncidentsEnabled = User.Current.Preferences.IsTrafficIncidentEnabled;
                // The traffic layer follows the incident preference, not a separate traffic
                // setting.
                MainMapControl.IsTrafficEnabled = User.Current.Preferences.IsTrafficIncidentEnabled;

            }
        }

        /// <summary>
        /// Acts only on successful NavigationResults; a failure or any other result type is ignored
        /// here. Dynamic results mark the session as navigating, while static results clear both
        /// the navigating flag and the summary-origin flag.
        /// </summary>
        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            if (null != e && e.IsSuccessful)
            {
                NavigationResult navResult = e as NavigationResult;
                if (null != navResult)
                {
                    if (navResult.NavOperation == navigationOperation.Dynamicnavigation)
                    {
                        NavigationSession.Current.IsNavigating=true;
                        NavigationService.Navigate(new Uri(PageUri.DynamicNavigationPage, UriKind.Relative));
                    }
                    else if (navResult.NavOperation == navigationOperation.StaticDirections)
                    {
                        NavigationSession.Current.IsNavigating = false;
                        _viewModel.IsFromSummaryPage = false;
                        NavigationService.Navigate(new Uri(PageUri.StaticDirectionPage, UriKind.Relative));
                    }
                }
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            base.OnServiceErrorOccurred(sender, e);
        }
        /// <summary>
        /// Markers go on first, then UpdateRouteSelectionInfo refreshes RouteList from the model,
        /// and only a non-empty list is drawn and framed.
        /// </summary>
        public override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            InitilizeMap();
            _viewModel.UpdateRouteSelectionInfo();
            if (_viewModel.RouteList.Count > 0)
            {
                MainMapControl.AddRoutes(_viewModel.RouteList);
                MainMapControl.LookAtRoutes(_viewModel.RouteList, 0.05f);
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
        }
    }
}
