/*
 * View model for the route planning page, layered over the shared NavigationModel.Current
 * instance, which it creates or reuses. GetRoutePlanningAsync refreshes the origin and destination
 * labels from NavigationSession.Current, plays the voice prompt, asks the model for routes and, on
 * success, copies up to three suggested routes' distance and time into bindable strings.
 * DynamicNavigationAsync and StaticDirectionAsync each retry once after refreshing the SSO token
 * when the server reports an authorization failure. ETA sharing runs through ShareETA, whose
 * callback OnShareETASent stores the returned link and pushes a first status; later statuses go
 * through UpdateETA, which needs CurrentRoute to be set.
 */
using Microsoft.Phone.Controls;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Navigation;
using Alrovia.Service.Share;
using Alrovia.Service.User;
using Alrovia.UI.Share;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Alrovia.Service;
using Alrovia.Foundation.Locationing;
using System.Device.Location;
using System.IO.IsolatedStorage;
using System.Windows.Controls;

namespace Alrovia.UI.Navigation
{
    public class RoutePlanningViewModel : Alrovia.UI.Application.ViewModel
    {
        #region literal sting
        /// <summary>
        /// Returned by OriginIcon when the origin is a concrete place rather than the current
        /// location.
        /// </summary>
        private const string ORIGN_ICON = "/Assets/Images/navIcons/nav_origin_small.png";
        private const string CURRENT_LOCATION_ICON = "/Assets/Images/navIcons/route_planning_current.png";
        #endregion
        /// <summary>
        /// Same object as NavigationModel.Current, so every pass-through property below reads and
        /// writes shared state visible to other users of that instance.
        /// </summary>
        private NavigationModel _model;

        #region View Model properties

        // The origin of the route
        private string _origion;
        /// <summary>
        /// Bindable label text; every setter in this region raises OnPropertyChanged with the
        /// property's own name, so the name string must match the property for bindings to refresh.
        /// </summary>
        public string Origin
        {
            get
            {
                return _origion;
            }
            set
            {
                _origion = value;
                OnPropertyChanged("Origin");
            }
        }

        // The destination of the route
        private string _destination;
        public string Destination
        {
            get
            {
                return _destination;
            }
            set
            {
                _destination = value;
                OnPropertyChanged("Destination");
            }
        }

        // The first route distance
        private string _firstRouteDistance;
        public string FirstRouteDistance
        {
            get
            {
                return _firstRouteDistance;
            }

            set
            {
                _firstRouteDistance = value;
                OnPropertyChanged("FirstRouteDistance");
            }
        }

        // The first route time
        private string _firstRouteTime;
        public string FirstRouteTime
        {
            get
            {
                return _firstRouteTime;
            }

            set
            {
                _firstRouteTime = value;
                OnPropertyChanged("FirstRouteTime");
            }
        }

        // The second route distance
        private string _secondRouteDistance;
        public string SecondRouteDistance
        {
            get
            {
                return _secondRouteDistance;
            }

            set
            {
                _secondRouteDistance = value;
                OnPropertyChanged("SecondRouteDistance");
            }
        }

        // The second route time
        private string _secondRouteTime;
        public string SecondRouteTime
        {
            get
            {
                return _secondRouteTime;
            }

            set
            {
                _secondRouteTime = value;
                OnPropertyChanged("SecondRouteTime");
            }
        }

        // The third route distance
        private string _thirdRouteDistance;
        public string ThirdRouteDistance
        {
            get
            {
                return _thirdRouteDistance;
            }

            set
            {
                _thirdRouteDistance = value;
                OnPropertyChanged("ThirdRouteDistance");
            }
        }

        // The third route time
        private string _thirdRouteTime;
        public string ThirdRouteTime
        {
            get
            {
                return _thirdRouteTime;
            }

            set
            {
                _thirdRouteTime = value;
                OnPropertyChanged("ThirdRouteTime");
            }
        }

        // The suggest route number
        public int RouteNumber
        {
            // Plain auto-property without change notification; InitializeSuggestedRoute sets it to
            // the number of suggested routes received.
            get;
            set;
        }
        #endregion

        #region Interface
        /// <summary>
        /// Returns the model's list itself, so callers that change it change the model's list too.
        /// </summary>
        public List<Alrovia.Service.Navigation.Route> RouteList
        {
            get
            {
                return _model.RouteList;
            }
        }

        /// <summary>
        /// This and the following pass-through properties raise no PropertyChanged, so bound views
        /// do not see these changes automatically.
        /// </summary>
        public POI OriginAddress
        {
            get
            {
                return _model.OriAddr;
            }
            set
            {
                _model.OriAddr = value;
            }
        }

        public POI DestinationAddress
        {
            get
            {
                return _model.DesAddr;
            }
            set
            {
                _model.DesAddr = value;
            }
        }

        public NavigationRouteStyle NavRouteStyle
        {
            get
            {
                return _model.NavRouteStyle;
            }
            set
            {
                _model.NavRouteStyle = value;
            }
        }

        public Dictionary<NavigationAvoidStyle, bool> NavAvoidStyle
        {
            get
            {
                return _model.NavAvoidStyle;
            }
            set
            {
                _model.NavAvoidStyle = value;
            }
        }

        public Route CurrentRoute
        {
            get
            {
                return _model.SelectedRoutePlan;
            }
            set
            {
                _model.SelectedRoutePlan = value;
            }
        }

        public bool IsRoutePlanningFailed
        {
            get
            {
                return _model.IsRoutePlanningFailed;
            }
            set
            {
                _model.IsRoutePlanningFailed = value;
            }
        }

        /// <summary>
        /// Read-only here; whether planning is needed is decided by the model.
        /// </summary>
        public bool IsNeedRoutePlanning
        {
            get 
            {
                return _model.IsNeedPlanning;
            }
        }

        public string OnMyWayLink 
        {
            get
            {
                return _model.OnMyWayLink;
            }
            set 
            {
                _model.OnMyWayLink = value;
            }
        }

        /// <summary>
        /// Computed on each read; a binding only re-reads it when UpdateOriginIcon raises the
        /// notification.
        /// </summary>
        public string OriginIcon
        {
            get
            {
                if (IsOriginOnCurrentLocation())
                    return CURRENT_LOCATION_ICON;
                return ORIGN_ICON;
            }
        }
        #endregion

        /// <summary>
        /// Reusing an existing model keeps earlier addresses, route style and share link, but halts
        /// any ETA updating still running from a previous navigation.
        /// </summary>
        public RoutePlanningViewModel()
        {
            if (NavigationModel.Current == null)
            {
                NavigationModel.Current = new NavigationModel();
            }
            else 
            {
                NavigationModel.Current.StopUpdateETA();
            }

            _model = NavigationModel.Current;
        }

        internal async Task<NavigationResult> GetRoutePlanningAsync()
        {        
            // Labels are refreshed before the request so the page shows the current endpoints
            // while routes are being computed.
            UpdateDisplayOrigin();
            UpdateDisplayDestination();
            NavigationSession.Current.PlayVoicePrompt();
            var result = await _model.GetRoutePlanningAsync();
            // On failure the previous route strings are left untouched.
            if(result.IsSuccessful)
                InitializeSuggestedRoute(_model.SuggestedRoute);
            return result;
        }

        internal async Task<NavigationResult> DynamicNavigationAsync()
        {
            var result = await _model.DynamicNavigationAsync(false);
            // An authorization failure is matched by comparing the error Id with the enum name as
            // a string.
            if (!result.IsSuccessful && result.Error.Id == NavigationErrorCode.HTTP_AUTHORIZATION_FAILED.ToString())
            {
                // After a successful token refresh the request is repeated exactly once; a second
                // failure is returned as is.
                var returnStatus = await User.Current.UpdateSsoTokenAsync();
                if (returnStatus.UpdateSsoTokenStatus == Service.User.UpdateSsoTokenStatus.OK)
                {
                    result = await _model.DynamicNavigationAsync(false);
                }
                else
                {
                    // Keeps the failed result but replaces its message with the localized
                    // invalid-token text.
                    result.Error.Message = StringResource.GetString("IDS_SSOTOKEN_INVALID");
                }
            }

            // Checks the final result, so a call that succeeded only on the retry still sends the
            // DRIVING status.
            if (_model.IsShareETAEnabled && result.IsSuccessful) 
            {
                UpdateETA("DRIVING");
            }
            return result;
        }

        internal async Task<NavigationResult> StaticDirectionAsync()
        {
            var result = await _model.StaticDirectionAsync(false);
            // Same single retry after token refresh as DynamicNavigationAsync, but sends no ETA
            // status.
            if (!result.IsSuccessful && result.Error.Id == NavigationErrorCode.HTTP_AUTHORIZATION_FAILED.ToString())
            {
                var returnStatus = await User.Current.UpdateSsoTokenAsync();
                if (returnStatus.UpdateSsoTokenStatus == Service.User.UpdateSsoTokenStatus.OK)
                {
                    result = await _model.StaticDirectionAsync(false);
                }
                else
                {
                    result.Error.Message = StringResource.GetString("IDS_SSOTOKEN_INVALID");
                }
            }

            return result;
        }

        /// <summary>
        /// Judge whether user select ‘current location’ on ‘route planning’ page
        /// </summary>
        public bool IsOriginOnCurrentLocation()
        {
            // With no session this returns false; with a session it returns true when the origin
            // is missing, its location is unknown or its formatted address is empty, so any of
            // these is shown as the current location.
            if (NavigationSession.Current != null)
            {
                if (NavigationSession.Current.Origin == null
                        || NavigationSession.Current.Origin.Address.Location.IsUnknown
                        || NavigationSession.Current.Origin.Address.FormatAddress(true).Length == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Update display name of the origin POI on route planning page
        /// </summary>
        public void UpdateDisplayOrigin() 
        {
            if (IsOriginOnCurrentLocation())
            {
                Origin = StringResource.GetString("IDS_CURRENT_LOCATION");
            }
            else 
            {
                // Reached only when the check above found an origin with a known location and a
                // non-empty address.
                Origin = NavigationSession.Current.Origin.Address.FormatAddress(true);
            }
        }

        /// <summary>
        /// Update display name of the destination POI on route planning page
        /// </summary>
        public void UpdateDisplayDestination()
        {
            // When there is no usable destination the Destination label keeps its previous value.
            if (NavigationSession.Current != null && 
                    NavigationSession.Current.Destination != null &&
                        !NavigationSession.Current.Destination.Address.Location.IsUnknown)
            {
                Destination = NavigationSession.Current.Destination.Address.FormatAddress(true);

                // An empty formatted address falls back to the POI name, e.g. a place known only
                // by name.
                if (Destination.Length == 0)
                {
                    Destination = NavigationSession.Current.Destination.Name;
                }
            }
        }

        /// <summary>
        /// Initialize all kinds of view model properties with suggested route data.
        /// </summary>
        /// <param name="lstSuggestedRouteData">Suggested route data information</param>
        public void InitializeSuggestedRoute(List<SuggestedRouteDataInfo> lstSuggestedRouteData)
        {
            // Only counts of 1, 2 or 3 fill properties; with 2 routes the first and second pairs
            // are set and the third pair keeps whatever it held before, and 0 or more than 3
            // routes change nothing but RouteNumber.
            RouteNumber = lstSuggestedRouteData.Count;

            if (1 == RouteNumber)
            {
                FirstRouteDistance = lstSuggestedRouteData[0].RouteDistance;
                FirstRouteTime = lstSuggestedRouteData[0].RouteETA;
            }

            if (2 == RouteNumber)
            {
                FirstRouteDistance = lstSuggestedRouteData[0].RouteDistance;
                FirstRouteTime = lstSuggestedRouteData[0].RouteETA;

                SecondRouteDistance = lstSuggestedRouteData[1].RouteDistance;
                SecondRouteTime = lstSuggestedRouteData[1].RouteETA;
            }

            if (3 == RouteNumber)
            {
                FirstRouteDistance = lstSuggestedRouteData[0].RouteDistance;
                FirstRouteTime = lstSuggestedRouteData[0].RouteETA;

                SecondRouteDistance = lstSuggestedRouteData[1].RouteDistance;
                SecondRouteTime = lstSuggestedRouteData[1].RouteETA;

                ThirdRouteDistance = lstSuggestedRouteData[2].RouteDistance;
                ThirdRouteTime = lstSuggestedRouteData[2].RouteETA;
            }           
        }

        /// <summary>
        /// Callback given to ShareSession; a null result means no link came back, so nothing is
        /// stored or sent.
        /// </summary>
        internal void OnShareETASent(object result)
        {
            if (result != null) 
            {
                _model.OnMyWayLink = result.ToString();
                // The first status after sharing is NOT_STARTED; DynamicNavigationAsync later
                // sends DRIVING.
                UpdateETA("NOT_STARTED");
            }
        }

        internal void UpdateETA(string onMyWayStatus)
        {
            // The session value is taken from the stored share link, so OnMyWayLink must be set
            // before any status update.
            string onMyWaySession = NavigationDisplayHelper.GetOnMyWaySession(_model.OnMyWayLink);
            string userName = NavigationModel.GetUserName();
            // Uses the last known fix as is, without requesting a fresh position.
            GeoPosition<GeoCoordinate> currentPosition = LocationProvider.Default.LastKnown;
            // Sends the route's total time as its ToString text together with the route Id of
            // CurrentRoute.
            ShareService.UpdateETA(onMyWaySession, onMyWayStatus, userName, CurrentRoute.TotalTime.ToString(), currentPosition, CurrentRoute.Id);
        }

        internal void ShareETA()
        {
            // A new session is made on each call, and its finish callback feeds OnShareETASent.
            ShareSession session = new ShareSession();
            session.OnShareFinished += new ShareSession.ShareCallback(OnShareETASent);
            // The shown ETA comes from the model's conversion of the route's total time.
            session.ETA = _model.GetTimeForShareETA(CurrentRoute.TotalTime);
            session.ShareType = ShareType.ShareETA;
            session.SharingPOI = NavigationSession.Current.Destination;
            // Passes any existing link so the share can refer to an earlier one.
            session.OnMyWayLink = _model.OnMyWayLink;
            session.StartShare();
        }

        internal void UpdateOriginIcon()
        {
            // Called from outside after the origin changes, since OriginIcon has no setter to
            // raise this notification itself.
            OnPropertyChanged("OriginIcon");
        }
    }
}
