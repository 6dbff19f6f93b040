namespace Alrovia.UI.Controls
{
    /// <summary>
    /// Ids of the message popups the address lists show (the same ids as CustomMessagePopupID)
    /// </summary>
    public enum PopupMessageType
    {
        /// <summary>
        /// Confirm deleting all recent places (CustomMessagePopupID.FAVORREC_CONFIRM_DELETE_ID)
        /// </summary>
        DELETE_ALL_RECENT_PLACES = CustomMessagePopupID.FAVORREC_CONFIRM_DELETE_ID
    }
}
