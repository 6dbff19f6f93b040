/*
 * Wraps a CommuteService for the commute page and holds the two settings that the page copies to
 * and from the session.
 */
using System;
using System.Threading.Tasks;
using Alrovia.Service.Commute;
using Alrovia.UI.Application;

namespace Alrovia.UI.Commute
{
    public class CommuteAlertViewModel : ViewModel
    {
        #region field
        private CommuteService service;
        #endregion

        #region Propertity
        public CommuteSetting HomeToWork { get; set; }

        public CommuteSetting WorkToHome { get; set; }
        #endregion

        #region constructors
        public CommuteAlertViewModel()
        {
            this.service = new CommuteService();
            this.HomeToWork = new CommuteSetting();
            this.WorkToHome = new CommuteSetting();
        }
        #endregion

        #region methods
        /// <summary>
        /// Fetches through the service and takes each returned setting only when it is not null, so
        /// a missing one keeps the empty CommuteSetting created in the constructor.
        /// </summary>
        public async Task RetrieveSettingsAsync()
        {
            await this.service.RetrieveSettingsAsync();
            if (this.service.HomeToWork != null)
            {
                this.HomeToWork = this.service.HomeToWork;
            }
            if (this.service.WorkToHome != null)
            {
                this.WorkToHome = this.service.WorkToHome;
            }
        }

        /// <summary>
        /// No settings are passed to the service here; what gets saved is left to the service.
        /// </summary>
        public async Task SaveCommuteAlert()
        {
            await this.service.SaveSettingsAsync();
        }
        #endregion
    }
}
