/*
 * Sends a point of interest to a list of contacts by phone number through a protobuf
 * "ShareAddress" request, and exposes the on-my-way link and ETA updates. SharePoiAsync runs a new
 * SharePoiHelper on the thread pool. The helper builds the request from the POI and the current
 * user's phone, sends it, and blocks until a response or error handler signals a shared
 * ManualResetEventSlim. The handlers write the outcome into the helper's ShareResult, which
 * SharePOI then returns. The link and ETA calls pass straight through to S4AHelper.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Primitives;
using System.IO;
using ProtoBuf;
using System.Threading;
using com.alrovia.framework.protocol;



namespace Alrovia.Service.Share
{
    /// <summary>
    /// Static entry point: sharing goes through SharePoiHelper, while the on-my-way link and ETA
    /// updates are handed to S4AHelper unchanged.
    /// </summary>
    public class ShareService
    {
        /// <summary> 
        /// Get Share PoiAsync. 
        /// </summary> 
        /// <returns>AsyncOperationResult object that indicated the satus of service</returns> 
        public static Task<AsyncOperationResult> SharePoiAsync(List<string> contactlist, POI poi)
        {
            // The helper blocks its thread until the network request finishes, so it runs on the
            // thread pool to keep the caller's thread free.
            return Task.Run(() =>
            {
                // A fresh helper for each call means concurrent shares never share a ShareResult
                // or a wait event.
                SharePoiHelper helper = new SharePoiHelper();
                AsyncOperationResult result = helper.SharePOI(contactlist, poi);
                return result;
            });
        }

        /// <summary>  
        /// Generates the onMyWay link for sharing eta with tiny url 
        /// </summary>  
        /// <param name="destination"></param>  
        /// <returns>  
        /// The onMyWay short url.  
        /// </returns>  
        public static Task<string> GetOnMyWayLinkAsync(POI destination)
        {
            return S4AHelper.GetTinyUrlAsync(destination);
        }

        /// <summary>
        /// Updates the eta.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="onMyWayStatus">The on my way status.</param>
        /// <param name="userName">The user's alrovia id.</param>
        /// <param name="eta">The encoded eta.</param>
        /// <param name="location">The location.</param>
        /// <param name="routeId">The route id.</param>
        public static void UpdateETA(string session, string onMyWayStatus, string userName, string eta,
            System.Device.Location.GeoPosition<System.Device.Location.GeoCoordinate> location, string routeId)
        {
            S4AHelper.UpdateETA(session, onMyWayStatus, userName, eta, location, routeId);
        }
    }

    /// <summary>
    /// Helper class for sharing poi
    /// </summary>
    internal class SharePoiHelper
    {
        public AsyncOperationResult ShareResult
        {
            get;
            set;
        }

        public SharePoiHelper()
        {
            // The result starts as a failure and is returned unchanged when no request is sent or
            // the response cannot be used.
            ShareResult = new AsyncOperationResult() { IsSuccessful = false };
        }

        internal AsyncOperationResult SharePOI(List<string> contactlist, POI poi)
        {
            // No request is sent for an empty contact list, a null POI or an unknown location, and
            // the default failed result is returned. A null contactlist throws
            // NullReferenceException here.
            if (contactlist.Count > 0 && poi != null && !poi.Address.Location.IsUnknown)
            {
                com.alrovia.framework.protocol.ProtoShareAddressReq shareReq = new com.alrovia.framework.protocol.ProtoShareAddressReq();

                // Each contact string becomes one ProtoContactInfo ptn, in list order.
                for (int i = 0; i < contactlist.Count; i++)
                {
                    com.alrovia.framework.protocol.ProtoContactInfo info = new com.alrovia.framework.protocol.ProtoContactInfo();
                    info.ptn = contactlist[i];
                    shareReq.contactList.Add(info);
                }

                shareReq.poi = new com.alrovia.framework.protocol.ProtoBasePoi();
                if (poi.Identity != null && poi.Identity.Trim().Length > 0)
                {
                    long identity = 0;
                    // Only numeric identities are sent: "123" sets poiId to 123, while "abc" fails
                    // TryParse and leaves poiId unset.
                    if (long.TryParse(poi.Identity, out identity))
                    {
                        shareReq.poi.poiId = identity;
                    }
                }
                shareReq.poi.bizPoi = new com.alrovia.framework.protocol.ProtoBizPoi();
                // stop
                shareReq.poi.bizPoi.address = Alrovia.Service.Addressing.StopsHelper.ConvertPOI2ProtoStop(poi);
                // phone number
                if (poi.Phone != null && poi.Phone.Length > 0)
                {
                    shareReq.poi.bizPoi.phoneNumber = poi.Phone;
                }
                // sender PTN ([M(Phone)][R(MyTN)])
                if (Alrovia.Service.User.User.Current.UserInfo.Phone != null
                    && Alrovia.Service.User.User.Current.UserInfo.Phone.Trim().Length > 0)
                {
                    // The sender phone is set only when the current user has a non-blank phone
                    // number.
                    shareReq.senderPTN = Alrovia.Service.User.User.Current.UserInfo.Phone;
                }
                // label
                if (poi.Name != null && poi.Name.Trim().Length > 0)
                {
                    shareReq.label = poi.Name;
                }

                // SendRequest returns only after a handler has filled in ShareResult, so the value
                // returned below is final.
                SendRequest(shareReq);
            }

            return ShareResult;
        }

        /// <summary>
        /// Send the HTTPRequest to ShareAddress Action to server to share the address
        /// </summary>
        /// <param name="shareReq">The request</param>
        private void SendRequest(ProtoShareAddressReq shareReq)
        {
            // The request message is serialized with protobuf-net, and the stream's bytes become
            // the request body.
            MemoryStream memstream = new MemoryStream();
            Serializer.Serialize(memstream, shareReq);
            ManualResetEventSlim done = new ManualResetEventSlim(false);

            // RequestID is the fixed value 500, and the handlers compare against it to ignore
            // events that belong to other requests.
            HttpCServerRequest request = new HttpCServerRequest()
            {
                Context = DataUtil.ExtractContentFromStream(memstream),
                ActionID = "ShareAddress",
                RequestID = 500
            };

            // Both lambdas capture the request and the wait event, so the handlers can match the
            // sender and release SendRequest.
            request.Responsed += (sender, e)
                => this.HandleResponsed(request, sender, e, done);
            request.Failed += (sender, e) => this.HandleError(request, sender, done, e);
            request.Send();

            // Waits without a timeout until HandleResponsed or HandleError calls done.Set.
            done.Wait();
        }

        /// <summary>
        /// Handle error of the network request
        /// </summary>
        /// <param name="request">The HttpCServerRequest</param>
        /// <param name="sender">sender</param>
        /// <param name="done">Thread event to wait</param>
        /// <param name="e">The error args</param>
        private void HandleError(HttpCServerRequest request,
            object sender, ManualResetEventSlim done, NetworkErrorArgs e)
        {
            var req = sender as HttpCServerRequest;

            // Events whose sender is not an HttpCServerRequest with the same RequestID are
            // ignored, and the wait continues.
            if (req != null && req.RequestID == request.RequestID)
            {
                // The network error is copied into the result, so callers can tell a transport
                // failure from a rejection by the server.
                ShareResult.Error = e.Error;
                ShareResult.IsSuccessful = false;

                done.Set();
            }
        }

        /// <summary>
        /// wait for request is done
        /// </summary>
        /// <param name="request">The id of the request</param>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">network response</param>
        /// <param name="done">wait event</param>
        private void HandleResponsed(HttpCServerRequest request, object sender, NetworkResponseArgs e, ManualResetEventSlim done)
        {
            var req = sender as HttpCServerRequest;

            if (req != null && req.RequestID == request.RequestID)
            {
                // A null result still releases the wait below, and the result stays failed.
                if (e.Result != null)
                {
                    int index = 0;
                    // The index is passed by reference: GetActionId moves it past the action
                    // header, so GetProtoData reads the payload from where the header ends.
                    string actionId = ProtoBufUtility.GetActionId(e.Result, ref index);
                    byte[] content = ProtoBufUtility.GetProtoData(e.Result, ref index);

                    try
                    {
                        // A different action id or an empty payload leaves IsSuccessful false
                        // without setting an error.
                        if (actionId == "ShareAddress" && content != null && content.Length > 0)
                        {
                            MemoryStream memstream = new MemoryStream(content);
                            ProtoShareAddressResp resp = Serializer.Deserialize<ProtoShareAddressResp>(memstream);
                            // Status 0 means success. Any other status is copied as text into
                            // Error.Id together with the server's message.
                            if (resp.status == 0)
                            {
                                ShareResult.IsSuccessful = true;
                            }
                            else
                            {
                                ShareResult.IsSuccessful = false;
                                ShareResult.Error.Id = resp.status.ToString();
                                ShareResult.Error.Message = resp.errorMessage;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A payload that fails to deserialize is recorded as a failure without
                        // error details.
                        ShareResult.IsSuccessful = false;
                    }
                }
                // The wait is released in every branch once the sender has matched, so SendRequest
                // cannot stay blocked after a matching response.
                done.Set();
            }
        }
    }
}
