/*
 * Requests house ads from the server and turns the reply into type/value entries on a
 * HouseAdsResult. FetchHouseAds serializes a protobuf request, sends it, and completes its task
 * from the Responsed or Failed event, whichever fires for this request's ID. One Result object
 * serves the whole life of the instance, so a later fetch clears and refills the same list.
 */
using System;
namespace Alrovia.Service.Misc
{
    using System.IO;
    using System.Threading.Tasks;
    using Alrovia.Foundation.Network;
    using Alrovia.Foundation.IO;

    internal class HouseAdsHelper
    {
        public HouseAdsResult Result { get; set; }
        public HouseAdsHelper()
        {
            this.Result = new HouseAdsResult();
        }

        /// <summary>
        /// The task completes only from a network event; neither handler blocks the caller.
        /// </summary>
        public Task<HouseAdsResult> FetchHouseAds()
        {

            TaskCompletionSource<HouseAdsResult> adsTaskSource = new TaskCompletionSource<HouseAdsResult>();

            com.alrovia.framework.protocol.ProtoAdjugglerReq req = new com.alrovia.framework.protocol.ProtoAdjugglerReq();
            // The request carries a single ad type whose type and parameters are both empty
            // strings.
            req.AdsType.Add(new com.alrovia.framework.protocol.ProtoAdsType() { type = "", parameters = "" });

            HttpCServerRequest request = new HttpCServerRequest();
            MemoryStream ms = new MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, req);
            request.Context = DataUtil.ExtractContentFromStream(ms);
            request.ActionID = "CsvrAdJuggler";
            request.RequestID = 108; // CsvrAdJuggler


            request.Responsed += (object sender, NetworkResponseArgs e) =>
                {
                    HttpCServerRequest s = sender as HttpCServerRequest;
                    // Events from other requests are ignored by matching on RequestID.
                    if (s != null && s.RequestID == request.RequestID)
                    {
                        this.ParseAdsData(e.Result);
                        adsTaskSource.TrySetResult(this.Result);
                    }
                };


            request.Failed += (object sender, NetworkErrorArgs e) =>
                {
                    HttpCServerRequest s = sender as HttpCServerRequest;
                    if (s != null && s.RequestID == request.RequestID)
                    {
                        // On failure the error is recorded and AdsList is left as it was.
                        this.Result.IsSuccessful = false;
                        this.Result.Error = e.Error;
                        adsTaskSource.TrySetResult(this.Result);
                    }
                };


            request.Send();
            return adsTaskSource.Task;
        }

        /// <summary>
        /// IsSuccessful is set true even when the reply is empty or has another action id, so here
        /// it means only that a reply arrived.
        /// </summary>
        private void ParseAdsData(byte[] result)
        {

            if (result != null && result.Length > 0)
            {
                int pos = 0;

                String actionid = ProtoBufUtility.GetActionId(result, ref pos);

                byte[] content = ProtoBufUtility.GetProtoData(result, ref pos);


                if (actionid == "CsvrAdJuggler" && content != null && content.Length > 0)
                {
                    MemoryStream ms = new MemoryStream(content);

                    com.alrovia.framework.protocol.ProtoAdjugglerResp detailResp = ProtoBuf.Serializer.Deserialize<com.alrovia.framework.protocol.ProtoAdjugglerResp>(ms);
                    if (detailResp != null)
                    {
                        ParseAdjuggler(detailResp);
                    }
                }

            }
            this.Result.IsSuccessful = true;
        }

        private void ParseAdjuggler(com.alrovia.framework.protocol.ProtoAdjugglerResp detailResp)
        {
            // The list is cleared first, and entries with an empty or null type or value are
            // skipped.
            this.Result.AdsList.Clear();

            for (int i = 0; i < detailResp.result.Count; i++)
            {
                Alrovia.Foundation.IO.ClientLog.GetInstance().AddLog("[AdsParser]  TYPE = " + detailResp.result[i].type + " value= " + detailResp.result[i].value);
                if (detailResp.result[i].value != null && detailResp.result[i].value.Length > 0 && detailResp.result[i].type != null && detailResp.result[i].type.Length > 0)
                {
                    this.Result.AdsList.Add(new DashBoardAdsData() { AdsType = detailResp.result[i].type, Value = detailResp.result[i].value });
                }

            }


        }



    }
}
