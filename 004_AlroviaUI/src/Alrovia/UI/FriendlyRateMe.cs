/*
 * Decides when to invite the user to rate the app, keeping a launch counter and two blocking flags
 * in isolated storage settings. The constructor reads the stored count, adds one for the current
 * launch, and reads the finished and weak-GPS flags. IsNeedShowRateMe then evaluates these values
 * and writes them back, which is how the incremented count gets persisted. The invitation is due
 * only on the 5th, 15th and 30th counted launch while neither flag is set. The Handle and Set
 * methods write a flag straight to storage and flush it.
 */
using System;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using Alrovia.Service;

using Microsoft.Phone.Tasks;

namespace Alrovia.UI
{
	public class FriendlyRateMe
	{
	    /// <summary>
	    /// Launch counts on which the invitation is offered; with a stored count of 4 the instance
	    /// holds 5 and qualifies, while 6 or 16 do not.
	    /// </summary>
	    private const int ShowRateMeFirstTime = 5;
	    private const int ShowRateMeSecondTime = 15;
	    private const int ShowRateMeThirdTime = 30;
	    #region singleton
		private static FriendlyRateMe _default;
		/// <summary>
		/// Created lazily on first access, so the launch count is read and incremented when Default
		/// is first used in the process.
		/// </summary>
		public static FriendlyRateMe Default {
			get {
				if (_default == null)
					_default = new FriendlyRateMe ();
				return _default;
			}
		}

        public static bool ISFillFeedback { get; set; }
		/// <summary>
		/// Reads the settings store on every get; TryGetValue leaves the field false when the key
		/// is missing, so it is reset to true, making friendly the default.
		/// </summary>
		public bool IsFriendly {
			get {
				IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
				if (!settings.TryGetValue ("KEY_IS_FRIENDLY", out _isFriendly)) {
					_isFriendly = true;
				}
				return _isFriendly;
			}
			set {
				_isFriendly = value;
				UIHelper.AddObjectToIsolatedCache ("KEY_IS_FRIENDLY", _isFriendly);
			}
		}

		private bool _isFriendly = true;
		#endregion
        #region propertyies
        private int _currentLaunchAppTimes;
        private String _lastLaunchAppVersion;

        private bool _isNeedShowRateMe;
        private bool _isRateMeFinished;
        private bool _isGpsWaked;
        #endregion

	    public FriendlyRateMe ()
		{
		    LoadRateMeCondition();
		}
        /// <summary>
        /// Has a side effect: besides computing the answer, it persists the counter and both flags,
        /// so the launch count advances in storage only once this method runs.
        /// </summary>
        public bool IsNeedShowRateMe()
        {
            CheckRateMeCondition();
            SaveRateMeCondition();
            return _isNeedShowRateMe;
        }

        public void HandleRateMeNow()
        {
            MarketplaceReviewTask reviewTask = new MarketplaceReviewTask();
            reviewTask.Show();
            SetRateMeFinished();
        }

        public void HandleRateMeFeedback()
        {
            SetRateMeFinished();
        }

        public void HandleGPSWeake()
        {
            SetGPSWeakeOccured();
        }

        public void HandleDoNotAskMe()
        {
            SetRateMeFinished();
        }

        /// <summary>
        /// Stores the finished flag and flushes settings; LoadRateMeCondition reads this key when
        /// an instance is built.
        /// </summary>
        public void SetRateMeFinished()
        {
            UIHelper.AddObjectToIsolatedCache("KEY_NAVIGATION_RATE_ME_FINISHED", true);
            UIHelper.SaveIsolatedStorageSettings();
        }

        public void SetErrorOccured()
        {
            UIHelper.AddObjectToIsolatedCache("KEY_IS_ERROR_OCCURED", true);
            UIHelper.SaveIsolatedStorageSettings();
        }

        public void SetGPSWeakeOccured()
        {
            UIHelper.AddObjectToIsolatedCache("KEY_IS_GPS_WEAKED", true);
            UIHelper.SaveIsolatedStorageSettings();
        }

        private int LoadLauchTime()
        {
            int launchTimes = UIHelper.ReadObjectFromIsolatedCache<int>("KEY_LAUNCH_APP_TIMES");
            return launchTimes;
        }

        private bool IsNewAppVersion()
        {
            bool isNewVersion = false;
            String appCurrentVersion = AlroviaService.ProductInfo.ProductVersion;
            if(_lastLaunchAppVersion != null && !_lastLaunchAppVersion.Equals(appCurrentVersion))
            {
                isNewVersion = true;
            }
            return isNewVersion;
        }

        #region rate me inviter
        
        private void LoadRateMeCondition()
        {
            _currentLaunchAppTimes = this.LoadLauchTime() + 1;
            _isRateMeFinished = UIHelper.ReadObjectFromIsolatedCache<bool>("KEY_NAVIGATION_RATE_ME_FINISHED");
            _isGpsWaked = UIHelper.ReadObjectFromIsolatedCache<bool>("KEY_IS_GPS_WEAKED");
        }

        private void ResetRateMeCondition()
        {
            _currentLaunchAppTimes = 1;
            _isRateMeFinished = false;
            _isGpsWaked = false;
        }
        private void SaveRateMeCondition()
        {
            UIHelper.AddObjectToIsolatedCache("KEY_NAVIGATION_RATE_ME_FINISHED", _isRateMeFinished);
            UIHelper.AddObjectToIsolatedCache("KEY_IS_GPS_WEAKED", _isGpsWaked);
            UIHelper.AddObjectToIsolatedCache("KEY_LAUNCH_APP_TIMES", _currentLaunchAppTimes);
            UIHelper.SaveIsolatedStorageSettings();
        }

	    /// <summary>
	    /// Either flag blocks the invitation whatever the count; only exact matches qualify, so no
	    /// launch after the 30th ever qualifies again.
	    /// </summary>
	    private bool CheckRateMeCondition()
	    {
            if(!_isRateMeFinished  && !_isGpsWaked)
            {
                if(_currentLaunchAppTimes == ShowRateMeFirstTime || _currentLaunchAppTimes == ShowRateMeSecondTime || _currentLaunchAppTimes == ShowRateMeThirdTime)
                {
                    this._isNeedShowRateMe = true;
                }
                else
                {
                    this._isNeedShowRateMe = false;
                }
            }
            else
            {
                this._isNeedShowRateMe = false;
            }
            return _isNeedShowRateMe;
        }
	    #endregion
        
	}
}
