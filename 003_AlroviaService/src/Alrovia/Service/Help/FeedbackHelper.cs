/*
 * Keeps a feedback form template in step with the server and submits user feedback.
 * GetFeedbackTemplate loads the template from file through the parser singleton on first use. It
 * then either refreshes it on a background thread and returns the current copy, or, when forced or
 * when nothing is cached, blocks until the server replies. HandleResponse unpacks a sync response,
 * hands the feedback group to the parser, saves it and replaces the static _feedbackTemplate.
 * SubmitFeedbackAsync picks a builder by the exact runtime type of its argument. Each builder
 * fills one branch of a ProtoFeedbackSaveReq, and SendFeedbackRequestAsync turns the send into a
 * Task that is completed from the request's events.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Alrovia.Foundation.IO;
using ProtoBuf;
using com.alrovia.framework.protocol;
using Alrovia.Foundation.Network;

namespace Alrovia.Service.Help
{
    class FeedbackHelper
    {
        /// <summary>
        /// Resource type named in the sync request.
        /// </summary>
        private const string SYNC_TYPE = "FEEDBACK";
        /// <summary>
        /// Shared cache, read and written both by callers and by the background refresh thread.
        /// </summary>
        public static FeedbackTemplate _feedbackTemplate { get; set; }

        /// <summary>
        /// Example: with a cached template and false, the cached copy comes back at once and the
        /// field changes later; with nothing cached, the call blocks and returns the downloaded
        /// template or null.
        /// </summary>
        public static FeedbackTemplate GetFeedbackTemplate(bool isForceUpgrade = false)
        {
            if (_feedbackTemplate == null)
            {
                FeedbackTemplateParser.GetInstance().LoadFromFile();
                _feedbackTemplate = FeedbackTemplateParser.GetInstance().FeedbackTemplate;
            }

            if (_feedbackTemplate != null && !isForceUpgrade)
            {
                // The thread is not joined, so the value returned below is the template from
                // before this refresh.
                new Thread(() => { GetFeedbackTemplateFromServer(); }).Start();
            }
            else
            {
                GetFeedbackTemplateFromServer();
            }
            
            return _feedbackTemplate;
        }

        private static void GetFeedbackTemplateFromServer()
        {
            ManualResetEventSlim done = new ManualResetEventSlim(false);

            ProtoCombinationSyncResourceReq combinationSyncReq = new ProtoCombinationSyncResourceReq();
            ProtoSyncResourceInfo syncResourceInfo = new ProtoSyncResourceInfo();
            syncResourceInfo.type = SYNC_TYPE;
            // With nothing cached the version is "0"; otherwise the cached template's Version is
            // sent.
            syncResourceInfo.version.Add((_feedbackTemplate == null) ? "0" : _feedbackTemplate.Version);
            combinationSyncReq.syncResourceInfo.Add(syncResourceInfo);
            MemoryStream httpRequestContext = new MemoryStream();
            Serializer.Serialize<ProtoCombinationSyncResourceReq>(httpRequestContext, combinationSyncReq);
            HttpCServerRequest request = new HttpCServerRequest();
            request.Context = DataUtil.ExtractContentFromStream(httpRequestContext);
            request.ActionID = "CombinationSyncResource";

            // Any exception from parsing is logged and swallowed, so done is still set and the
            // waiting caller is released.
            request.Responsed += (sender, e) =>
            {
                try
                {
                    HandleResponse(e.Result);
                    // Logged when the response held no feedback group and nothing was cached
                    // before.
                    if (_feedbackTemplate == null)
                        ClientLog.GetInstance().AddLog("Feedback template is null", "GetFeedbackTemplateFromServer", "c:\\EC\\VelreLix\\RC\\trunk\\GallaTo\\1066199\\Components\\Alrovia.Service\\Help\\FeedbackHelper.cs", 77);
                }
                catch (Exception ex)
                {
                    ClientLog.GetInstance().AddLog(ex.Message);
                }
                done.Set();
            };

            request.Failed += (sender, e) =>
            {
                ClientLog.GetInstance().AddLog(e.Error.Message, "GetFeedbackTemplateFromServer", "c:\\EC\\VelreLix\\RC\\trunk\\GallaTo\\1066199\\Components\\Alrovia.Service\\Help\\FeedbackHelper.cs", 84);
                done.Set();
            };

            request.Send();
            
            // Waits with no timeout; returns only after one of the two handlers sets done.
            done.Wait();
        }

        /// <summary>
        /// Matches with GetType equality, so a subclass of one of these types falls through to the
        /// null branch; callers get null rather than a Task for any other type, and a null param
        /// throws at GetType.
        /// </summary>
        public static Task<AsyncOperationResult> SubmitFeedbackAsync(FeedbackSubmitParams param)
        {
            if (typeof(GenericFeedbackSubmitParams) == param.GetType())
            {
                return SubmitGenericFeedbackAsync(param as GenericFeedbackSubmitParams);
            }
            else if (typeof(POIDetailFeedbackSubmitParams) == param.GetType())
            {
                return SubmitPOIDetailFeedbackAsync(param as POIDetailFeedbackSubmitParams);
            }
            else if (typeof(POIListFeedbackSubmitParams) == param.GetType())
            {
                return SubmitPOIListFeedbackAsync(param as POIListFeedbackSubmitParams);
            }
            else if (typeof(RatingMeFeedbackSubmitParams) == param.GetType())
            {
                return SubmitRatingMeFeedbackAsync(param as RatingMeFeedbackSubmitParams);
            }
            else
            {
                return null;
            }
        }
        private static Task<AsyncOperationResult> SubmitGenericFeedbackAsync(GenericFeedbackSubmitParams param)
        {
            ProtoFeedbackSaveReq proto = new ProtoFeedbackSaveReq();
            ProtoGenericFeedback child = new ProtoGenericFeedback();
            // Items of type TEXTBLOCK are dropped by CreateProtoFeedback.
            child.feedback = CreateProtoFeedback(param.Feedback, FeedbackType.GENERIC);
            child.email = param.Email;
            child.userAgent = param.UserAgent;
            child.transactionId = param.TransactionId;
            // The location field is left unset when no coordinate is given.
            if (param.CurrentLocation != null)
            {
                child.currentLocation = CreateProtoStop(param.CurrentLocation);
            }
            proto.genericFeedBack = child;

            MemoryStream xs = new MemoryStream();
            Serializer.Serialize<ProtoFeedbackSaveReq>(xs, proto);

            return SendFeedbackRequestAsync("FeedbackSave", xs);
        }

        private static Task<AsyncOperationResult> SubmitPOIDetailFeedbackAsync(POIDetailFeedbackSubmitParams param)
        {
            ProtoFeedbackSaveReq proto = new ProtoFeedbackSaveReq();
            ProtoPoiDetailFeedback child = new ProtoPoiDetailFeedback();
            child.feedback = CreateProtoFeedback(param.Feedback, FeedbackType.POIDETAIL);
            child.userAgent = param.UserAgent;
            child.email = param.Email;
            // Poi must be non-null, and Poi.Address must be set as well, because its Location is
            // read below.
            child.poiID = param.Poi.Identity;
            child.poiName = param.Poi.Name;
            child.transactionId = param.TransactionId;

            // The phone number is sent only when it is non-empty.
            if (!String.IsNullOrEmpty(param.Poi.Phone))
            {
                child.poiPhoneNumber = param.Poi.Phone;
            }

            if (param.Poi.Address.Location != null)
            {
                child.poiLocation = CreateProtoStop(param.Poi.Address.Location);
            }
            proto.poiDetailFeedBack = child;

            MemoryStream xs = new MemoryStream();
            Serializer.Serialize<ProtoFeedbackSaveReq>(xs, proto);

            return SendFeedbackRequestAsync("FeedbackSave", xs);
        }

        private static Task<AsyncOperationResult> SubmitPOIListFeedbackAsync(POIListFeedbackSubmitParams param)
        {
            ProtoFeedbackSaveReq proto = new ProtoFeedbackSaveReq();
            ProtoPoiListFeedback child = new ProtoPoiListFeedback();
            child.feedback = CreateProtoFeedback(param.Feedback, FeedbackType.POILIST);
            child.userAgent = param.UserAgent;
            child.transactionId = param.TransactionId;
            child.searchCatName = param.SearchCatName;
            child.searchKeyword = param.SearchKeyword;
            child.transactionId = param.TransactionId;
            child.pageIndex = param.PageIndex;
            child.email = param.Email;
            // The search location is left unset when no coordinate is given.
            if (param.SearchLocation != null)
            {
                child.searchLocation = CreateProtoStop(param.SearchLocation);
            }
            proto.poiListFeedBack = child;

            MemoryStream xs = new MemoryStream();
            Serializer.Serialize<ProtoFeedbackSaveReq>(xs, proto);

            return SendFeedbackRequestAsync("FeedbackSave", xs);
        }

        private static Task<AsyncOperationResult> SubmitRatingMeFeedbackAsync(RatingMeFeedbackSubmitParams param)
        {
            ProtoFeedbackSaveReq proto = new ProtoFeedbackSaveReq();
            ProtoRateMeFeedback child = new ProtoRateMeFeedback();
            child.feedback = CreateProtoFeedback(param.Feedback, FeedbackType.RATEME);
            child.email = param.Email;
            child.userAgent = param.UserAgent;
            child.transactionId = param.TransactionId;
            // Only the base fields are sent for this kind.
            proto.rateMeFeedback = child;
            MemoryStream xs = new MemoryStream();
            Serializer.Serialize<ProtoFeedbackSaveReq>(xs, proto);

            return SendFeedbackRequestAsync("FeedbackSave", xs);
        }


        /// <summary>
        /// Copies each item except TEXTBLOCK entries and tags the group with the feedback kind; for
        /// example, items of types label, textblock and checkbox yield two proto items.
        /// </summary>
        private static ProtoFeedback CreateProtoFeedback(IList<FeedbackItem> list, string feedbakType)
        {
            ProtoFeedback child = new ProtoFeedback();
            foreach (FeedbackItem item in list)
            {
                if (item.Type != FeedbackItemType.TEXTBLOCK)
                {
                    ProtoFeedbackItem proItem = new ProtoFeedbackItem();
                    proItem.id = item.ID;
                    proItem.label = item.Label;
                    proItem.type = item.Type;
                    proItem.value = item.Value;
                    child.items.Add(proItem);
                }
            }
            child.type = feedbakType;
            return child;
        }

        private static ProtoStop CreateProtoStop(GeoCoordinate geocode)
        {
            ProtoStop ps = new ProtoStop();
            // Degrees are scaled by 100000 and truncated toward zero, e.g. 37.123456 becomes
            // 3712345 and -122.4194 becomes -12241940.
            ps.lat = (int)(geocode.Latitude * 100000);
            ps.lon = (int)(geocode.Longitude * 100000);
            return ps;
        }

        private static Task<AsyncOperationResult> SendFeedbackRequestAsync(string action, Stream dataStream)
        {
            // The TaskCompletionSource bridges the event-based request to a Task that finishes
            // when either event fires.
            TaskCompletionSource<AsyncOperationResult> tcs = new TaskCompletionSource<AsyncOperationResult>();
            AsyncOperationResult result = new AsyncOperationResult();

            HttpCServerRequest request = new HttpCServerRequest();
            request.Context = DataUtil.ExtractContentFromStream(dataStream);
            request.RequestID = 3004;
            request.ActionID = action;

            request.Responsed += (sender, e) =>
            {
                if (request.RequestID == 3004)
                {
                    // An empty body, a mismatched action id or an empty payload all fall through
                    // without touching IsSuccessful, and the Task still completes.
                    if (e.Result.Length > 0)
                    {
                        int offset = 0;
                        // offset moves past the action id so GetProtoData reads the payload after
                        // it.
                        string respActionId = ProtoBufUtility.GetActionId(e.Result, ref offset);
                        if (respActionId == request.ActionID)
                        {
                            byte[] buff = ProtoBufUtility.GetProtoData(e.Result, ref offset);
                            if (buff != null && buff.Length > 0)
                            {
                                MemoryStream localInputStream = new MemoryStream(buff);
                                ProtoFeedbackResp resp = Serializer.Deserialize<ProtoFeedbackResp>(localInputStream);
                                // A status of 0 counts as success; any other status copies the
                                // server's error message.
                                result.IsSuccessful = (resp.status == 0);
                                if (!result.IsSuccessful)
                                {
                                    // Writes into the existing Error object instead of replacing
                                    // it.
                                    result.Error.Message = resp.errorMessage;
                                }
                            }
                        }
                    }
                    // Reached for every matching response, whichever branch above was taken.
                    tcs.SetResult(result);
                }
            };

            request.Failed += (sender, e) =>
            {
                // A transport failure completes the Task with the request's error instead of
                // faulting it.
                result.IsSuccessful = false;
                result.Error = e.Error;
                tcs.SetResult(result);
            };

            request.Send();
            return tcs.Task;
        }

        /// <summary>
        /// The action id is read only to advance offset and is not compared here, unlike in
        /// SendFeedbackRequestAsync.
        /// </summary>
        private static void HandleResponse(byte[] data)
        {
            int offset = 0;
            ProtoBufUtility.GetActionId(data, ref offset);
            byte[] syncData = ProtoBufUtility.GetProtoData(data, ref offset);
            MemoryStream stream = new MemoryStream(syncData);
            ProtoSyncResourceResp resp = Serializer.Deserialize<ProtoSyncResourceResp>(stream);

            // A response without a feedback group leaves the cached template unchanged.
            if (resp.feedback != null)
            {
                ProtoFeedbackGroup feedbackGroup = resp.feedback;
                if (feedbackGroup != null)
                {
                    // The template is parsed, saved to file and then read back from the parser
                    // into the static cache, in that order.
                    FeedbackTemplateParser.GetInstance().ParserFeedbackTemplate(feedbackGroup);
                    FeedbackTemplateParser.GetInstance().SaveToFile();
                    _feedbackTemplate = FeedbackTemplateParser.GetInstance().FeedbackTemplate;
                }
            }
        }
    }
}
