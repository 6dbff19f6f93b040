using Alrovia.UI.Controls;

namespace Alrovia.UI.Common
{
    /// <summary>
    /// Ids of the message popups whose buttons a page answers to
    /// </summary>
    public enum PopupButtonDefine
    {
        /// <summary>
        /// The OK of the confirmation asked before the shared contacts are deleted
        /// </summary>
        Button_OK_ID = CustomMessagePopupID.DELETE_SHAREDADDRESS_CONFIRM,
    }
}
