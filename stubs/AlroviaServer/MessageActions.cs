// Stands in for the back end's messaging services: ShareAddress (an address sent to phone numbers, delivered
// into the receivers' "Received Addresses" favourites), FeedbackSave and MISReporting, kept in the store.
using System.Collections.Generic;
using System.Linq;
using com.alrovia.framework.protocol;

namespace AlroviaServer
{
    internal static class MessageActions
    {
        public static void Register(BackEnd server)
        {
            server.Add<ProtoShareAddressReq>("ShareAddress", ShareAddress);
            server.Add<ProtoFeedbackSaveReq>("FeedbackSave", FeedbackSave);
            server.Add<ProtoMISReportingReq>("MISReporting", MisReporting);
        }

        private static object ShareAddress(Call call, ProtoShareAddressReq req)
        {
            ProtoShareAddressResp resp = new ProtoShareAddressResp();
            ProtoStop stop = req.stop ?? (req.poi != null && req.poi.bizPoi != null ? req.poi.bizPoi.address : null);
            List<string> receivers = req.contactList.Select(c => Call.Phone(c.ptn)).ToList();
            string invalid = req.contactList.Select(c => c.ptn).FirstOrDefault(p => Call.Phone(p).Length != 10);
            if (stop == null)
            {
                resp.status = 1;
                resp.errorMessage = "There is no address to share";
            }
            else if (receivers.Count == 0)
            {
                resp.status = 1;
                resp.errorMessage = "There is no one to share the address with";
            }
            else if (invalid != null)
            {
                resp.status = 1;
                resp.errorMessage = "Not a phone number: " + invalid;
            }
            if (resp.status != 0)
            {
                return resp;
            }

            string label = !string.IsNullOrEmpty(req.label) ? req.label : stop.label;
            return call.Store.Change(() =>
            {
                foreach (string receiver in receivers.Distinct())
                {
                    ProtoStopPoiWrapper item = new ProtoStopPoiWrapper { label = label };
                    item.categories.Add(StopActions.SHARED_CATEGORY);
                    if (req.poi != null && req.poi.poiId != 0)
                    {
                        item.poi = req.poi;
                        item.type = (int)ProtoStopPoiType.PROTO_POI;
                    }
                    else
                    {
                        item.stop = stop;
                        item.type = (int)ProtoStopPoiType.PROTO_STOP;
                    }
                    call.Store.Shares.Add(new Share { From = Call.Phone(req.senderPTN), To = receiver, Item = item, Time = Store.Now() });
                }
                return resp;
            });
        }

        /// <summary>
        /// Keeps one feedback (generic, POI list, POI detail or rate-me) with its items; a POI detail feedback
        /// must name a POI of the data set.
        /// </summary>
        private static object FeedbackSave(Call call, ProtoFeedbackSaveReq req)
        {
            ProtoFeedbackResp resp = new ProtoFeedbackResp();
            ProtoFeedback feedback = req.genericFeedBack != null ? req.genericFeedBack.feedback
                : req.poiDetailFeedBack != null ? req.poiDetailFeedBack.feedback
                : req.poiListFeedBack != null ? req.poiListFeedBack.feedback
                : req.rateMeFeedback != null ? req.rateMeFeedback.feedback : null;
            long poiId;
            if (feedback == null || feedback.items.Count == 0)
            {
                resp.status = 1;
                resp.errorMessage = "The feedback is empty";
            }
            else if (req.poiDetailFeedBack != null && (!long.TryParse(req.poiDetailFeedBack.poiID, out poiId) || call.Data.FindPoi(poiId) == null))
            {
                resp.status = 1;
                resp.errorMessage = "Unknown POI: " + req.poiDetailFeedBack.poiID;
            }
            if (resp.status != 0)
            {
                return resp;
            }
            return call.Store.Change(() =>
            {
                call.Store.Feedback.Add(req);
                return resp;
            });
        }

        /// <summary>
        /// Keeps the reports; each report's keys and values must pair up.
        /// </summary>
        private static object MisReporting(Call call, ProtoMISReportingReq req)
        {
            ProtoMISReportingResp resp = new ProtoMISReportingResp();
            if (req.misReport.Any(r => r.key.Count != r.data.Count) || req.adsReport.Any(r => r.key.Count != r.data.Count))
            {
                resp.status = 1;
                return resp;
            }
            return call.Store.Change(() =>
            {
                call.Store.MisReports.Add(req);
                return resp;
            });
        }
    }
}
