/*
 * Holds one commute alert's settings. It can request that alert's current traffic report through
 * the CommuteHelper that CommuteService attaches after retrieval.
 */
using System;
using System.Threading.Tasks;

namespace Alrovia.Service.Commute
{
    public class CommuteSetting
    {
        public Int32 Id
        {
            get;
            set;
        }

        public CommuteType Type
        {
            get;
            set;
        }

        public Boolean IsActive
        {
            get;
            set;
        }

        public WeeklyFrequency Frequency
        {
            get;
            set;
        }

        public DateTime DeliveryTime
        {
            get;
            set;
        }

        internal CommuteHelper _commuteHelper
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults are id 0, HomeToWork, inactive, no days selected, a DeliveryTime of
        /// DateTime.MinValue, and no helper.
        /// </summary>
        public CommuteSetting()
        {
            Id = 0;

            Type = CommuteType.HomeToWork;

            IsActive = false;

            Frequency = new WeeklyFrequency();

            DeliveryTime = DateTime.MinValue;

            _commuteHelper = null;
        }

        /// <summary>
        /// Without an attached helper, the task completes unsuccessfully and makes no request.
        /// Otherwise it requests the summary for this setting's Id and succeeds only when a report
        /// comes back.
        /// </summary>
        public Task<CommuteReportResult> GetCurrentReportAsync()
        {
            Task<CommuteReportResult> task = new Task<CommuteReportResult>(() =>
            {
                CommuteReportResult result = new CommuteReportResult();

                result.IsSuccessful = false;
                if (_commuteHelper == null)
                {
                    return result;
                }

                CommuteReport report = _commuteHelper.GetAlertSummary(this);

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
