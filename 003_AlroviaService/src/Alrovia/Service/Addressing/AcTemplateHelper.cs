/*
 * Fetches an AC template, first from a local file and then from the server through a protobuf
 * CombinationSyncResource request, and reports the outcome in an AcTemplateResult. GetACTemplate
 * loads the local copy once. It then either returns that copy at once while a background task
 * refreshes it, or, when an update is asked for or nothing is stored locally, blocks on the
 * request. SendRequest builds the request from the type and version chosen by
 * MakeAcTemplateParameter. MakeRequest sends it and waits up to 70 seconds on an event that the
 * response or failure handler sets. Both handlers replace _result with a new object, and a
 * downloaded template is parsed, kept in _acTemplate and saved to file.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ProtoBuf;
using com.alrovia.framework.protocol;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Network;
using System.Threading;
using System;

namespace Alrovia.Service.Addressing
{
    public class AcTemplateHelper
    {
        /// <summary>
        /// Template held in memory; set from the local file when first needed and replaced whenever
        /// a downloaded template is parsed, including from the background task.
        /// </summary>
        private ACE40Template _acTemplate;
        /// <summary>
        /// Handed back to callers; each handled response or failure swaps in a new instance, so a
        /// caller holding an earlier object does not see later outcomes.
        /// </summary>
        private AcTemplateResult _result;

        public AcTemplateHelper()
        {
            this._result = new AcTemplateResult();
        }

        /// <summary>
        /// With isUpdate false and a template available, the call returns at once and the server is
        /// queried in the background; otherwise it blocks until a response, a failure or the
        /// 70-second timeout.
        /// </summary>
        public AcTemplateResult GetACTemplate(bool isUpdate)
        {
            if (_acTemplate == null)
            {
                LoadAcTemplateFromLocal();
            }

            if (!isUpdate && _acTemplate != null)
            {
                // Read into a local before the background task starts, because that task may
                // replace _acTemplate while this result is being filled.
                ACE40Template acTemplate = _acTemplate;
                SendRequestAsync();
                this._result.AcTemplate = acTemplate;
                this._result.IsSuccessful = (acTemplate != null);
                return this._result;
            }
            else
            {
                // On timeout no handler runs, so the returned object is whatever _result held
                // before: the constructor's instance or one from an earlier call.
                SendRequest(isUpdate);
                return this._result;
            }
        }

        private void SendRequestAsync()
        {
            // The task is not awaited; passing false lets the request carry the cached template's
            // version instead of "0".
            var syncTask = new Task(() => SendRequest(false));
            syncTask.Start();
        }

        private void LoadAcTemplateFromLocal()
        {
            ACTemplateParser parser = new ACTemplateParser(); ;
            this._acTemplate = parser.LoadFromFile();
        }

        private void SendRequest(bool isForceUpdate = true)
        {
            // Type is always "ACE40_TEMPLATE"; the version is "0" or the known template version,
            // as decided in MakeAcTemplateParameter.
            AcTemplateParameter parameter = MakeAcTemplateParameter(isForceUpdate);

            ProtoCombinationSyncResourceReq combinationSyncReq = new ProtoCombinationSyncResourceReq();
            ProtoSyncResourceInfo syncResourceInfo = new ProtoSyncResourceInfo();
            syncResourceInfo.type = parameter.ACTemplateType;
            syncResourceInfo.version.Add(parameter.ACTemplateVersion);
            combinationSyncReq.syncResourceInfo.Add(syncResourceInfo);
            MemoryStream httpRequestContext = new MemoryStream();
            Serializer.Serialize<ProtoCombinationSyncResourceReq>(httpRequestContext, combinationSyncReq);

            // The serialized request bytes become the body of the HTTP request.
            this.MakeRequest(DataUtil.ExtractContentFromStream(httpRequestContext));
        }

        private void MakeRequest(byte[] resource)
        {
            // Set by whichever handler recognises this request, which releases the wait in this
            // method.
            ManualResetEventSlim done = new ManualResetEventSlim(false);
            HttpCServerRequest request = new HttpCServerRequest();
            request.Context = resource;
            request.ActionID = "CombinationSyncResource";
            // Both handlers compare the sender's RequestID with this value before acting on an
            // event.
            request.RequestID = 3007;

            request.Responsed += (sender, e) => this.HandleResponsed(request, sender, e, done);
            request.Failed += (sender, e) => this.HandleError(request, sender, done, e);
            request.Send();
            // The wait ends after at most 70 seconds whether or not a handler ran, and its outcome
            // is not checked.
            done.Wait(new TimeSpan(0, 0, 70));
        }

        private void HandleError(HttpCServerRequest request, object sender, ManualResetEventSlim done, NetworkErrorArgs e)
        {
            HttpCServerRequest tempRequest = sender as HttpCServerRequest;
            // Events from other senders, or with another RequestID, are ignored and leave the wait
            // running.
            if ((tempRequest != null) && (tempRequest.RequestID == request.RequestID))
            {
                this._result = new AcTemplateResult();
                this._result.IsSuccessful = false;
                this._result.Error = e.Error;
                done.Set();
            }
        }

        private void HandleResponsed(HttpCServerRequest request, object sender, NetworkResponseArgs e, ManualResetEventSlim done)
        {
            HttpCServerRequest tempRequest = sender as HttpCServerRequest;
            if ((tempRequest != null) && (tempRequest.RequestID == request.RequestID))
            {
                this._result = new AcTemplateResult();
                this._result.IsSuccessful = true;

                // IsSuccessful is already true here, so a null body or a different action id still
                // reports success, with AcTemplate left null.
                if (e.Result != null)
                {
                    int dataOffset = 0;
                    // The response frame begins with an action id; dataOffset moves past it so
                    // GetProtoData reads the payload that follows.
                    string action = ProtoBufUtility.GetActionId(e.Result, ref dataOffset);
                    byte[] responseResult = ProtoBufUtility.GetProtoData(e.Result, ref dataOffset);

                    if (action == "CombinationSyncResource")
                    {
                        this.ParseDownloadResult(responseResult);
                        // If the response carried no template, this is the template held before
                        // the request.
                        this._result.AcTemplate = this._acTemplate;
                    }
                }
                done.Set();
            }
        }

        private AcTemplateParameter MakeAcTemplateParameter(bool isForceUpdate)
        {
            AcTemplateParameter parameter = new AcTemplateParameter();
            parameter.ACTemplateType = "ACE40_TEMPLATE";
            // "0" is sent whenever a forced update is asked for, or no template with a non-empty
            // version exists.
            parameter.ACTemplateVersion = "0";

            // If nothing is cached, the file is read again only to get its version; the field is
            // left unchanged.
            ACE40Template template = _acTemplate;
            if (template == null)
            {
                ACTemplateParser parser = new ACTemplateParser(); ;
                template = parser.LoadFromFile();
            }

            // Example: local version "12" with isForceUpdate false sends "12"; with isForceUpdate
            // true it sends "0".
            if ((template != null) && (!isForceUpdate) && (template.Version != null) && (template.Version.Length > 0))
            {
                parameter.ACTemplateVersion = template.Version;
            }

            return parameter;
        }

        private void ParseDownloadResult(byte[] response)
        {
            // An empty payload leaves the current template untouched.
            if ((response.Count() > 0))
            {
                MemoryStream streamResoures = new MemoryStream(response);
                ProtoSyncResourceResp resp = Serializer.Deserialize<ProtoSyncResourceResp>(streamResoures);
                if (resp.ace40Template != null)
                {
                    ProtoACE40Template template = resp.ace40Template;
                    ParseAndStoreACTemplate(template);
                }
            }
        }

        private void ParseAndStoreACTemplate(ProtoACE40Template template)
        {
            // The parsed template replaces the in-memory copy and is written out, so the next
            // LoadFromFile returns it.
            if (template != null)
            {
                ACTemplateParser parser = new ACTemplateParser();
                parser.ParserACTemplate(template);
                this._acTemplate = parser.AcTemplate;
                parser.SaveToFile();
            }
        }

        /// <summary>
        /// Carries the two values copied into ProtoSyncResourceInfo by SendRequest.
        /// </summary>
        public class AcTemplateParameter
        {
            public AcTemplateParameter() { }

            public string ACTemplateType { get; set; }

            public string ACTemplateVersion { get; set; }
        }
    }
}
