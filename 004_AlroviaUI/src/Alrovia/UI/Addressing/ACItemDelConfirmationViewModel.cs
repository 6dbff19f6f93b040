/*
 * Supplies the text for a delete confirmation box about a saved location. The constructor picks
 * the title from the mode, using a favorite-specific message in Favorite mode and a general one
 * otherwise. When the object passed is a SyncableItem, it fills the name, street and a city/state
 * line from the POI the item carries. For any other object, the name and address properties stay
 * null.
 */
using Alrovia.UI.Application;

namespace Alrovia.UI.Addressing
{
    using Alrovia.Foundation.Primitives;
    using Alrovia.Service.User;

    public class ACItemDelConfirmationViewModel : ViewModel
    {
        private string _title;

        private string _name;

        private string _street;

        private string _cityState;

        public string Title
        {
            get
            {
                return this._title;
            }

            set
            {
                this._title = value;
                this.OnPropertyChanged("Title");
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                this._name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public string Street
        {
            get
            {
                return this._street;
            }

            set
            {
                this._street = value;
                this.OnPropertyChanged("Street");
            }
        }

        public string CityState
        {
            get
            {
                return this._cityState;
            }

            set
            {
                this._cityState = value;
                this.OnPropertyChanged("CityState");
            }
        }

        public ACItemDelConfirmationViewModel(ACItemDelConfirmationMessageBox.Mode mode, object current)
        {
            Address address = null;

            SyncableItem item = null;

            this.Title = StringResource.GetString("IDS_MESSAGE_AC_CONFIRM_DELETE");

            // Only a non-null SyncableItem is read; its Content is cast with as, so it is expected
            // to be a POI.
            if (current != null && current is SyncableItem)
            {
                item = current as SyncableItem;

                Name = (item.Content as POI).Name;

                // An unnamed POI falls back to a name extracted from its address.
                if (Name.Length == 0)
                {
                    Name = AddressExtension.ExtractName((item.Content as POI).Address);
                }

                address = (item.Content as POI).Address;
            }

            if (ACItemDelConfirmationMessageBox.Mode.Favorite == mode)
            {
                this.Title = StringResource.GetString("IDS_MESSAGE_AC_CONFIRM_DELETE_FAVORITE");
            }

            // address is set only in the SyncableItem branch, so this check also means item is
            // non-null below.
            if (address != null)
            {
                this.Street = address.Street;

                this.CityState = AddressExtension.FormatSecondLine((item.Content as POI).Address, true);
            }
        }
    }
}
