using Alrovia.Service.User;

namespace Alrovia.UI.Settings
{
    /// <summary>
    /// Ids of the settings rows and groups the grouped settings page handles itself (the service's PreferenceItemId ids)
    /// </summary>
    public class SettingConfig
    {
        public const int PUSH_NOTIFICATION = PreferenceItemId.prefPushNotificationId;
        public const int LOCATION = PreferenceItemId.prefLocationId;
        public const int AUDIBLE_SPEED_WARNING = PreferenceItemId.prefSpeedAudibleWarning;
        /// <summary>
        /// the general group, which holds the lock screen switch
        /// </summary>
        public const int LOCK_SCREEN = PreferenceItemId.prefGeneralId;
        /// <summary>
        /// the alerts and warnings group
        /// </summary>
        public const int GROUP_NOTIFICATION = PreferenceItemId.prefAlertsAndWarningId;
        /// <summary>
        /// the voice (audio) settings
        /// </summary>
        public const int ADVANCED_VOLUME_CONTROL = PreferenceItemId.prefGroupAudio;
        public const int DISTANCE_UNIT = PreferenceItemId.prefDistanceUnitsId;
        public const int LANGUAGE = PreferenceItemId.prefLanguageId;
        public const int USER_NAME = PreferenceItemId.prefUserNameId;
        public const int REAL_NAME = PreferenceItemId.prefFullNameId;
        public const int EMAIL = PreferenceItemId.prefEmailId;
    }
}
