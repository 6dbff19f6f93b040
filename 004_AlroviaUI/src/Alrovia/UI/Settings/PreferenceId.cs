using Alrovia.Service.User;

namespace Alrovia.UI.Settings
{
    /// <summary>
    /// Ids of the settings rows the settings pages handle themselves (the service's PreferenceItemId ids)
    /// </summary>
    public class PreferenceId
    {
        public const int HOME_ADDRESS = PreferenceItemId.prefHomeAddressId;
        public const int WORK_ADDRESS = PreferenceItemId.prefWorkAddressId;
        public const int CAR_ICON = PreferenceItemId.prefCarIconId;
        public const int MAP_TYPE = PreferenceItemId.prefMapStyleId;
        public const int ABOUT = PreferenceItemId.prefAboutId;
        public const int SEND_FEEDBACK = PreferenceItemId.prefFeedback;
        public const int DIAGNOSTIC_TOOLS = PreferenceItemId.prefDiagnosticId;
        public const int SUPPORT_AND_INFORMATION = PreferenceItemId.prefHelpId;
        public const int GLOBAL_LOG_IN_ENTRANCE_EXIST = PreferenceItemId.prefGlobalLoginEntranceId;
        /// <summary>
        /// a client row (after the service's 4.5 ids) opening a web page in the browser (SettingsViewModel.GetBrowerUrl)
        /// </summary>
        public const int SKINS_FOR_DRIVER_AND_ZOOM_LEVELS = 20212;
    }
}
