/*
 * Carries the data for one visit to the address detail page: the POI shown, where the visit came
 * from, a syncable item id and several flags, with defaults set by the constructor. Current is a
 * static slot that callers assign; nothing here sets it. ShowAddrDetailPage navigates from
 * whatever page the root frame is showing to the address detail page.
 */
using Alrovia.UI.Application;

namespace Alrovia.UI.Addressing
{
    using System.Windows;
    using Microsoft.Phone.Controls;
    using Alrovia.Foundation.Primitives;

    public class AddrDetailSession
    {
        public static AddrDetailSession Current { get; set; }

        public POI DetailAddress { get; set; }

        public AddrDetailPageType FromType { get; set; }

        public string SyncableItemId { get; set; }

        public bool IsPinToStart { get; set; }

        public string ADSource { get; set; }

        public bool IsVBBMislog { get; set; }

        public bool IsAddressInFav { get; set; }

        public AddrDetailSession()
        {
            this.DetailAddress = new POI();

            // default
            this.FromType = AddrDetailPageType.Address;
            this.SyncableItemId = string.Empty;
            this.IsPinToStart = false;
            this.ADSource = string.Empty;

            this.IsVBBMislog = false;

            this.IsAddressInFav = false;
        }

        public void ShowAddrDetailPage()
        {
                PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;

                // Requires the root frame to be showing a PhoneApplicationPage, whose
                // NavigationService performs the navigation.
                PhoneApplicationPage page = frame.Content as PhoneApplicationPage;

                page.NavigationService.Navigate(new System.Uri(PageUri.AddressDetailedPage, System.UriKind.Relative));
        }
    }
}
