/*
 * Backs the share page: it picks a share model from the current session's share type, lists share
 * methods and recent contacts, and turns the user's checked contacts into the model's target
 * numbers. New contacts arrive from the model's event or from a typed number; both paths first
 * look for the same phone number in the list and either check the existing entry or report a
 * duplicate, and only otherwise insert at the top. Call GetContactList before ShareAsync so the
 * model sees the current selection, and SaveRecentContacts to persist the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

using Microsoft.Phone.Controls;

using Alrovia.Service;
using Alrovia.UI.Application;

namespace Alrovia.UI.Share
{
    public class ShareViewModel : ViewModel
    {
        /// <summary>
        /// Upper bound on the recent-contacts list, kept by AddNewItem2List.
        /// </summary>
        private const int IMAX_CONTACTS_NUMBER = 20;
        private const int IMAX_SHARE_CONTACTS_NUMBER = 5;
        private AbstractShareModel _model;
        public event EventHandler InputNumberStarted;

        public ObservableCollection<ContactItem> ContactItems
        {
            get;
            set;
        }

        public ObservableCollection<ShareWayItem> ShareWayItems
        {
            get;
            set;
        }

        /// <summary>
        /// Exposes the model's own target list, which GetContactList rewrites.
        /// </summary>
        public List<string> ContactList
        {
            get { return _model.ShareContactsTarget; }
        }


        public ShareViewModel()
        {
            // Reads ShareSession.Current, so a ShareSession must already exist; any type other
            // than ShareETA gets the address model.
            if (ShareSession.Current.ShareType == ShareType.ShareETA)
            {
                _model = new ShareETAModel();
            }
            else
            {
                _model = new ShareAddressModel();
            }
            // Subscribed before the list is built, so contacts added by the model land in
            // ContactItems.
            _model.NewContactItemAdded += OnNewContactItemAdded;
            
            ConstructItems();
        }

        public void ConstructItems()
        {
			this.ShareWayItems = new ObservableCollection<ShareWayItem>();

            // Order matters: OnSelectShareWay maps index 0 to the contacts entry and index 1 to
            // manual number entry.
            this.ShareWayItems.Add(new ShareWayItem() { ImageSource = new Uri("/Assets/Images/share_addr_contact.png", UriKind.Relative), DisplayText = StringResource.GetString("IDS_SELECT_FROM_CONTACTS") });
            this.ShareWayItems.Add(new ShareWayItem() { ImageSource = new Uri("/Assets/Images/share_addr_number.png", UriKind.Relative), DisplayText = StringResource.GetString("IDS_ENTER_PHONENUMBER") });


            // Recent contacts
            this.ContactItems = new ObservableCollection<ContactItem>();
            for (int i = 0; i < _model.RecentContacts.Count; i++)
            {
                this.ContactItems.Add(_model.RecentContacts[i]);
            }
        }

        public void OnSelectShareWay(int index)
        {
            // Any other index logs the Default type, so a log call happens for every selection.
            ShareKontagentType type = ShareKontagentType.Default;
            switch (index)
            {
                case 0:
                    _model.SelectAddrFromContacts();
                    type = ShareKontagentType.SelectFromContacts;
                    break;
                case 1:
                    this.InputNumber();
                    type = ShareKontagentType.EnterPhoneNumber;
                    break;
                default:
                    break;
            }
            this.LogKontagentEvent(type);
        }

        public void InputNumber()
        {
            if (this.InputNumberStarted != null)
            {
                // The page handles this event, so with no subscriber selecting manual entry does
                // nothing but log.
                this.InputNumberStarted(this, null);
            }
        }

        public void GetContactList()
        {
            // Clears first so unchecking a contact removes it from a previous selection.
            _model.ShareContactsTarget.Clear();
            for (int i = 0; i < this.ContactItems.Count; i++)
            {
                if (this.ContactItems[i].IsChecked == true)
                {
                    string number = this.ContactItems[i].PhoneNumber;
                    _model.ShareContactsTarget.Add(number);
                }
            }
        }

        public async Task<AsyncOperationResult> ShareAsync()
        {
            return await _model.ShareAsync();
        }

        public void OnNewContactItemAdded(object sender, ContactItem e)
        {
            // A number already in the list is never added twice: if it is checked the user sees a
            // duplicate error, otherwise it just becomes checked.
            if (ContactItems.Count > 0)
            {
                for (int i = 0; i < this.ContactItems.Count; i++)
                {
                    if (e.PhoneNumber.CompareTo(this.ContactItems[i].PhoneNumber) == 0)
                    {
						if(this.ContactItems[i].IsChecked)
						{ 
							PhoneApplicationFrame root = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
							AlroviaPhonePage page = root.Content as AlroviaPhonePage;
							page.ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_DUPLICATE_CONTACTS"), StringResource.GetString("IDS_ERROR"));
							return;
						}
						else
						{
							this.ContactItems[i].IsChecked = true;
							return;
						}
                    }
                }
            }
            AddNewItem2List(e);
        }

        public void AddNewPhoneNumber(string newNumber, AlroviaPhonePage page)
        {
            // Empty input shows an error popup instead of adding anything.
            if (newNumber == null ||
                newNumber.Length == 0)
            {
                page.ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_NO_INPUT"), StringResource.GetString("IDS_ERROR"));
                return;
            }

            string shownumber = string.Empty;
            if (newNumber != null && newNumber.Length > 0)
            {
                // Comparison below uses this formatted value, so stored numbers must be in the
                // same display format to be found as duplicates.
                shownumber = PhoneNumberFormatter.ToUSADisplayFormat(newNumber);
            }

            if (ContactItems.Count > 0)
            {
                for (int i = 0; i < this.ContactItems.Count; i++)
                {
                    if (shownumber.CompareTo(this.ContactItems[i].PhoneNumber) == 0)
                    {
						if(this.ContactItems[i].IsChecked)
						{
							page.ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_DUPLICATE_CONTACTS"), StringResource.GetString("IDS_ERROR"));
							return;
						}
						else
						{
							this.ContactItems[i].IsChecked = true;
							return;
						}
                    }
                }
            }

			// The formatted number fills both the shown text and the number, and the new entry
			// starts checked so it is included in the next share.
			if(shownumber.Length > 0)
			{
				ContactItem item = new ContactItem();
				item.IsChecked = true;
				item.ContactInfo = shownumber;
				item.PhoneNumber = shownumber;
				AddNewItem2List(item);
			}
        }

        private void AddNewItem2List(ContactItem item)
        {
            // When the list holds exactly 20, the last entry (index 19) is dropped before
            // inserting at the front, e.g. 20 items become 19 then 20 again with the new one
            // first.
            if (IMAX_CONTACTS_NUMBER == this.ContactItems.Count)
            {
                this.ContactItems.Remove(this.ContactItems[IMAX_CONTACTS_NUMBER - 1]);
            }
            this.ContactItems.Insert(0, item);
        }

        public void SaveRecentContacts()
        {
            _model.SaveRecentContacts(ContactItems);
        }

        public void DeleteSelectedContactItems()
        {
            // Removal works from a copy because removing from ContactItems while enumerating it
            // would break the enumeration.
            ObservableCollection<ContactItem> tobedeleteItems = new ObservableCollection<ContactItem>();
            foreach (ContactItem obj in this.ContactItems)
            {
                tobedeleteItems.Add(obj);
            }
            if (tobedeleteItems.Count > 0)
            {
                foreach (ContactItem obj in tobedeleteItems)
                {
                    if (obj.IsChecked)
                    {
                        this.ContactItems.Remove(obj);
                        // Also removes the contact from the model's recent contacts, not just from
                        // the screen.
                        _model.RemoveRecentContact(obj);
                    }
                }
            }

        }

        public void LogKontagentEvent(ShareKontagentType type)
        {
            _model.LogKontagentEvent(type);
        }
    }
}
