/*
 * Exposes commute alerts through asynchronous calls. Each method wraps a blocking CommuteHelper
 * call in a Task, starts the Task before returning it, and reports the outcome through
 * IsSuccessful. All calls share one CommuteHelper, whose cached alert messages link
 * RetrieveSettingsAsync to a later SaveSettingsAsync. Each retrieved setting also gets that
 * helper, so it can fetch its own report.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Alrovia.Service.Commute
{
    public class CommuteReportResult : AsyncOperationResult
    {
        public CommuteReport Report
        {
            get;
            set;
        }
    }

    public class CommuteSettingsResult : AsyncOperationResult
    {
        public CommuteSetting HomeToWork
        {
            get;
            set;
        }

        public CommuteSetting WorkToHome
        {
            get;
            set;
        }
    }

    public class CommuteService
    {
        private CommuteHelper _commuteHelper;

        /// <summary>
        /// Holds the last setting retrieved for each direction. A retrieval that lacks a direction
        /// leaves the previous value in place.
        /// </summary>
        public CommuteSetting HomeToWork
        {
            get;
            private set;
        }

        public CommuteSetting WorkToHome
        {
            get;
            private set;
        }

        public CommuteService()
        {
            _commuteHelper = new CommuteHelper();
            HomeToWork = null;
            WorkToHome = null;
        }

        /// <summary>
        /// Succeeds whenever GetAlerts returned a list, even an empty one. Each setting is given
        /// the shared helper, which CommuteSetting.GetCurrentReportAsync needs.
        /// </summary>
        public Task<CommuteSettingsResult> RetrieveSettingsAsync()
        {
            Task<CommuteSettingsResult> task = new Task<CommuteSettingsResult>(() =>
            {
                CommuteSettingsResult result = new CommuteSettingsResult();

                result.IsSuccessful = false;

                IList<CommuteSetting> list = _commuteHelper.GetAlerts();

                if (list != null)
                {
                    result.IsSuccessful = true;

                    foreach (CommuteSetting setting in list)
                    {
                        if (setting.Type == CommuteType.HomeToWork)
                        {
                            HomeToWork = setting;

                            HomeToWork._commuteHelper = _commuteHelper;

                            result.HomeToWork = setting;
                        }
                        else if (setting.Type == CommuteType.WorkToHome)
                        {
                            WorkToHome = setting;

                            WorkToHome._commuteHelper = _commuteHelper;

                            result.WorkToHome = setting;
                        }
                    }
                }

                return result;
            });

            // Creating the Task and then calling Start queues the work on the current task
            // scheduler.
            task.Start();

            return task;
        }

        public Task<AsyncOperationResult> SaveSettingsAsync()
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                AsyncOperationResult result = new AsyncOperationResult();

                result.IsSuccessful = false;

                // Sends the two properties as they stand now, so any edits made to the retrieved
                // setting objects are what gets saved.
                if (_commuteHelper.SaveAlerts(new CommuteSetting[] { HomeToWork, WorkToHome }))
                {
                    result.IsSuccessful = true;
                }

                return result;
            });

            task.Start();

            return task;
        }

        /// <summary>
        /// Fetches a report directly by alert id, so no settings need to be retrieved first.
        /// </summary>
        public Task<CommuteReportResult> GetCommuteReportAsync(Int32 alertId)
        {
            Task<CommuteReportResult> task = new Task<CommuteReportResult>(() =>
            {
                CommuteReportResult result = new CommuteReportResult();

                result.IsSuccessful = false;

                CommuteReport report = _commuteHelper.GetAlertSummary(alertId);

                if (report != null)
                {
                    result.IsSuccessful = true;

                    result.Report = report;
                }

                return result;
            });

            task.Start();

            return task;
        }
    }
}
