/*
 * Requests the billboard ad for a route and reports it through GotBillBoardAds or ErrorOccurred.
 * GetBillBoardAds serializes a protobuf request, sends it as an HttpCServerRequest under the
 * BillBoardAds action, and handles the reply in its Responsed callback. ParseResponse checks the
 * reply's action id and decodes the protobuf body, and the first ad is copied into a BillBoardAds
 * with its detail. A failed request, a reply that can't be parsed or a non-zero status raises
 * ErrorOccurred; an answer with no ads raises GotBillBoardAds with null.
 */
using System;
using System.IO;
using ProtoBuf;
using Alrovia.Foundation.IO;
using Alrovia.Service;
using Alrovia.Service.Advertising;
using Alrovia.Service.Navigation;
using Alrovia.Service.User;
using com.alrovia.framework.protocol;

namespace Alrovia.Foundation.Network.Manager
{
    /// <summary>
    /// Asks the server for the billboard ad along a route
    /// </summary>
    public class BillBoardAdsHelper
    {
        /// <summary>
        /// This must match the action id at the head of the reply; ParseResponse rejects any other.
        /// </summary>
        private const string ActionId = "BillBoardAds";
        private const int RequestId = 115;

        /// <summary>
        /// The first ad of the answer, or null when there is none
        /// </summary>
        public event EventHandler<BillBoardAds> GotBillBoardAds;
        public event EventHandler ErrorOccurred;

        public void GetBillBoardAds(Route route)
        {
            ProtoBillBoardAdsReq protoReq = new ProtoBillBoardAdsReq();
            long routeId;
            // A route id that is not a number leaves routeId unset; the id's text is sent as
            // navSessionID either way.
            if (long.TryParse(route.Id, out routeId))
            {
                protoReq.routeId = routeId;
            }
            protoReq.navSessionID = route.Id;

            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, protoReq);
            HttpCServerRequest httpReq = new HttpCServerRequest();
            httpReq.ActionID = ActionId;
            httpReq.RequestID = RequestId;
            httpReq.Context = DataUtil.ExtractContentFromStream(stream);
            httpReq.Responsed += (sender, e) =>
            {
                ProtoBillBoardAdsResp protoResp = ParseResponse(e.Result);
                // A null parse (an empty buffer or another action id) and a non-zero status are
                // handled the same way.
                if (protoResp == null || protoResp.status != 0)
                {
                    ClientLog.GetInstance().AddLog("[BillBoardAds] no answer");
                    OnErrorOccurred();
                    return;
                }

                BillBoardAds ad = null;
                // Only the first ad is used; any others in the answer are ignored.
                if (protoResp.billBoardAds.Count > 0)
                {
                    ProtoBillBoardAds protoAd = protoResp.billBoardAds[0];
                    ad = new BillBoardAds();
                    ad.AdsId = protoAd.adsId;
                    ad.InitialViewTime = protoAd.initialViewTime;
                    ad.DetailViewTime = protoAd.detailViewTime;
                    ad.POIViewTime = protoAd.poiViewTime;
                    ad.ExpirationTime = protoAd.expirationTime;
                    ad.AdsUrl = protoAd.adsUrl;
                    ad.AdsSource = protoAd.adsSource;
                    ad.Detail = new BillBoardAdsDetail();
                    ad.Detail.AdsId = protoAd.adsId;
                    ad.Detail.AdSource = protoAd.adsSource;
                    // Brand and tag line start out empty, so an ad without a place still has
                    // non-null texts.
                    ad.Detail.BrandName = string.Empty;
                    ad.Detail.TagLine = string.Empty;
                    if (protoAd.poi != null)
                    {
                        // the ad's place: its name is the brand, its ad message the tag line
                        ad.Detail.Address = FavoriteRecentHelper.ConvertBasePoi2POI(protoAd.poi);
                        ad.Detail.POIId = protoAd.poi.poiId;
                        ad.Detail.BrandName = ad.Detail.Address.Name;
                        ad.Detail.TagLine = ad.Detail.Address.Description;
                    }
                }

                // The handler gets null when the answer held no ads, so it must check before using
                // the ad.
                if (GotBillBoardAds != null)
                {
                    GotBillBoardAds(this, ad);
                }
            };
            httpReq.Failed += (sender, e) =>
            {
                ClientLog.GetInstance().AddLog("[BillBoardAds] request failed");
                OnErrorOccurred();
            };
            httpReq.Send();
        }

        private void OnErrorOccurred()
        {
            if (ErrorOccurred != null)
            {
                ErrorOccurred(this, EventArgs.Empty);
            }
        }

        private static ProtoBillBoardAdsResp ParseResponse(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0)
            {
                return null;
            }

            int startIndex = 0;
            // startIndex is passed by ref to both calls, so the proto data is read from the
            // position GetActionId leaves it at.
            string actionId = ProtoBufUtility.GetActionId(buffer, ref startIndex);
            if (actionId != ActionId)
            {
                return null;
            }

            byte[] protoData = ProtoBufUtility.GetProtoData(buffer, ref startIndex);
            return Serializer.Deserialize<ProtoBillBoardAdsResp>(new MemoryStream(protoData));
        }
    }
}
