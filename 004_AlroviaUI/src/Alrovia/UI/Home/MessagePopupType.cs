using Alrovia.UI.Controls;

namespace Alrovia.UI.Home
{
    /// <summary>
    /// Ids of the message popups the home page shows (the same numbers the other home page uses)
    /// </summary>
    public enum MessagePopupType
    {
        PushNotificationConfirmationPopup = CustomMessageBoxEx.PUSH_NOTIFICATION_CONFIRM_ID,
        MapUpgradeConfirmationPopup = 23,
        MapInvalidPopup = 24,
        NoGeocoderResultPopup = 25,
    }
}
