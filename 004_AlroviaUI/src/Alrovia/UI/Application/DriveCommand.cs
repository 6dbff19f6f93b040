/*
 * Launch command that starts route planning. Execute logs a start-up event, sets
 * AlroviaPhonePage.RemoveBackEntriesOnNextPage, and hands Origination, Destination and RouteStyle
 * to a new NavigationSession. A null address leaves that end of the session unset.
 */
using System.Collections.Generic;
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Search;
using Alrovia.UI.Navigation;
using Alrovia.Service.Logging;
using Alrovia.Service;
using System.Windows;



namespace Alrovia.UI.Application
{
    public class DriveCommand : AppCommand
    {
        public Foundation.Primitives.Address Origination { get; set; }
        public Foundation.Primitives.Address Destination { get; set; }
        public DestinationType DestType { get; set; }
        public NavigationRouteStyle RouteStyle { get; set; }
        public Dictionary<NavigationAvoidStyle, bool> Avoids { get; private set; }

        public DriveCommand()
            : base()
        {
            Origination = null;
            Destination = null;
            // RouteStyle defaults to Fastest, which AppEntryPathCreator keeps when routestyle is
            // not a known value.
            DestType = DestinationType.Addresss;
            RouteStyle = NavigationRouteStyle.Fastest;
            Avoids = new Dictionary<NavigationAvoidStyle, bool>();
        }

        public override bool Execute()
        {
            MISLogService.ReportStartUpInfo(new StartUpInfo { Carrier = AlroviaService.UserProfile.DeviceCarrier, AppStartedFrom = "0", AppStartEntryPoint = "1", AppStartBy = "8" });
            AlroviaPhonePage.RemoveBackEntriesOnNextPage = true;
            {
                NavigationSession navSession = new NavigationSession();
                if (Origination != null)
                {
                    // Each address is wrapped in a new POI, because the session's ends are POI
                    // objects.
                    navSession.Origin = new POI();
                    navSession.Origin.Address = Origination;
                }
                if (Destination != null)
                {
                    navSession.Destination = new POI();
                    navSession.Destination.Address = Destination;
                }


                navSession.RouteStyle = RouteStyle;
                // Fixed source, type and input codes are attached to every session started this
                // way.
                navSession.AddressSource = "11";
                navSession.AddressType = "5";
                navSession.AddressInput = "2";
                navSession.StartRoutePlanning();
                return true;
            }
        }
    }
}
