/*
 * Supplies the route selection page with bindable, localized text and route requests. It keeps no
 * route state of its own: addresses, the route list and the summary flag all read and write the
 * shared NavigationModel.Current. UpdateRouteSelectionInfo asks the model for better-route data,
 * then formats the destination, the distance difference and the ETA of the alternative route,
 * raising property changes and finally UpdateBetterRouteInfoCompleted. StartStaticDirection and
 * StartDynamicNavigation request a route and, if the SSO token has expired, refresh it and retry
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Navigation;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Application;

namespace Alrovia.UI.Navigation
{
    class RouteSelectionViewModel:ViewModel
    {
        #region private throughout
        private NavigationModel _model;

        private string _destination;
        private string _addedDistance;
        private string _etaTime;
        private string _displayAddress;
        #endregion

        /// <summary>
        /// Raised at the end of UpdateBetterRouteInfo with null EventArgs, after every bound
        /// property has been set.
        /// </summary>
        public event EventHandler UpdateBetterRouteInfoCompleted;

        #region public properties

        
        public string Destination
        {
            get
            {
                return this._destination;
            }
            set
            {
                this._destination = value;
                OnPropertyChanged("Destination");
            }
        }

        /// <summary>
        /// Gets or sets the added distance.
        /// </summary>
        /// <value>
        /// The added distance.
        /// </value>
        public string AddedDistance
        {
            get
            {
                return this._addedDistance;
            }
            set
            {
                // The setter adds the localized label in front, so the getter returns "label
                // value" rather than the assigned text, and assigning the getter's value back
                // would repeat the label.
                this._addedDistance = StringResource.GetString("IDS_ADD_DIST") + " " + value;
                OnPropertyChanged("AddedDistance");
            }
        }

        /// <summary>
        /// Gets or sets the ETA time.
        /// </summary>
        /// <value>
        /// The ETA time.
        /// </value>
        public string ETATime
        {
            get
            {
                return this._etaTime;
            }
            set
            {
                // Adds the localized ETA label in front, the same way AddedDistance does.
                this._etaTime = StringResource.GetString("IDS_ETA") + " " + value;
                OnPropertyChanged("ETATime");
            }
        }

        /// <summary>
        /// Gets or sets the display address.
        /// </summary>
        /// <value>
        /// The display address.
        /// </value>
        public string DisplayAddress
        {
            get
            {
                return this._displayAddress;
            }
            set
            {
                this._displayAddress = value;
                OnPropertyChanged("DisplayAddress");
            }
        }

        /// <summary>
        /// Gets or sets the origin addr.
        /// </summary>
        /// <value>
        /// The origin addr.
        /// </value>
        public POI OriginAddr
        {
            get
            {
                // Passes straight through to the shared model, so a change is seen by every other
                // user of NavigationModel.Current.
                return this._model.OriAddr;
            }
            set
            {
                this._model.OriAddr = value;
            }
        }

        /// <summary>
        /// Gets or sets the destination addr.
        /// </summary>
        /// <value>
        /// The destination addr.
        /// </value>
        public POI DestinationAddr
        {
            get
            {
                return this._model.DesAddr;
            }
            set
            {
                this._model.DesAddr = value;
            }
        }

        /// <summary>
        /// Get or Set the NavigateUsingRouteErrorMsg
        /// </summary>
        public string NavigateUsingRouteErrorMsg { get; set; }


        /// <summary>
        /// Gets or sets the route list.
        /// </summary>
        /// <value>
        /// The route list.
        /// </value>
        public List<Route> RouteList
        {
            get
            {
                return this._model.RouteSelectionList;
            }
            set
            {
                this._model.RouteSelectionList = value;
            }
        }

        /// <summary>
        /// Gets the current route.
        /// </summary>
        /// <value>
        /// The current route.
        /// </value>
        public Route CurrentRoute
        {
            get
            {
                return _model.CurrentRoute;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance comes from summary page.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is from summary page; otherwise, <c>false</c>.
        /// </value>
        public bool IsFromSummaryPage
        {
            get
            {
                return _model.IsFromSummary;
            }
            set
            {
                _model.IsFromSummary = value;
            }
        }
        #endregion

        #region public methods
        public RouteSelectionViewModel()
        {
            // Binds to the shared singleton, so every instance of this view model reads and writes
            // the same navigation state.
            _model = NavigationModel.Current;
        }
        /// <summary>
        /// Updates the route selection info.
        /// </summary>
        public void UpdateRouteSelectionInfo()
        {
            // The model must refresh first, because UpdateBetterRouteInfo reads RouteSelectionList
            // right away.
            this._model.GetBetterRouteInfo();
            UpdateBetterRouteInfo();
        }

        public async Task<NavigationResult> StartStaticDirection(bool isNewRoute)
        {
            NavigationResult navigationResult = await _model.StaticDirectionAsync(isNewRoute);
            // On SSO token expiry the token is refreshed and the request retried once; a second
            // failure is returned unchanged. If the refresh fails, the original failed result is
            // returned with its message replaced by the localized invalid-token text.
            if (!navigationResult.IsSuccessful && navigationResult.Error.Id == NavigationErrorCode.SsoTokenExpire.ToString())
            {
                SyncPurchasedResult updateSsoTokenResult = await User.Current.UpdateSsoTokenAsync();
                if (updateSsoTokenResult.UpdateSsoTokenStatus == UpdateSsoTokenStatus.NoError)
                {
                    navigationResult = await _model.StaticDirectionAsync(isNewRoute);
                }
                else
                {
                    navigationResult.Error.Message = StringResource.GetString("IDS_SSOTOKEN_INVALID");
                }
            }
            return navigationResult;
        }

        public async Task<NavigationResult> StartDynamicNavigation(bool isNewRoute)
        {
            NavigationResult navigationResult = await _model.DynamicNavigationAsync(isNewRoute);
            // Uses the same single-retry token handling as StartStaticDirection, but for dynamic
            // navigation.
            if (!navigationResult.IsSuccessful && navigationResult.Error.Id == NavigationErrorCode.SsoTokenExpire.ToString())
            {
                SyncPurchasedResult updateSsoTokenResult = await User.Current.UpdateSsoTokenAsync();
                if (updateSsoTokenResult.UpdateSsoTokenStatus == UpdateSsoTokenStatus.NoError)
                {
                    navigationResult = await _model.DynamicNavigationAsync(isNewRoute);
                }
                else
                {
                    navigationResult.Error.Message = StringResource.GetString("IDS_SSOTOKEN_INVALID");
                }
            }
            return navigationResult;
        }
        #endregion

        #region private methods

        private void UpdateBetterRouteInfo()
        {
            if (null != DestinationAddr)
            {
                this.Destination = DestinationAddr.Name;
                DisplayAddress = DestinationAddr.Address.FormatAddress(true);
            }

            // Index 0 is taken as the current route and index 1 as the alternative. The list needs
            // at least two entries, otherwise indexing throws ArgumentOutOfRangeException. The
            // alternative's time is stored on the model as NewRouteTime and is used for the ETA.
            double alterDistance = _model.RouteSelectionList[1].TotalDistance;
            double curDistance = _model.RouteSelectionList[0].TotalDistance;
            _model.NewRouteTime = _model.RouteSelectionList[1].TotalTime;

            // The size of the difference is formatted and the sign added back afterwards. For
            // example, an alternative of 12000 m against a current 15000 m gives 3000 m with a "-"
            // prefix.
            double addDistance = Math.Abs(alterDistance - curDistance);
            string firstDistanceStr = string.Empty;
            string secondDistanceStr = string.Empty;

            // English units are chosen only for MeasurementUnit.English; any other setting gets
            // the other unit system.
            bool isEnUnit = (User.Current.Preferences.DistanceUnit == MeasurementUnit.English) ? true : false;
            NavigationDisplayHelper.ConvertMeterToDisplayDistance(isEnUnit, addDistance, out firstDistanceStr, out secondDistanceStr);

            if(alterDistance - curDistance<0)
                AddedDistance = "-" + firstDistanceStr + secondDistanceStr;
            else
                AddedDistance = firstDistanceStr + secondDistanceStr;

            string firstETAStr = string.Empty;
            // Reuses secondDistanceStr as the second ETA output by ref; the distance text has
            // already been assigned, so this does not alter AddedDistance.
            NavigationDisplayHelper.CalculateETA(_model.NewRouteTime, ref firstETAStr, ref secondDistanceStr);
            ETATime = firstETAStr + " " + secondDistanceStr;

            if (null != UpdateBetterRouteInfoCompleted)
            {
                UpdateBetterRouteInfoCompleted(this, null);
            }
        }
        #endregion
    }
}
