/*
 * Command that shows the address detail page for Destination. It returns false without navigating
 * when Destination is null. Otherwise it replaces the current detail session, marks it as address
 * type, stores the address and shows the page.
 */
using System.Windows;
using Alrovia.UI.Settings;
using Alrovia.Service;
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Addressing;

namespace Alrovia.UI.Application
{
    public class MapCommand : AppCommand
    {
        public Address Destination { get; set; }

        public override bool Execute()
        {
            if (Destination == null)
            {
                return false;
            }

            AddrDetailSession.Current = new AddrDetailSession();
            AddrDetailSession.Current.FromType = AddrDetailPageType.Address;
            AddrDetailSession.Current.DetailAddress.Address = Destination;
            AddrDetailSession.Current.ShowAddrDetailPage();
            return true;
        }
    }
}
