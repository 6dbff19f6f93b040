/*
 * Plain data holders for a billboard ad: BillBoardAds carries its timing values, source, URL,
 * position and distance, and points through Detail to a BillBoardAdsDetail with brand, logo,
 * address and status fields.
 */
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Navigation;

namespace Alrovia.Service.Advertising
{
    public class BillBoardAdsDetail
    {
        public string ErrorMessage { get; set; }
        public long AdsId { get; set; }
        public long POIId { get; set; }
        public POI Address { get; set; }
        public string AddressDisplay { get; set; }
        public byte[] LogoData { get; set; }
        public string LogoName { get; set; }
        public string BrandName { get; set; }
        public string TagLine { get; set; }
        public string AdSource { get; set; }
        public int Status { get; set; }
    }

    public class BillBoardAds
    {
        public long AdsId { get; set; }
        public long InitialViewTime { get; set; }
        public long DetailViewTime { get; set; }
        public long POIViewTime { get; set; }
        public long ExpirationTime { get; set; }
        public string AdsUrl { get; set; }
        public string AdsSource { get; set; }
        public double Distance { get; set; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>
        /// Null until assigned, so readers of an ad have to allow for a missing detail.
        /// </summary>
        public BillBoardAdsDetail Detail { get; set; }
    }
}
