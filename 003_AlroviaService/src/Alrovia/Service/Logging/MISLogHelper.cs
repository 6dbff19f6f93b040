/*
 * Collects typed key/value log records raised by CX events, filters them by type lists read from
 * server parameters, and uploads them in batches as one protobuf request to the "MISReporting"
 * action. Incoming logs are stamped with time attributes and then either parked in a pending list,
 * until the filter and a user id exist, or put into a shared container guarded by a reader-writer
 * lock. A timer fires every five minutes, or 100 ms after a priority-1 log, and packs every
 * untagged container entry into one request, tagging each entry with that request's id. A success
 * response purges the entries with that id, while a failure or any other outcome clears the tag so
 * the next tick resends them. SaveMISLog and LoadMISLog carry the container across restarts
 * through a file.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO;
using System.Text;
using System.Threading;
using com.alrovia.framework.protocol;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Network;
using Quabeto.NavSdk.Events.CX;
using Quabeto.NavSdk.Services.CX;
using Alrovia.Service.Search;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation;

namespace Alrovia.Service.Logging
{
    class MISLogHelper : MISLogListener, IDisposable
    {
        /// <summary>
        /// Marks a container entry that belongs to no in-flight request. AssembleReport only picks
        /// up entries holding this value, so resetting an entry to it queues that entry for
        /// resending.
        /// </summary>
        private const int MISLOG_INVALID_REQUEST_ID = -1;
        private const string MISLOG_FILE = "mislog.bin";
        /// <summary>
        /// Timer interval in minutes. It is used as both due time and period at start, and as the
        /// period after a priority-1 advance.
        /// </summary>
        private const int MIS_LOG_PEEK_INTERVAL = 5;
        /// <summary>
        /// Delay in milliseconds before the timer fires once a priority-1 log is queued; the
        /// regular five-minute period resumes afterwards.
        /// </summary>
        private const int MIS_LOG_P1_DUETIME = 100;

        /// <summary>
        /// Logs received before the filter or the user id is ready. The list is created lazily by
        /// the report methods and drained by SendPendingMISLogs.
        /// </summary>
        private IList<MISLog> _pendingMISLogs;
        /// <summary>
        /// Enabled log types. It stays null until InitMISLogFilter sees a MISREPORTING key, and
        /// that null is what IsFilterReady tests.
        /// </summary>
        private ISet<int> _misFilter;
        /// <summary>
        /// Names accepted for type 710 logs, filled from MISHELPERS parameter keys.
        /// </summary>
        private ISet<string> _rttFilter;
        private Timer _cycleTimer;
        /// <summary>
        /// Queued logs paired with the id of the request carrying them. After construction it is
        /// read and written only under _readWriterLockSlim, through the helper methods below and
        /// LoadMISLog.
        /// </summary>
        private IList<MISLogIdPair> _container;

        /// <summary>
        /// Each tick takes the current value and then increments it, so request ids run 80000,
        /// 80001 and so on. Starting this high keeps them apart from MISLOG_INVALID_REQUEST_ID.
        /// </summary>
        private int _mislog_Request_Id = 80000;
        private ReaderWriterLockSlim _readWriterLockSlim = new ReaderWriterLockSlim();

        #region Private Method

        /// <summary>
        /// MISLogHelper Constructor.
        /// </summary>
        public MISLogHelper()
        {
            // Registering with the proxy lets CX events reach onSendMISLog and onSendMISLogArray.
            // The saved container is loaded before the timer starts, so the first tick already
            // sees restored entries.
            MISLogServiceProxy.addListener(this);
            _container = new List<MISLogIdPair>();
            this.LoadMISLog();
            this.StartReportCycle();
        }

        ~MISLogHelper()
        {
            _cycleTimer.Dispose();
        }

        /// <summary>
        /// A profile with an empty UserId counts as not ready. Until the UserId is non-empty,
        /// ReportMISLog keeps parking logs and SendPendingMISLogs keeps returning early.
        /// </summary>
        private bool IsUserProfileReady()
        {
            if (AlroviaService.UserProfile.UserId.Length <= 0)
            {
                return false;
            }
            return true;
        }

        private bool IsFilterReady()
        {
            return _misFilter != null;
        }

        /// <summary>
        /// Requires _misFilter to be non-null, which callers check with IsFilterReady first. The
        /// type must be listed; for type 710, the value of the first item with attribute 70031 must
        /// also be in _rttFilter. For example, with types {710} and names {"a"}, a 710 log whose
        /// item carries "a" passes and one carrying "b" is rejected.
        /// </summary>
        private bool IsMISLogTypeEnabled(MISLog log)
        {
            if (_misFilter.Contains((int)log.Type))
            {
                if (log.Type == 710)
                {
                    string tempRTTName = string.Empty;
                    foreach (MISLogItem item in log.Items)
                    {
                        if (item.Attribute == 70031L) // MISLOG_ATTR_RTT_NAME
                        {
                            tempRTTName = item.Value;
                            break;
                        }
                    }

                    if (!_rttFilter.Contains(tempRTTName))
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// This will start report cycle of MIS log.
        /// The cycle is 5 minutes.
        /// </summary>
        private void StartReportCycle()
        {
            // Due time and period are both five minutes, so the first upload comes five minutes
            // after construction unless a priority-1 log advances it with Change.
            _cycleTimer = new Timer(Report_Tick, null, TimeSpan.FromMinutes(MIS_LOG_PEEK_INTERVAL), TimeSpan.FromMinutes(MIS_LOG_PEEK_INTERVAL));
        }

        /// <summary>
        /// Report all pending MIS logs.
        /// </summary>
        private void Report_Tick(object state)
        {
            // An empty container skips the tick, so no request id is consumed.
            if (GetContainerCount() == 0)
            {
                return;
            }

            //ReportMISLOG
            ProtoMISReportingReq req = new ProtoMISReportingReq();
            // The session id joins the profile's Min and the app launch timestamp with "_"; with
            // no profile the Min part is empty.
            string min = AlroviaService.UserProfile == null ? string.Empty : AlroviaService.UserProfile.Min;
            string time = AlroviaService.AppLaunchedTimestamp.ToString();
            req.sessionID = min + "_" + time;
            int requestId = _mislog_Request_Id++;

            // Iterates a snapshot. AssembleReport adds only entries still tagged
            // MISLOG_INVALID_REQUEST_ID and tags them with requestId, so entries already in an
            // in-flight request are not packed twice.
            foreach (var logPair in GetContainer())
            {
                this.AssembleReport(req, logPair, requestId);
            }

            MemoryStream protoStream = new MemoryStream();
            Serializer.Serialize(protoStream, req);
            // The response and failure handlers find this request's container entries by matching
            // this RequestID.
            HttpCServerRequest reportMISLogReq = new HttpCServerRequest
            {
                ActionID = "MISReporting",
                RequestID = requestId,
                Context = DataUtil.ExtractContentFromStream(protoStream)
            };

            reportMISLogReq.Responsed += (sender, e) => { this.HandleReportMISLogResponse(sender, e); };
            // On a network failure the entries tagged with this request are reset so the next tick
            // picks them up again. GetContainer copies only the list, so setting RequestId here
            // changes the stored pair.
            reportMISLogReq.Failed += (sender, e) =>
            {
                foreach (var requestPair in GetContainer())
                {
                    if (requestPair.RequestId == reportMISLogReq.RequestID)
                    {
                        requestPair.RequestId = MISLOG_INVALID_REQUEST_ID;
                    }
                }
            };
            reportMISLogReq.Send();
        }

        /// <summary>
        /// Decodes the server reply for one request and settles the container entries tagged with
        /// its RequestID.
        /// </summary>
        private void HandleReportMISLogResponse(object sender, NetworkResponseArgs args)
        {
            HttpCServerRequest request = sender as HttpCServerRequest;
            int requestId = request.RequestID;

            byte[] buffer = args.Result;
            if (buffer.Length > 0)
            {
                int offset = 0;
                // The reply carries an action id before the protobuf payload; reading it only
                // advances offset to the payload.
                ProtoBufUtility.GetActionId(buffer, ref offset);
                byte[] protoData = ProtoBufUtility.GetProtoData(buffer, ref offset);
                if (protoData.Length > 0)
                {
                    try
                    {
                        Stream stream = new MemoryStream(protoData);
                        ProtoMISReportingResp resp = Serializer.Deserialize<ProtoMISReportingResp>(stream);
                        // Status 0 means the batch was accepted, and entries with this request id
                        // are removed. The loop walks from the end so removals don't shift indexes
                        // still to be visited, and the count recheck covers a container that
                        // shrank between reads.
                        if (resp.status == 0)
                        {
                            for (int j = this.GetContainerCount() - 1; j >= 0; j--)
                            {
                                MISLogIdPair logToPurge = this.GetContainerItemAt(j);
                                if (logToPurge.RequestId == requestId)
                                {
                                    if (j < this.GetContainerCount())
                                    {
                                        this.RemoveFromContainer(j);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other status releases the entries for resending.
                            foreach (var loggededPair in GetContainer())
                            {
                                if (loggededPair.RequestId == requestId)
                                {
                                    loggededPair.RequestId = MISLOG_INVALID_REQUEST_ID;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Parse errors are only logged; the release loop below still runs.
                        ClientLog.GetInstance().AddLog(ex.ToString());
                    }
                }
            }

            // Runs on every path. After a purge nothing with this id remains, but after an empty
            // buffer, an empty payload or an exception it releases the entries so they are resent
            // rather than left tagged.
            foreach (var remainingPair in GetContainer())
            {
                if (remainingPair.RequestId == requestId)
                {
                    remainingPair.RequestId = MISLOG_INVALID_REQUEST_ID;
                }
            }
        }

        /// <summary>
        /// Mutations take the write lock and the readers below take the read lock. This matters
        /// because the timer callback runs on a thread-pool thread while reports arrive from event
        /// callbacks.
        /// </summary>
        private void AddToContainer(MISLogIdPair pair)
        {
            _readWriterLockSlim.EnterWriteLock();
            _container.Add(pair);
            _readWriterLockSlim.ExitWriteLock();
        }

        private void RemoveFromContainer(int i)
        {
            _readWriterLockSlim.EnterWriteLock();
            _container.RemoveAt(i);
            _readWriterLockSlim.ExitWriteLock();
        }

        private int GetContainerCount()
        {
            int count = 0;
            _readWriterLockSlim.EnterReadLock();
            count = _container.Count;
            _readWriterLockSlim.ExitReadLock();
            return count;
        }

        /// <summary>
        /// Copies the list under the read lock, so callers iterate without holding the lock and are
        /// unaffected by later adds or removals. The pair objects themselves are shared with the
        /// container.
        /// </summary>
        private IList<MISLogIdPair> GetContainer()
        {
            IList<MISLogIdPair> container = new List<MISLogIdPair>();
            _readWriterLockSlim.EnterReadLock();
            foreach (var pair in _container)
            {
                container.Add(pair);
            }
            _readWriterLockSlim.ExitReadLock();
            return container;
        }

        /// <summary>
        /// Returns null instead of throwing when the index is beyond the current count.
        /// </summary>
        private MISLogIdPair GetContainerItemAt(int index)
        {
            MISLogIdPair item = null;
            _readWriterLockSlim.EnterReadLock();
            if (index < _container.Count)
            {
                item = _container[index];
            }
            _readWriterLockSlim.ExitReadLock();
            return item;
        }

        /// <summary>
        /// Logs of these types get the current position appended in AssembleReport. The set is the
        /// range 900–903 plus a fixed group of single values.
        /// </summary>
        private bool IsOnboardRelatedMISLog(MISLog log)
        {
            int type = log.Type;
            return (type >= 900 && type <= 903) ||
                   (type == 10) ||
                   (type == 12) ||
                   (type == 17) ||
                   (type == 600) ||
                   (type == 100) ||
                   (type == 101) ||
                   (type == 31) ||
                   (type == 740);
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Call once the filter and user id are available; until then it returns with the queue
        /// untouched. The queue is copied and cleared before processing, and disabled types are
        /// dropped rather than kept.
        /// </summary>
        public void SendPendingMISLogs()
        {
            if (_pendingMISLogs != null && _pendingMISLogs.Count > 0)
            {
                if (!this.IsFilterReady() || !this.IsUserProfileReady())
                {
                    return;
                }
                IList<MISLog> temp = new List<MISLog>(_pendingMISLogs);
                _pendingMISLogs.Clear();
                bool p1 = false;
                foreach (var log in temp)
                {
                    if (!this.IsMISLogTypeEnabled(log))
                    {
                        continue;
                    }
                    this.AddToContainer(new MISLogIdPair() { Log = log, RequestId = MISLOG_INVALID_REQUEST_ID });
                    if (log.Priority == MISLogPriority.MISLogPriority_1)
                    {
                        p1 = true;
                    }
                }
                if (p1)
                {
                    // Change resets both due time and period: the next tick comes in 100 ms, then
                    // every five minutes.
                    this._cycleTimer.Change(TimeSpan.FromMilliseconds(MIS_LOG_P1_DUETIME), TimeSpan.FromMinutes(MIS_LOG_PEEK_INTERVAL));
                }
            }
        }

        /// <summary>
        /// Init mis log filter because sdps has been init.
        /// </summary>
        public void InitMISLogFilter()
        {
            // Keys match by substring, so any key containing MISREPORTING contributes, and several
            // matching keys add to one set. For example, the value "700;710;x" adds 700, 710 and
            // 0, because a failed TryParse leaves 0.
            IDictionary<string, string> sdpsConfigs = AlroviaService.Sdps.Parameters;

            foreach (var config in sdpsConfigs)
            {
                if (config.Key.Contains("MISREPORTING"))
                {
                    string misFilter = config.Value;
                    string[] misConfigs = misFilter.Split(';');

                    if (this._misFilter == null)
                    {
                        this._misFilter = new HashSet<int>();
                    }

                    foreach (var misConfig in misConfigs)
                    {
                        int type = 0;
                        int.TryParse(misConfig, out type);
                        this._misFilter.Add(type);
                    }
                }

                // For MISHELPERS keys only the first ';'-separated part is kept; for example,
                // "nameA;extra" adds "nameA".
                if (config.Key.Contains("MISHELPERS"))
                {
                    string misHelper = config.Value;
                    string[] misHelpers = misHelper.Split(';');
                    if (this._rttFilter == null)
                    {
                        this._rttFilter = new HashSet<string>();
                    }
                    this._rttFilter.Add(misHelpers[0]);
                }
            }
        }

        /// <summary>
        /// Add Mislog to pending queue.
        /// </summary>
        public void ReportMISLog(MISLog log)
        {
            // Null logs are ignored before any stamping happens.
            if (log == null)
            {
                return;
            }

            ///// 1, Performance: MISLOG_ATTR_TIME, value = ms from Jan 1st 1970 UTC time.
            MISLogItem item = new MISLogItem();
            // Stamps are added when a log is received, so a log sent later from the pending queue
            // or after a failed upload still carries the time it occurred.
            item.Attribute = 10003L;
            item.Value = Convert.ToString(TimestampHelper.ConvertDateTime2TimestampMS(DateTime.UtcNow));
            log.Items.Add(item);

            ///// 2, Performance: MISLOG_ATTR_LOCAL_TIME, value = client local datetime.
            MISLogItem localItem = new MISLogItem();
            localItem.Attribute = 10004L;
            localItem.Value = DateTime.Now.ToString("u");
            log.Items.Add(localItem);

            ///// 3, Performance: MISLOG_ATTR_LOCAL_TIMEZONE, value = client timezone of the device.
            MISLogItem localTimeZoneItem = new MISLogItem();
            localTimeZoneItem.Attribute = 10005L;
            // An offset of +08:00 prints as "08:00:00", becomes "080000" without colons, and then
            // loses its seconds digits to give "0800". An offset of -05:00 gives "-0500".
            string strTimeSpan = System.TimeZoneInfo.Local.BaseUtcOffset.ToString();
            strTimeSpan = strTimeSpan.Replace(":", "");
            strTimeSpan = strTimeSpan.Remove(strTimeSpan.Length - 2);
            localTimeZoneItem.Value = strTimeSpan;
            log.Items.Add(localTimeZoneItem);


            // Before the filter and user id exist, the log is parked unfiltered;
            // SendPendingMISLogs applies the filter later.
            if (!this.IsFilterReady() || !this.IsUserProfileReady())    // filter is not ready or user profile is not ready
            {
                if (this._pendingMISLogs == null)
                {
                    this._pendingMISLogs = new List<MISLog>();
                }
                ClientLog.GetInstance().AddLog("[MISLog] mis log in pending queue because filter or user profile not ready");
                this._pendingMISLogs.Add(log);
                return;
            }
            else
            {
                if (!this.IsMISLogTypeEnabled(log))
                {
                    ClientLog.GetInstance().AddLog("[MISLog] don't send mis log because type " + log.Type + " disabled");
                    return;
                }

                // New entries start untagged so the next tick includes them.
                MISLogIdPair logPair = new MISLogIdPair() { Log = log, RequestId = MISLOG_INVALID_REQUEST_ID };
                this.AddToContainer(logPair);

                StringBuilder sb = new StringBuilder("[MISLog] mis log in queue, type = ").Append(log.Type);
                foreach (var temp in log.Items)
                {
                    sb.Append(" attr = ").Append(temp.Attribute).Append(" value = ").Append(temp.Value);
                }
                ClientLog.GetInstance().AddLog(sb.ToString());

                // A priority-1 log pulls the next upload forward to 100 ms.
                if (log.Priority == MISLogPriority.MISLogPriority_1)
                {
                    this._cycleTimer.Change(TimeSpan.FromMilliseconds(MIS_LOG_P1_DUETIME), TimeSpan.FromMinutes(MIS_LOG_PEEK_INTERVAL));
                }
            }
        }

        /// <summary>
        /// Batch form of ReportMISLog. Every log is stamped first; then either all logs are parked,
        /// or each enabled log is queued and traced separately. The timer is advanced at most once
        /// for the whole batch.
        /// </summary>
        public void ReportMISLogs(IList<MISLog> logs)
        {
            if (logs == null || logs.Count == 0)
            {
                return;
            }

            foreach (var log in logs)
            {
                ///// 1, Performance: MISLOG_ATTR_TIME, value = ms from Jan 1st 1970 UTC time.
                MISLogItem item = new MISLogItem();
                item.Attribute = 10003L;
                item.Value = Convert.ToString(TimestampHelper.ConvertDateTime2TimestampMS(DateTime.UtcNow));
                log.Items.Add(item);

                ///// 2, Performance: MISLOG_ATTR_LOCAL_TIME, value = client local datetime.
                MISLogItem localItem = new MISLogItem();
                localItem.Attribute = 10004L;
                localItem.Value = DateTime.Now.ToString("u");
                log.Items.Add(localItem);


                ///// 3, Performance: MISLOG_ATTR_LOCAL_TIMEZONE, value = client timezone of the device.
                MISLogItem localTimeZoneItem = new MISLogItem();
                localTimeZoneItem.Attribute = 10005L;
                string strTimeSpan = System.TimeZoneInfo.Local.BaseUtcOffset.ToString();
                strTimeSpan = strTimeSpan.Replace(":", "");
                strTimeSpan = strTimeSpan.Remove(strTimeSpan.Length - 2);
                localTimeZoneItem.Value = strTimeSpan;
                log.Items.Add(localTimeZoneItem);
            }

            if (!this.IsFilterReady() || !this.IsUserProfileReady())    // filter is not ready or user profile is not ready
            {
                if (this._pendingMISLogs == null)
                {
                    this._pendingMISLogs = new List<MISLog>();
                }
                ClientLog.GetInstance().AddLog("[MISLog] mis log in pending queue because filter or user profile not ready");
                foreach (var log in logs)
                {
                    this._pendingMISLogs.Add(log);
                }
                return;
            }
            else
            {
                bool p1 = false;

                // One builder is reused and cleared after each trace line, so messages don't pile
                // up across logs.
                StringBuilder message = new StringBuilder();

                foreach (var log in logs)
                {
                    if (!this.IsMISLogTypeEnabled(log))
                    {
                        ClientLog.GetInstance().AddLog("[MISLog] don't send mis log because type " + log.Type + " disabled");
                        continue;
                    }

                    MISLogIdPair logPair = new MISLogIdPair() { Log = log, RequestId = MISLOG_INVALID_REQUEST_ID };
                    this.AddToContainer(logPair);

                    message.Append("[MISLog] mis log in queue, type = ").Append(log.Type);
                    foreach (var temp in log.Items)
                    {
                        message.Append(" attr = ").Append(temp.Attribute).Append(" value = ").Append(temp.Value);
                    }
                    ClientLog.GetInstance().AddLog(message.ToString());
                    message.Clear();

                    if (log.Priority == MISLogPriority.MISLogPriority_1)
                    {
                        p1 = true;
                    }
                }

                if (p1)
                {
                    this._cycleTimer.Change(TimeSpan.FromMilliseconds(MIS_LOG_P1_DUETIME), TimeSpan.FromMinutes(MIS_LOG_PEEK_INTERVAL));
                }
            }
        }

        /// <summary>
        /// Only untagged entries are added. Tagging them with requestId is what lets the response
        /// and failure handlers find them later.
        /// </summary>
        private void AssembleReport(ProtoMISReportingReq proto, MISLogIdPair logPair, int requestId)
        {
            int reqId = logPair.RequestId;
            MISLog log = logPair.Log;

            if (reqId == MISLOG_INVALID_REQUEST_ID)
            {
                logPair.RequestId = requestId;

                /// 4,Performance: MISLOG_ATTR_XPOSITION
                /// If onboard log added, will add the current coordiate also, LBS could be used.
                if (IsOnboardRelatedMISLog(log))
                {
                    MISLogItem positionXItem = new MISLogItem();
                    positionXItem.Attribute = 10101L;
                    // Coordinates are scaled by 100000 and truncated to int; for example, latitude
                    // 37.123456 becomes "3712345".
                    positionXItem.Value = ((int)(LocationProvider.Default.LastKnown.Location.Latitude * 100000)).ToString();

                    MISLogItem positionYItem = new MISLogItem();
                    positionYItem.Attribute = 10102L;
                    positionYItem.Value = ((int)(LocationProvider.Default.LastKnown.Location.Longitude * 100000)).ToString();

                    log.Items.Add(positionXItem);
                    log.Items.Add(positionYItem);
                }

                // Types 700–708 and 780–796 go to the adsReport list and all others to misReport;
                // both node kinds have the same layout.
                if ((log.Type >= 700 && log.Type <= 708)
                    || (log.Type >= 780 && log.Type <= 796))
                {
                    ProtoAdsReport adsReport = new ProtoAdsReport();
                    // key and data are parallel lists, so index i of key names the attribute whose
                    // value sits at index i of data. The first three pairs are type, carrier and
                    // user id, followed by the log items in order, with null values sent as empty
                    // strings.
                    adsReport.key.Add(10001L);  //add mislog type to Ads report
                    adsReport.data.Add(log.Type.ToString());
                    adsReport.key.Add(10210L); //Add network provider attr
                    adsReport.data.Add(AlroviaService.UserProfile == null ? string.Empty : AlroviaService.UserProfile.DeviceCarrier);
                    //add userId
                    adsReport.key.Add(10119L);
                    adsReport.data.Add(AlroviaService.UserProfile == null ? string.Empty : AlroviaService.UserProfile.UserId);
                    for (int i = 0; i < log.Items.Count; i++)
                    {
                        MISLogItem temp = log.Items[i];
                        adsReport.key.Add(temp.Attribute);
                        adsReport.data.Add(temp.Value == null ? string.Empty : temp.Value);
                    }
                    proto.adsReport.Add(adsReport);
                }
                else
                {
                    ProtoMISReport misRepNode = new ProtoMISReport();
                    misRepNode.key.Add(10001L);
                    misRepNode.data.Add(log.Type.ToString());

                    misRepNode.key.Add(10210L);
                    misRepNode.data.Add(AlroviaService.UserProfile == null ? string.Empty : AlroviaService.UserProfile.DeviceCarrier);

                    //add userId
                    misRepNode.key.Add(10119L);
                    misRepNode.data.Add(AlroviaService.UserProfile == null ? string.Empty : AlroviaService.UserProfile.UserId);

                    for (int i = 0; i < log.Items.Count; i++)
                    {
                        MISLogItem temp = log.Items[i];
                        misRepNode.key.Add(temp.Attribute);
                        misRepNode.data.Add(temp.Value == null ? string.Empty : temp.Value);
                    }
                    proto.misReport.Add(misRepNode);
                }
            }
        }

        /// <summary>
        /// Save all unreported MIS log to file
        /// </summary>
        public void SaveMISLog()
        {
            // The old file is deleted first, so an empty container leaves no file behind. Entries
            // are saved with whatever request id they currently hold.
            StorageFolders.Service.RemoveStoragedFile(MISLOG_FILE);

            if (this.GetContainerCount() > 0)
            {
                StorageFolders.Service.SaveFile(this.GetContainer() as List<MISLogIdPair>, MISLOG_FILE);
            }
        }

        /// <summary>
        /// Load unreported MIS log in file.
        /// </summary>
        public void LoadMISLog()
        {
            // When ReadFile yields null the current container stays. Otherwise the loaded list
            // replaces it under the write lock.
            IList<MISLogIdPair> container = StorageFolders.Service.ReadFile<List<MISLogIdPair>>(MISLOG_FILE) as IList<MISLogIdPair>;
            if (container != null)
            {
                _readWriterLockSlim.EnterWriteLock();
                _container.Clear();
                _container = container;
                _readWriterLockSlim.ExitWriteLock();
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Converts one CX event into a MISLog, turning null item values into empty strings, and
        /// hands it to ReportMISLog.
        /// </summary>
        public void onSendMISLog(SendMISLog cxEvent)
        {
            MISLog log = new MISLog();
            log.Type = cxEvent.getType();
            log.Priority = (MISLogPriority)cxEvent.getPriority();

            for (int i = 0; i < cxEvent.logitemsCount(); i++)
            {
                MISLogItem item = new MISLogItem();
                item.Attribute = cxEvent.getLogitems(i).getAttr();
                item.Value = cxEvent.getLogitems(i).getValue();
                if (item.Value == null)
                {
                    item.Value = string.Empty;
                }

                log.Items.Add(item);
            }

            this.ReportMISLog(log);
        }

        /// <summary>
        /// Applies the same conversion to each array element. The logs are passed to ReportMISLogs
        /// as one batch, so a priority-1 log advances the timer only once.
        /// </summary>
        public void onSendMISLogArray(SendMISLogArray cxEvent)
        {
            IList<MISLog> logsToSend = new List<MISLog>();
            for (int i = 0; i < cxEvent.logarrayCount(); i++ )
            {
                MISLog log = new MISLog();
                log.Type = cxEvent.getLogarray(i).getType();
                log.Priority = (MISLogPriority)cxEvent.getLogarray(i).getPriority();

                for (int j = 0; j < cxEvent.getLogarray(i).logitemsCount(); j++)
                {
                    MISLogItem item = new MISLogItem();
                    item.Attribute = cxEvent.getLogarray(i).getLogitems(j).getAttr();
                    item.Value = cxEvent.getLogarray(i).getLogitems(j).getValue();
                    if (item.Value == null)
                    {
                        item.Value = string.Empty;
                    }

                    log.Items.Add(item);
                }

                logsToSend.Add(log);
            }

            this.ReportMISLogs(logsToSend);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the timer and the lock.
        /// </summary>
        public void Dispose()
        {
            if (_cycleTimer != null)
            {
                _cycleTimer.Dispose();
            }

            if (_readWriterLockSlim != null)
            {
                ((IDisposable)_readWriterLockSlim).Dispose();
            }
        }
        #endregion
    }
}
