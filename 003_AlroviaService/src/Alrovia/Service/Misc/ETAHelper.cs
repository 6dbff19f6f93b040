/*
 * Requests a travel-time estimate from a server for one origin and one destination and exposes the
 * answer as a task. GetETAAsync packs the coordinates, avoid setting and route style into a
 * protobuf request, sends it, and completes the task from whichever of the response or failure
 * handlers fires first. ParseETAData fills the Result object, which is also the value the task
 * returns, so all calls on one helper instance write to the same ETAResult.
 */
using System.IO;
using System.Threading.Tasks;
using ProtoBuf;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Addressing;
using com.alrovia.framework.protocol;

namespace Alrovia.Service.Misc
{
    public class ETAHelper
    {
        public ETAResult Result
        {
            get;
            set;
        }
        public ETAHelper()
        {
            Result = new ETAResult();
        }

        public Task<ETAResult> GetETAAsync(POI HorWAddress, string avoidSetting, string routeStyle, double lat, double longit)
        {
            TaskCompletionSource<ETAResult> etaTaskSource = new TaskCompletionSource<ETAResult>();

            var ProtoDataDetail = new ProtoETAReq();
            ProtoDataDetail.avoidSetting = avoidSetting;
            ProtoETAReqItem item = new ProtoETAReqItem();
            item.originLat = BasicGeoMath.ConvertCoordinate2Int(lat);
            item.originLon = BasicGeoMath.ConvertCoordinate2Int(longit);
            item.destLat = BasicGeoMath.ConvertCoordinate2Int(HorWAddress.Address.Location.Latitude);
            item.destLon = BasicGeoMath.ConvertCoordinate2Int(HorWAddress.Address.Location.Longitude);
            int intRouteStyle = 0;
            // A route style that is not an integer string leaves intRouteStyle at 0, since
            // TryParse sets its out value to 0 on failure.
            int.TryParse(routeStyle, out intRouteStyle);
            item.routeStyle = intRouteStyle;
            ProtoDataDetail.etaReqItems.Add(item);

            HttpCServerRequest httprequest = new HttpCServerRequest();
            MemoryStream ms = new MemoryStream();
            Serializer.Serialize(ms, ProtoDataDetail);
            httprequest.Context = DataUtil.ExtractContentFromStream(ms);
            httprequest.ActionID = "GET_ETA";
            httprequest.RequestID = 114;
            // Handlers ignore senders with another RequestID; TrySetResult lets only the first
            // completion stand, and ParseETAData runs before it so the task sees the parsed
            // values.
            httprequest.Responsed += ((sender, e) =>
            {
                HttpCServerRequest request = sender as HttpCServerRequest;
                if (request != null && request.RequestID == httprequest.RequestID)
                {
                    ParseETAData(e.Result);
                    etaTaskSource.TrySetResult(Result);
                }
            });

            httprequest.Failed += ((sender, e) =>
            {
                HttpCServerRequest request = sender as HttpCServerRequest;
                if (request != null && request.RequestID == httprequest.RequestID)
                {
                    // Failure keeps the same Result object and only marks it unsuccessful with the
                    // handler's error.
                    Result.IsSuccessful = false;
                    Result.Error = e.Error;
                    etaTaskSource.TrySetResult(Result);
                }
            });

            httprequest.Send();

            return etaTaskSource.Task;
        }

        private void ParseETAData(byte[] result)
        {
            if (result != null && result.Length > 0)
            {
                int startIndex = 0;
                // startIndex is passed by ref so GetProtoData reads on from where GetActionId
                // stopped; the two calls must keep this order.
                string strActionID = ProtoBufUtility.GetActionId(result, ref startIndex);
                byte[] protoDataBuffer = ProtoBufUtility.GetProtoData(result, ref startIndex);
                // Any other action id or an empty payload leaves Result unchanged.
                if (strActionID == "GET_ETA" && protoDataBuffer != null && protoDataBuffer.Length > 0)
                {
                    MemoryStream memoryStream = new MemoryStream(protoDataBuffer);
                    ProtoETAResp msg = Serializer.Deserialize<ProtoETAResp>(memoryStream);
                    if (msg != null)
                    {
                        if ((long)msg.status != 0L)
                        {
                            Result.Error.Message = msg.errorMessage;
                            Result.IsSuccessful = false;
                        }
                        else
                        {
                            // Only the first entry is used, and an empty list leaves Result
                            // unchanged. DelayTime is dynamic minus static, e.g. 1500 and 1200
                            // give 300.
                            if (msg.etaResults.Count > 0)
                            {
                                Result.EtaTime = msg.etaResults[0].dynamicEta;
                                Result.DelayTime = msg.etaResults[0].dynamicEta - msg.etaResults[0].staticEta;
                                Result.IsSuccessful = true;
                            }
                        }

                    }
                }


            }


        }
    }
}
