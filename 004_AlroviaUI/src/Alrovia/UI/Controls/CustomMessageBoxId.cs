namespace Alrovia.UI.Controls
{
    /// <summary>
    /// Ids of the message boxes the address entry pages show (the same ids as CustomMessagePopupID)
    /// </summary>
    public enum CustomMessageBoxId
    {
        /// <summary>
        /// Ask whether to save the changed home/work address (CustomMessagePopupID.SAVE_USERINFO_ID)
        /// </summary>
        SaveChangesMsgBoxId = CustomMessagePopupID.SAVE_USERINFO_ID
    }
}
