/*
 * Shares a point of interest with phone contacts and keeps recently used contacts in the
 * application storage file Contact.bin. Loading unchecks every stored contact. Saving puts checked
 * contacts first and rewrites the file. ShareAsync takes the POI from the current ShareSession and
 * calls the share service only when there is a POI and at least one target; otherwise it returns
 * null. Share actions map to Kontagent custom event names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using KontagentLib;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Share;

namespace Alrovia.UI.Share
{
    public class ShareAddressModel : AbstractShareModel
    {
        #region Private Properties

        private const string SHARE_CONTACT_FILE = "Contact.bin";

        #endregion

        #region Protected Methods

        protected override List<ContactItem> GetRecentContacts()
        {
            // If ReadFile returns null, an empty list is used instead.
            List<ContactItem> recentContacts = StorageFolders.Application.ReadFile<List<ContactItem>>(SHARE_CONTACT_FILE) as List<ContactItem>;
            if(recentContacts==null)
            {
                recentContacts = new List<ContactItem>();
            }
            else
            {
                // Stored contacts are unchecked on load, so checked states saved from the last
                // share do not preselect anyone.
                for (int i = 0; i < recentContacts.Count; i++)
                {
                    recentContacts[i].IsChecked = false;
                }
            }
            return recentContacts;            
        }

        #endregion

        #region Public Methods

        public override void SaveRecentContacts(ObservableCollection<ContactItem> contacts)
        {
            List<ContactItem> newRecentContacts = new List<ContactItem>();
            // Each checked contact is inserted at the front, so checked contacts end up first in
            // reverse order, with unchecked ones after them in their original order. Example:
            // checked A, B, checked C, D becomes C, A, B, D.
            for (int i = 0; i < contacts.Count; i++)
            {
                if(contacts[i].IsChecked)
                {
                    newRecentContacts.Insert(0, contacts[i]);
                }
                else
                {
                    newRecentContacts.Add(contacts[i]);
                }
            }

            this.RecentContacts = newRecentContacts;
            // The whole list, unchecked contacts included, is written back, so the file keeps
            // every contact passed in.
            StorageFolders.Application.SaveFile<List<ContactItem>>(this.RecentContacts, SHARE_CONTACT_FILE);
        }

        #endregion

        #region Abtract Methods Implement

        public async override Task<AsyncOperationResult> ShareAsync()
        {
            AsyncOperationResult result = null;

            POI poi = null;
            // Either ShareSession.Current or its SharingPOI being null leaves poi null.
            if (ShareSession.Current != null)
            {
                if (ShareSession.Current.SharingPOI != null)
                {
                    poi = ShareSession.Current.SharingPOI;
                }
            }

            // With no POI or an empty ShareContactsTarget, no request is made and null is
            // returned, so callers check for null before reading the result.
            if (poi != null && this.ShareContactsTarget.Count > 0)
            {
                if(poi != null)
                {
                    result = await ShareService.SharePoiAsync(this.ShareContactsTarget, poi);
                }
            }

            return result;
        }

        public override void LogKontagentEvent(ShareKontagentType type)
        {
            switch (type)
            {
                case ShareKontagentType.SelectFromContacts:
                    {
                        Kontagent.CustomEvent("Select_From_Contacts_Clicked", "Share", 1);
                        break;
                    }
                case ShareKontagentType.PickAContact:
                    {
                        Kontagent.CustomEvent("Contact_Clicked", "Share", 1);
                        break;
                    }
                case ShareKontagentType.EnterPhoneNumber:
                    {
                        Kontagent.CustomEvent("Phone_Share_Clicked", "Share", 1);
                        break;
                    }
                case ShareKontagentType.PhoneNumberEntered:
                    {
                        Kontagent.CustomEvent("Phone_Number_Entered", "Share", 1);
                        break;
                    }
                case ShareKontagentType.SendShare:
                    {
                        Kontagent.CustomEvent("Share_Address_Submitted", "Share", 1);
                        break;
                    }
                case ShareKontagentType.CancelShareByPhone:
                    {
                        Kontagent.CustomEvent("Phone_Share_Cancelled", "Share", 1);
                        break;
                    }
                // Any other ShareKontagentType logs nothing.
                default:
                    return;
            }
        }

        /// <summary>
        /// Does nothing for this model; in this class, stored recent contacts change only through
        /// SaveRecentContacts.
        /// </summary>
        public override void RemoveRecentContact(ContactItem item)
        {
        }

        #endregion
    }
}
