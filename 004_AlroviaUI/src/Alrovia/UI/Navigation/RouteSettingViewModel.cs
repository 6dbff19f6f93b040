/*
 * Supplies the route planning page with its four display rows and wraps the shared NavigationModel
 * instance, exposing its addresses, route and planning flags as pass-through properties. Rows are
 * built from the NavigationSession origin and destination and from the model's route and voice
 * settings. They are built both on request and when the model raises UpdateSelectedAddress. The
 * two start methods run a route request and, on a mandatory single sign-on token error, refresh
 * the token and retry once.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Navigation;
using Alrovia.Service.User;
using Alrovia.UI.Application;

namespace Alrovia.UI.Navigation
{
    public class RouteSettingViewModel : ViewModel
    {        
        private NavigationModel _model;

        /// <summary>
        /// Holds the rows in the fixed order origin, destination, route, voice, which the page uses
        /// as indexes 0 to 3.
        /// </summary>
        public ObservableCollection<SettingData> RouteSettingItems { get; set; }

        public POI OriginAddress
        {
            get { return _model.OriAddr; }
            set { _model.OriAddr = value; }
        }

        public POI DestinationAddress
        {
            get {return _model.DesAddr; }
            set { _model.DesAddr = value; }
        }

        /// <summary>
        /// Reads SelectedRoutePlan, which is a different model member from the CurrentRoute checked
        /// by HasRouted.
        /// </summary>
        public Route CurrentRoute
        {
            get { return _model.SelectedRoutePlan; }
        }

        public bool IsRoutePlanningFailed
        {
            get { return _model.IsRoutePlanningFailed; }
            set { _model.IsRoutePlanningFailed = value; }
        }

        public bool IsNeedRoutePlanning
        {
            get { return _model.IsNeedPlanning; }
            set { _model.IsNeedPlanning = value; }
        }

        public RouteSettingViewModel()
        {
            this._model = NavigationModel.Current;
            // Address changes reported by the model rebuild the rows.
            this._model.UpdateSelectedAddress += this.HandleChangeAddress;
            RouteSettingItems = new ObservableCollection<SettingData>();
        }

        /// <summary>
        /// True only when a model exists and its current route has a non-empty Id; a route object
        /// with an empty Id counts as not routed.
        /// </summary>
        public bool HasRouted()
        {
            return (this._model != null && this._model.CurrentRoute != null && !string.IsNullOrEmpty(this._model.CurrentRoute.Id));
        }

        /// <summary>
        /// Appends four new items without clearing the collection, so the caller must clear it
        /// first. Origin shows the current-location text when it is unset or its formatted address
        /// is empty. Destination shows its address, or the destination label when that address is
        /// empty; when no destination is set, its SecondLineData is left unassigned.
        /// </summary>
        public void UpdateContentForSecondLine()
        {
            SettingData originItem = new SettingData();
            originItem.FirstLineData = StringResource.GetString("IDS_ORIGIN");
            if (NavigationSession.Current.Origin != null)
            {
                if (NavigationSession.Current.Origin.Address.FormatAddress().Length == 0)
                {
                    originItem.SecondLineData = StringResource.GetString("IDS_CURRENT_LOCATION");
                }
                else
                {
                    originItem.SecondLineData = NavigationSession.Current.Origin.Address.FormatAddress();
                }
            }
            else
            {
                originItem.SecondLineData = StringResource.GetString("IDS_CURRENT_LOCATION");
            }

            SettingData desItem = new SettingData();
            desItem.FirstLineData = StringResource.GetString("IDS_DESTINATION");
            if (NavigationSession.Current.Destination != null)
            {
                if (NavigationSession.Current.Destination.Address.FormatAddress().Length > 0)
                {
                    desItem.SecondLineData = NavigationSession.Current.Destination.Address.FormatAddress();
                }
                else
                {
                    desItem.SecondLineData = StringResource.GetString("IDS_DESTINATION");
                }
            }

            SettingData routeItem = new SettingData();
            routeItem.FirstLineData = StringResource.GetString("IDS_ROUTE");
            routeItem.SecondLineData = _model.GetRouteSetting();

            SettingData voiceGuidanceItem = new SettingData();
            voiceGuidanceItem.FirstLineData = StringResource.GetString("IDS_VOICE");
            voiceGuidanceItem.SecondLineData = _model.GetVoiceSetting();

            if (this.RouteSettingItems != null)
            {
                this.RouteSettingItems.Add(originItem);
                this.RouteSettingItems.Add(desItem);
                this.RouteSettingItems.Add(routeItem);
                this.RouteSettingItems.Add(voiceGuidanceItem);
            }
        }

        public void GoToRouteSettingPage()
        {
            _model.GoToRouteSettingPage();
        }

        public void GoToVoiceGuidancePage()
        {
            _model.GoToVoiceGuidance();
        }

        /// <summary>
        /// Retries only once, and only for ST_SSOTOKEN_MANDATORY. A successful token refresh
        /// replaces the result with the second attempt's result. A failed refresh keeps the first
        /// result but swaps in the localized invalid-token message. Other failures are returned
        /// unchanged.
        /// </summary>
        public async Task<NavigationResult> StartDynamicNavigation()
        {
            NavigationResult result = await _model.DynamicNavigationAsync(false);

            if (!result.IsSuccessful)
            {
                if (result.Error.Id == NavigationErrorCode.ST_SSOTOKEN_MANDATORY.ToString())
                {
                    SyncPurchasedResult syncResult = await User.Current.UpdateSsoTokenAsync();

                    if (syncResult.UpdateSsoTokenStatus == UpdateSsoTokenStatus.SUCCESS)
                    {
                        result = await _model.DynamicNavigationAsync(false);
                    }
                    else
                    {
                        result.Error.Message = StringResource.GetString("IDS_SSOTOKEN_INVALID");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Follows the same refresh-and-retry rule as StartDynamicNavigation, but for static
        /// directions.
        /// </summary>
        public async Task<NavigationResult> StartStaticDirection()
        {
            NavigationResult result = await _model.StaticDirectionAsync(false);

            if (!result.IsSuccessful)
            {
                if (result.Error.Id == NavigationErrorCode.ST_SSOTOKEN_MANDATORY.ToString())
                {
                    SyncPurchasedResult syncResult = await User.Current.UpdateSsoTokenAsync();

                    if (syncResult.UpdateSsoTokenStatus == UpdateSsoTokenStatus.SUCCESS)
                    {
                        result = await _model.StaticDirectionAsync(false);
                    }
                    else
                    {
                        result.Error.Message = StringResource.GetString("IDS_SSOTOKEN_INVALID");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Raised by the model's UpdateSelectedAddress event; it appends rows like any other call
        /// to UpdateContentForSecondLine.
        /// </summary>
        void HandleChangeAddress(object sender, EventArgs e)
        {
            this.UpdateContentForSecondLine();
        }
    }
}
