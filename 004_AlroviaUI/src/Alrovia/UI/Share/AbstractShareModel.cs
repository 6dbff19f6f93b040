/*
 * Base for share models. The constructor starts an empty target list and loads recent contacts
 * through the subclass hook GetRecentContacts. Subclasses supply saving, sharing, removing and
 * event logging. SelectAddrFromContacts opens the phone number chooser. When the user picks a
 * number, the handler trims it, wraps it in a checked ContactItem, raises NewContactItemAdded and
 * logs the pick.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Phone.Tasks;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Share;

namespace Alrovia.UI.Share
{
    public abstract class AbstractShareModel
    {
        #region Private Properties

        /// <summary>
        /// Longer numbers keep only their last 16 characters; for example, a 20-character number
        /// drops its first 4.
        /// </summary>
        private const int MAXPHONENUMBERLENGTH = 16;

        #endregion

        #region Public Properties

        public event EventHandler<ContactItem> NewContactItemAdded;
        public List<ContactItem> RecentContacts { get; set; }
        public List<string> ShareContactsTarget { get; set; }

        #endregion

        #region Constructors and Destructor

        public AbstractShareModel()
        {
            this.ShareContactsTarget = new List<string>();
            // This virtual call runs from the base constructor, so a subclass override runs before
            // the subclass constructor body and cannot rely on fields set there.
            this.RecentContacts = GetRecentContacts();            
        }

        #endregion

        #region Abstract Methods

        protected abstract List<ContactItem> GetRecentContacts();

        public abstract void SaveRecentContacts(ObservableCollection<ContactItem> contacts);

        public abstract Task<AsyncOperationResult> ShareAsync();

        public abstract void RemoveRecentContact(ContactItem item);

        public abstract void LogKontagentEvent(ShareKontagentType type);

        #endregion

        #region Public Methods

        public void SelectAddrFromContacts() 
        {
            // If Show throws InvalidOperationException, the method returns without opening the
            // chooser and no event is raised.
            try
            {
                PhoneNumberChooserTask phoneNumberChooser = new PhoneNumberChooserTask();
                // Each call creates a new chooser and a new handler subscription.
                phoneNumberChooser.Completed += OnPhoneNumberChooserCompleted;
                phoneNumberChooser.Show();
            }
            catch (InvalidOperationException)
            {
            }           
        }

        #region Event Handle
        private void OnPhoneNumberChooserCompleted(object sender, PhoneNumberResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                string phoneNumberStr = string.Empty;
                if (e.PhoneNumber.Length > MAXPHONENUMBERLENGTH)
                {
                    phoneNumberStr = e.PhoneNumber.Substring(e.PhoneNumber.Length - MAXPHONENUMBERLENGTH);
                }
                else
                {
                    phoneNumberStr = e.PhoneNumber;

                }
                // ContactInfo is the display name, a space, then the trimmed number; the item
                // starts checked.
                ContactItem contactItem = new ContactItem { IsChecked = true, ContactInfo = e.DisplayName + " " + phoneNumberStr, PhoneNumber = phoneNumberStr };

                if (NewContactItemAdded != null)
                {
                    NewContactItemAdded(this, contactItem);
                }

                LogKontagentEvent(ShareKontagentType.PickAContact);
            }
        }
        #endregion

        #endregion
    }
}
