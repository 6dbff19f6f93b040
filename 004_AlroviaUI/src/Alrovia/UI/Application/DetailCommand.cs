/*
 * Launch command for detail tiles. It opens either the address detail page or the POI detail page
 * for Poi, then empties the back stack. Execute reports a start-up event and calls GoToDetailsPage
 * through a delegate, but only when Type and Parameters are non-empty. AppEntryPathCreator fills
 * Type, Parameters, Poi, isPoiInFav and SyncableId before returning the command.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Logging;
using Alrovia.Service;
using Alrovia.UI.Search;
using Alrovia.UI.Addressing;



namespace Alrovia.UI.Application
{
    public class DetailCommand : AppCommand
    {
        private LaunchPage _dispatcher;
        public string Type { get; set; }
        public string Parameters { get; set; }
        public POI Poi { get; set; }
        public bool isPoiInFav {get;set;}
        public string SyncableId { get; set; }
        public DetailCommand()
            : base()
        {
            // Empty defaults let Execute test Length without a null check when nothing has been
            // set.
            this.Type = string.Empty;
            this.Parameters = string.Empty;
            this.SyncableId = string.Empty;
            // Binding the delegate here is what lets Execute dispatch to GoToDetailsPage.
            _dispatcher += new LaunchPage(GoToDetailsPage);
        }

        public override bool Execute()
        {
            if (Type.Length>0 && Parameters.Length>0&&_dispatcher!=null)
            {
                MISLogService.ReportStartUpInfo(new StartUpInfo { Carrier = AlroviaService.UserProfile.DeviceCarrier, AppStartedFrom = "0", AppStartEntryPoint = "7", AppStartBy = "7" });
                _dispatcher(Type, Parameters);
                return true;
            }
            return false;
        }

        delegate void LaunchPage(string type, string parameters);

        private void GoToDetailsPage(string type, string parameter)
        {
            // A Poi whose Identity parses as a long, such as "12345", opens the POI page. Anything
            // else, such as a non-numeric id, opens the address page. Poi must be set, because it
            // is dereferenced here.
            long identity = 0;
            if (!long.TryParse(Poi.Identity, out identity))
            {
                this.ShowAddressPage(type);
            }
            else
            {
                this.GoToPOIDetailsPage(type);
            }
        }

        private void ShowAddressPage(string type)
        {
            // Current is replaced before the type is checked, so even the early-return case below
            // leaves a fresh session in place.
            AddrDetailSession.Current = new AddrDetailSession();
            if("FavoriteDetail" == type)
            {
                AddrDetailSession.Current.FromType = AddrDetailPageType.Favorite;
            }
            else if("RecentDetail" == type)
            {
                AddrDetailSession.Current.FromType = AddrDetailPageType.Recent;
            }
            else if("AddressDetail" == type)
            {
                AddrDetailSession.Current.FromType = AddrDetailPageType.Address;
            }
            else
            {
                // POIDetails with a non-numeric identity has no matching address page kind, so
                // nothing opens.
                return;
            }
            AddrDetailSession.Current.DetailAddress = this.Poi;
            AddrDetailSession.Current.IsPinToStart = true;
            AddrDetailSession.Current.IsAddressInFav = isPoiInFav;
            AddrDetailSession.Current.SyncableItemId = this.SyncableId;
            AddrDetailSession.Current.ShowAddrDetailPage();

            // Runs after the page is shown, leaving the tile-opened detail page with no earlier
            // page to return to.
            this.RemoveAllBackEntry();
        }

        private void GoToPOIDetailsPage(string type)
        {
            // AddressDetail with a numeric identity stays Default and opens nothing.
            POIDetailFromType detailFromType = POIDetailFromType.Default;
            switch (type)
            {
                case "POIDetails":
                    detailFromType = POIDetailFromType.POITile;
                    break;
                case "FavoriteDetail":
                    detailFromType = POIDetailFromType.Favorite;
                    break;
                case "RecentDetail":
                    detailFromType = POIDetailFromType.Recent;
                    break;
            }
            if (POIDetailFromType.Default != detailFromType)
            {
                POIDetailSession.Current = new POIDetailSession();
                POIDetailSession.Current.FromType = detailFromType;
                POIDetailSession.Current.IsFromTile = true;
                POIDetailSession.Current.IsPoiInFav = isPoiInFav;
                POIDetailSession.Current.POI = Poi;
                POIDetailSession.Current.POIIndex = string.Empty;
                POIDetailSession.Current.SyncableItemId = SyncableId;
                POIDetailSession.Current.GoToPOIDetailPage();
                this.RemoveAllBackEntry();
            }
        }

        private void RemoveAllBackEntry()
        {
            // Goes from the root frame to its current page and calls RemoveBackEntry until it
            // returns null, which means the back stack is empty.
            var rootFrame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            var page = rootFrame.Content as PhoneApplicationPage;
            while (null != page.NavigationService.RemoveBackEntry()) ;
        }
    }
}
