using System;
using Microsoft.Phone.Tasks;
using Alrovia.Foundation.Primitives;

namespace Alrovia.Service.Addressing
{
    /// <summary>
    /// Lets the user pick an address from the phone's contacts (the phone's address chooser).
    /// </summary>
    public class ContactsService
    {
        private bool _isCancelled;

        public event EventHandler SelectAddressCompleted;

        public Address UserSelectedAddress { get; private set; }

        public ContactsService()
        {
            _isCancelled = false;
            UserSelectedAddress = null;
        }

        /// <summary>
        /// Opens the phone's address chooser; SelectAddressCompleted is raised when the user chose an address.
        /// </summary>
        public void SelectAddressFromContacts()
        {
            _isCancelled = false;
            AddressChooserTask chooser = new AddressChooserTask();
            chooser.Completed += OnAddressChooser_Completed;
            chooser.Show();
        }

        /// <summary>
        /// The caller no longer waits for the chosen address.
        /// </summary>
        public void CancelValideAddress()
        {
            _isCancelled = true;
        }

        private void OnAddressChooser_Completed(object sender, AddressResult e)
        {
            if (e.TaskResult == TaskResult.OK && !_isCancelled && !String.IsNullOrEmpty(e.Address))
            {
                UserSelectedAddress = ParseContactAddress(e.Address);
                if (SelectAddressCompleted != null)
                {
                    SelectAddressCompleted(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A contact's address comes as lines: street, "city, state zip", country.
        /// </summary>
        private static Address ParseContactAddress(string text)
        {
            Address address = new Address();
            string[] lines = text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length > 0)
            {
                address.Street = lines[0].Trim();
            }
            if (lines.Length > 1)
            {
                string[] cityAndRest = lines[1].Split(',');
                address.City = cityAndRest[0].Trim();
                if (cityAndRest.Length > 1)
                {
                    string[] stateAndZip = cityAndRest[1].Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (stateAndZip.Length > 0)
                    {
                        address.State = stateAndZip[0];
                    }
                    if (stateAndZip.Length > 1)
                    {
                        address.Zip = stateAndZip[1];
                    }
                }
            }
            if (lines.Length > 2)
            {
                address.Country = lines[2].Trim();
            }
            return address;
        }
    }
}
