namespace Alrovia.UI.Share
{
    /// <summary>
    /// One recipient in the share list: the text shown, the number sent to and whether it is chosen
    /// </summary>
    public class ContactItem
    {
        /// <summary>
        /// Only checked items are stored as recent recipients by SaveRecentContacts.
        /// </summary>
        public bool IsChecked { get; set; }
        public string ContactInfo { get; set; }
        public string PhoneNumber { get; set; }
    }
}
