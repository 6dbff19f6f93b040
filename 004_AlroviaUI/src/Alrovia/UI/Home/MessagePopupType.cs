using Alrovia.UI.Controls;

namespace Alrovia.UI.Home
{
    /// <summary>
    /// The message popups of the home page, by their popup id
    /// </summary>
    public enum MessagePopupType
    {
        PushNotificationConfirmationPopup = CustomMessagePopupID.PUSH_NOTIFICATION_CONFIRM_ID,
        MapUpgradeConfirmationPopup = CustomMessagePopupID.MAP_UPGRADE_AVAILABLE_ID,
        MapInvalidPopup = CustomMessagePopupID.MAP_INVALID_ID,
        NoGeocoderResultPopup = 30
    }
}
