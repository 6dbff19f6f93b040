/*
 * Supplies the ETA-sharing behaviour of the shared share model. Stored recipients become contact
 * items, and checked contacts are written back as recipients. ShareAsync builds an SMS holding the
 * ETA and an on-my-way link, and the model logs analytics events for share actions. The POI,
 * cached link, ETA and link callback all come from ShareSession.Current. Recipient is the stored
 * entry: its equality and hash use only the phone number, and its ordering puts the highest Count
 * first, then the newest TimeTicks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Share;
using Microsoft.Phone.Controls;

namespace Alrovia.UI.Share
{
    /// <summary>
    /// Share ETA Model
    /// </summary>
    public class ShareETAModel : AbstractShareModel
    {
        #region Override methods
        protected override List<ContactItem> GetRecentContacts()
        {
            //Get recent recipients
            var recipients = RecipientManager.GetInstance().GetRecipients();
            // Each recipient maps to one contact item, with Phone as the number and Name as the
            // display text, in the order the manager returns them.
            var items = new List<ContactItem>();
            foreach (Recipient recipient in recipients)
            {
                var itemRecipient = new ContactItem();
                itemRecipient.PhoneNumber = recipient.Phone;
                itemRecipient.ContactInfo = recipient.Name;
                items.Add(itemRecipient);
            }
            return items;
        }

        public override void SaveRecentContacts(ObservableCollection<ContactItem> contacts)
        {
            var checks = contacts.Where(contactItem => contactItem.IsChecked);
            // Where never yields null, so this block runs even when nothing is checked; Save is
            // then called with no additions.
            if (checks != null || checks.Count() > 0)
            {
                foreach (ContactItem item in checks)
                {
                    var recipient = new Recipient();
                    recipient.Phone = item.PhoneNumber;
                    recipient.Name = item.ContactInfo;
                    RecipientManager.GetInstance().AddRecipient(recipient);
                }
                // Save runs once after every checked contact has been added, rather than once per
                // contact.
                RecipientManager.GetInstance().Save();
            }
        }

        public override async Task<AsyncOperationResult> ShareAsync()
        {
            var result = new AsyncOperationResult();
            // The result stays unsuccessful unless a link is available and the SMS composer has
            // been shown.
            result.IsSuccessful = false;

            var poi = ShareSession.Current.SharingPOI;
            var link = ShareSession.Current.OnMyWayLink;
            //Generate link
            if (string.IsNullOrEmpty(link))
            {
                // A link is fetched only when the session has none. The callback receives whatever
                // came back, even an empty value, before the check below.
                link = await ShareService.GetOnMyWayLinkAsync(poi);
                if (ShareSession.Current.OnShareFinished != null)
                {
                    ShareSession.Current.OnShareFinished(link);
                }
            }

            // With no link, no message is built and the unsuccessful result is returned.
            if (!string.IsNullOrEmpty(link))
            {
                long id = -1;
                
                var message = new StringBuilder();
                // An Identity that parses as a long selects the POI template with name, second
                // address line and ETA. Any other Identity selects the address-only template.
                if (long.TryParse(poi.Identity, out id) /*non local point*/ )
                {
                    message.AppendFormat(StringResource.GetString("IDS_ETA_POI_TEMPLATE"),
                                        poi.Name,
                                        poi.Address.FormatSecondLine(false),
                                        ShareSession.Current.ETA);
                }
                else
                {
                    message.AppendFormat(StringResource.GetString("IDS_ETA_ADDRESS_TEMPLATE"),
                                        poi.Address.FormatAddress(false),
                                        ShareSession.Current.ETA);
                }
                
                //Share message
                message.AppendFormat(StringResource.GetString("IDS_ONMYWAY_TEMPALTE"), link);
                var sms = new Microsoft.Phone.Tasks.SmsComposeTask();
                // The templates mark line breaks with '#', so every '#' in the assembled text
                // becomes a newline, including any inside the POI name or address.
                sms.Body = message.Replace("#", "\n").ToString();
                if (ShareContactsTarget != null && ShareContactsTarget.Count > 0)
                {
                    // Targets are joined with ';' only when present; otherwise the composer opens
                    // with no recipients filled in.
                    sms.To = string.Join(";", ShareContactsTarget);
                }
                sms.Show();
                // Success means the composer was shown, not that the message was sent.
                result.IsSuccessful = true;
            }
            return result;
        }

        public override void RemoveRecentContact(ContactItem item)
        {
            // Equals and GetHashCode below compare Phone alone, so a probe carrying just the phone
            // identifies the recipient wherever those are used for matching.
            RecipientManager.GetInstance().RemoveRecipient(new Recipient() { Phone = item.PhoneNumber });
        }

        public override void LogKontagentEvent(ShareKontagentType type)
        {
            // Each known action logs one event under the ShareETA category with a count of 1. Any
            // other value logs nothing.
            switch (type)
            {
                case ShareKontagentType.SelectFromContacts:
                    KontagentLib.Kontagent.CustomEvent("ShareETA_Contacts_Clicked", "ShareETA", 1);
                    break;
                case ShareKontagentType.EnterPhoneNumber:
                    KontagentLib.Kontagent.CustomEvent("ShareETA_Phone_Clicked", "ShareETA", 1);
                    break;
                case ShareKontagentType.SendShare:
                    KontagentLib.Kontagent.CustomEvent("ShareETA_Share_Clicked", "ShareETA", 1);
                    break;
                case ShareKontagentType.ShareETACancelled:
                    KontagentLib.Kontagent.CustomEvent("ShareETA_Cancel_Clicked", "ShareETA", 1);
                    break;
                default:
                    break;
            }

        }

        #endregion
    }

    /// <summary>
    /// Represents Recipient
    /// </summary>
    public class Recipient : IComparable<Recipient>
    {
        /// <summary>
        /// Get or set count
        /// </summary>
        public int Count
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set phone number
        /// </summary>
        public string Phone
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set recipient name
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set phone number type
        /// </summary>
        public string PhoneType
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set share time
        /// </summary>
        public long TimeTicks
        {
            get;
            set;
        }

        #region IComparable<Recipient> Members

        /// <summary>
        /// Compare recipient with other recipient
        /// </summary>
        /// <param name="other">other recipient</param>
        /// <returns>Compare result </returns>
        public int CompareTo(Recipient other)
        {
            // Sorting puts the larger Count first: this.Count 5 against other.Count 3 gives -2, so
            // this recipient comes earlier.
            int result = other.Count - Count;
            if (result == 0)
            {
                // On equal counts, reversing the comparison puts the larger TimeTicks first, so
                // the more recent share leads.
                result = other.TimeTicks.CompareTo(TimeTicks);
            }
            if (result == 0)
            {
                // Name is the last tie-breaker and sorts in ascending order.
                result = Name.CompareTo(other.Name);
            }
            return result;
        }

        #endregion

        #region Override methods

        /// <summary>
        ///  Verifies whether the currect recipient is equal to target object
        /// </summary>
        /// <param name="obj">target object</param>
        /// <returns>True mean are equal,False mean are not equal</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Recipient))
            {
                return false;
            }
            // Two recipients are equal when their phones match, regardless of name, count or time.
            return Phone.Equals((obj as Recipient).Phone);
        }

        /// <summary>
        /// Override hasn code method
        /// </summary>
        /// <returns>Hashcode of phone number</returns>
        public override int GetHashCode()
        {            
            // Hashing on Phone alone keeps the hash in step with Equals.
            return Phone.GetHashCode();
        }

        public override string ToString()
        {
            // Yields "Name Phone" when a name is set, and otherwise the phone alone.
            if (!string.IsNullOrEmpty(Name))
            {
                return Name + " " + Phone;
            }
            return Phone;
        }
        #endregion

    }
}
