/*
 * Backs a two-box address entry page: it sets the page titles, loads the address template for a
 * region and a city cache, builds suggestion rows as the user types, fills text boxes from an
 * Address, and tracks whether the user's input has changed. LoadRenderData sets the titles and
 * then starts the city cache load without waiting for it. UpdateSeggestionList later reads either
 * that cache or the user's recents and favorites. HandleGeoCodingAsync turns the field inputs into
 * an Address and geocodes it. The fill, record and compare methods all work on a dictionary keyed
 * by PhoneTextBox. IsCurrentChange matches boxes to the snapshot taken by RecordCurrentAddress by
 * position, so it relies on the dictionary enumerating in the same order both times.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Addressing;
using Alrovia.Service.User;
using Alrovia.UI.Application;

namespace Alrovia.UI.Addressing
{
    /// <summary>
    /// Pairs a template field with the text the user typed into it. BuildAddess picks which address
    /// part to set by looking at the field's Name.
    /// </summary>
    public class FieldInfo
    { 
        public ACE40TemplateField Field { get; set; }

        public string UserInputText { get; set; }
    }

    /// <summary>
    /// One row of the suggestion list: the formatted text shown, the Address it came from, and the
    /// text box it was built for, so that a chosen row can be routed back to that box.
    /// </summary>
    public class SuggestionInfo
    {
        public string AddressDetail { get; set; }

        public Address SuggestAddress { get; set; }

        public PhoneTextBox TextBox { get; set; }
    }

    /// <summary>
    /// Snapshot taken by RecordCurrentAddress: the address plus the text of each box, in dictionary
    /// enumeration order. IsCurrentChange compares the boxes against this list by index.
    /// </summary>
    public class ValidatedAddressInfo
    {
        public IList<string> filedContentsList { get; set; }

        public Address CurrentAddress { get; set; }
    }

    /// <summary>
    /// TwoBoxAddressViewModel is a type of ViewModel class and it is a bridge between views and models.
    /// This class is use to manage data for views.
    /// </summary>
    public class TwoBoxAddressViewModel : ViewModel
    {
        #region Constants
        /// <summary>
        /// FillField puts a comma and then this space between parts; the FIRSTLINE case uses the
        /// comma alone.
        /// </summary>
        private const string SPACEDE_COLLATOR = " ";
        private const string COMMADE_COLLATOR = ",";
        #endregion

        #region Properties
        private string _firstTitle = string.Empty;
        public string FirstTitle
        {
            get
            {
                return this._firstTitle;
            }

            set
            {
                this._firstTitle = value;
                this.OnPropertyChanged("FirstTitle");
            }
        }

        private string _secondTitle = string.Empty;
        public string SecondTitle
        {
            get
            {
                return this._secondTitle;
            }

            set
            {
                this._secondTitle = value;
                this.OnPropertyChanged("SecondTitle");
            }
        }

        /// <summary>
        /// When true, LoadRenderData uses the search title instead of the drive title, so it must
        /// be set before that call.
        /// </summary>
        public bool IsFromOneBoxSearch { get; set; }

        public ObservableCollection<SuggestionInfo> SuggestionList { get; set; }

        /// <summary>
        /// Starts empty and is replaced only when the service returns a non-null list. Until the
        /// async load finishes, ADDRESSCACHE suggestions come out empty.
        /// </summary>
        private IList<Address> cacheAddrList;

        private ValidatedAddressInfo _validatedAddress;
        
        /// <summary>
        /// Stays null until LoadACTemplateAsync succeeds. A later failed load keeps the previous
        /// value.
        /// </summary>
        public ACE40RegionTemplate AcTemplate 
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// The setter raises no change notification, and RecordCurrentAddress writes the backing
        /// field directly.
        /// </summary>
        public ValidatedAddressInfo ValidatedAddress
        {
            get
            {
                return _validatedAddress;
            }

            set
            {
                _validatedAddress = value;
            }
        }
        #endregion

        /// <summary>
        /// Both collections start empty, so the suggestion and data-source code never sees a null
        /// list.
        /// </summary>
        internal TwoBoxAddressViewModel()
        {
            this.SuggestionList = new ObservableCollection<SuggestionInfo>();
            this.cacheAddrList = new List<Address>();
            this.IsFromOneBoxSearch = false;
        }

        /// <summary>
        /// Sets the titles in order: the drive title first, the search title when
        /// IsFromOneBoxSearch is set, and then the mediator's non-empty page titles override either
        /// one. LoadCitiesCacheData is async void, so this method returns before the cache is
        /// filled.
        /// </summary>
        public void LoadRenderData()
        {
            this.FirstTitle = StringResource.GetString("IDS_AC_DRIVE_UPCASE");

            if (this.IsFromOneBoxSearch)
            {
                this.FirstTitle = StringResource.GetString("IDS_SEARCH").ToUpper();
            }

            this.SecondTitle = StringResource.GetString("IDS_ADDRESS");
            this.UpdateTitle();

            LoadCitiesCacheData();
        }

        /// <summary>
        /// A non-empty Title from the mediator replaces FirstTitle in upper case, and a non-empty
        /// SecondTitle replaces the second title as given. Both are read through Length, so they
        /// must be non-null whenever a mediator exists.
        /// </summary>
        private void UpdateTitle()
        {
            if (AddressSelectMediator.Current != null)
            {
                if (AddressSelectMediator.Current.CurrentPageInfo.Title.Length > 0)
                {
                    this.FirstTitle = AddressSelectMediator.Current.CurrentPageInfo.Title.ToUpper(); 
                }

                if (AddressSelectMediator.Current.CurrentPageInfo.SecondTitle.Length > 0)
                {
                    this.SecondTitle = AddressSelectMediator.Current.CurrentPageInfo.SecondTitle;
                }
            }
        }

        /// <summary>
        /// On failure, a generic message is filled in only if the service left the error message
        /// empty. On success, the region template keyed by GetCurrentRegion is kept in AcTemplate.
        /// The result is returned in both cases, so the caller decides how to show an error.
        /// </summary>
        public async Task<AcTemplateResult> LoadACTemplateAsync()
        {
            AddressingService service = new AddressingService();
            AcTemplateResult result = await service.GetAcTemplateAsync(false);

            // Assumes Error is non-null whenever IsSuccessful is false.
            if (!result.IsSuccessful && string.IsNullOrEmpty(result.Error.Message))
            {
                result.Error.Message = StringResource.GetString("IDS_ERROR_AC_TEMPLATE_FAILED");
            }

            if (result.IsSuccessful && null != result.AcTemplate)
            {
                AcTemplate = result.AcTemplate.Ace40RegionTemplate[this.GetCurrentRegion()];
            }

            return result;
        }

        /// <summary>
        /// The value starts at "US". A region preference of "0" maps to "US". A missing preference
        /// or any other value leaves the default unchanged.
        /// </summary>
        private string GetCurrentRegion()
        {
            string currentRegion = "US";

            if (null != Alrovia.Service.User.User.Current.Preferences)
            {
                PreferenceItem item = Alrovia.Service.User.User.Current.Preferences.GetPreferenceItem(PreferenceItemId.prefRegionId);
                if (null != item)
                {
                    string preferenceValue = item.CurrentValue;

                    if (preferenceValue == "0")
                    {
                        currentRegion = "US";
                    }
                }
            }
            
            return currentRegion;
        }

        /// <summary>
        /// Passes the last known location when a provider exists and null otherwise. A null result
        /// keeps the current cache.
        /// </summary>
        private async void LoadCitiesCacheData()
        {
            AddressingService service = new AddressingService();
            GeoCoordinate location = null;

            if (LocationProvider.Default != null)
            {
                location = LocationProvider.Default.LastKnown.Location;
            }

            IList<Address> newCacheAddrList = await service.GetCitiesCacheAsync(location);

            if (null != newCacheAddrList)
            {
                this.cacheAddrList = newCacheAddrList;
            }
        }

        /// <summary>
        /// Only the street and city inputs reach the geocoder (see BuildAddess); its result is
        /// returned as it comes.
        /// </summary>
        public async Task<GeocodingResult> HandleGeoCodingAsync(IList<FieldInfo> infoList)
        {
            Address address = BuildAddess(infoList);
            Geocoder geoCode = new Geocoder();
            GeocodingResult geoResult = await geoCode.GeoCodingAsync(address);

            return geoResult;
        }

        #region UpdateSeggestionList

        /// <summary>
        /// Rebuilds SuggestionList for one field. Each address from the field's source is
        /// formatted, and rows that format to an empty string are skipped. A row is kept when its
        /// text contains the typed text, ignoring case, and empty input keeps every row. Example:
        /// "spr" matches "Springfield, IL". A field with no data source leaves the list untouched.
        /// </summary>
        public void UpdateSeggestionList(ACE40TemplateField field, PhoneTextBox textBox)
        {
            string text = textBox.Text;

            if (field.AutoSuggestDataSource.Length > 0)
            {
                // Clearing first removes rows left from the previous keystroke.
                this.SuggestionList.Clear();
                IList<Address> addrList = this.GetDataSource(field.AutoSuggestDataSource);

                if (addrList != null)
                {
                    foreach (Address addr in addrList)
                    {
                        string addrDetail = this.FormatAddressWithSuggestionFormat(field.AutoSuggestFormat, addr);
                        if (addrDetail.Length > 0)
                        {
                            string addrContentsUpper = addrDetail.ToUpper();

                            if (text.Length == 0 || addrContentsUpper.Contains(text.ToUpper()))
                            {
                                // build a suggestion info
                                this.SuggestionList.Add(new SuggestionInfo() 
                                { 
                                    TextBox = textBox, 
                                    AddressDetail = addrDetail, 
                                    SuggestAddress = addr 
                                });
                            }
                        }
                    }
                }
            }
        }

        #region BuildAddess
        /// <summary>
        /// Field names are matched by substring, so "HOUSE_NUMBER,STREET" sets Street, and a name
        /// containing both words sets both parts. A later matching field overwrites an earlier one.
        /// When no city text was given, the street text is copied into City.
        /// </summary>
        private Address BuildAddess(IList<FieldInfo> infoList)
        {
            Address address = new Address();

            foreach (FieldInfo info in infoList)
            {
                if (info.Field.Name.Contains("STREET"))
                {
                    address.Street = info.UserInputText;
                }

                if (info.Field.Name.Contains("CITY"))
                {
                    address.City = info.UserInputText;
                }
            }

            if (address.City.Length == 0)
            {
                address.City = address.Street;
            }

            return address;
        }

        #endregion

        #region Get Auto Suggest Data Source

        /// <summary>
        /// The source name is compared ignoring case. Unknown and empty names give null, which
        /// UpdateSeggestionList treats as no suggestions. ADDRESSCACHE returns the cache list
        /// itself.
        /// </summary>
        private IList<Address> GetDataSource(string source)
        {
            IList<Address> addrList = null;

            if (source.Length > 0)
            {
                switch (source.ToUpper())
                {
                    case "RECENTANDFAV":
                        addrList = this.GetRecentAndFavoriteList();
                        break;
                    case "ADDRESSCACHE":
                        addrList = this.cacheAddrList;
                        break;
                    default:
                        break;
                }
            }

            return addrList;
        }

        /// <summary>
        /// Adds the recents first, then each favorite category's items in order, reading each
        /// item's content as a POI to get its address. It returns null rather than an empty list,
        /// which matches how GetDataSource reports no data.
        /// </summary>
        private IList<Address> GetRecentAndFavoriteList()
        {
            IList<Address> addrList = new List<Address>();

            if (addrList.Count == 0)
            {
                foreach (SyncableItem item in User.Current.Recents)
                {
                    addrList.Add((item.Content as POI).Address);
                }

                for (int i = 0; i < User.Current.Favorites.Count; i++)
                {
                    FavoriteCategory fc = User.Current.Favorites[i];
                    for (int j = 0; j < fc.Items.Count; j++)
                    {
                        addrList.Add((fc.Items[j].Content as POI).Address);
                    }
                }
            }

            if (addrList.Count == 0)
            {
                return null;
            }
            else
            {
                return addrList;
            }
        }
        #endregion

        #region Format Auto Suggestion

        /// <summary>
        /// The format is a pipe-separated list of tokens, trimmed and matched ignoring case, and it
        /// sets the output order. Example: "FirstLine|City|State" with "1 Main St", "Boise", "ID"
        /// gives "1 Main St, Boise, ID". LOCALITY and unknown tokens add nothing.
        /// </summary>
        private string FormatAddressWithSuggestionFormat(string addressFormat, Address item)
        {
            string[] formatList = addressFormat.Split('|');
            StringBuilder formatBuilder = new StringBuilder();

            if (formatList.Length > 0)
            {
                foreach (string format in formatList)
                {
                    switch (format.Trim().ToUpper())
                    {
                        case "FIRSTLINE":
                            {
                                // The bare comma is added whenever text precedes this token, even
                                // if the street is empty. Example: "City|FirstLine" with "Boise"
                                // and "Elm" gives "Boise,Elm".
                                if (formatBuilder.Length > 0)
                                {
                                    formatBuilder.Append(COMMADE_COLLATOR);
                                }

                                if (item.Street.Length > 0)
                                {
                                    formatBuilder.Append(item.Street);
                                }
                            }
                            break;
                        case "CITY":
                            FillField(item.City, formatBuilder);
                            break;
                        case "COUNTY":
                            FillField(item.County, formatBuilder);
                            break;
                        case "STATE":
                            FillField(item.State, formatBuilder);
                            break;
                        case "POSTALCODE":
                            FillField(item.Zip, formatBuilder);
                            break;
                        case "LOCALITY":
                            break;
                        default:
                            break;
                    }
                }
            }

            return formatBuilder.ToString();
        }

        /// <summary>
        /// Skips empty values and puts the separator only between parts, so the result never starts
        /// with a comma. The value must be non-null because its Length is read.
        /// </summary>
        private void FillField(string item, StringBuilder formatBuilder)
        {
            if (formatBuilder.Length > 0 && item.Length > 0)
            {
                formatBuilder.Append(COMMADE_COLLATOR);
                formatBuilder.Append(SPACEDE_COLLATOR);
                formatBuilder.Append(item);
            }
            else if (item.Length > 0)
            {
                formatBuilder.Append(item);
            }
        }

        #endregion
        #endregion

        #region Fill Address

        #region Fill Address From Dictionary
        /// <summary>
        /// One box can show several address parts named in a comma-separated field name. Example:
        /// "CITY,STATE" fills the box with "Boise, ID". The box text is overwritten only when the
        /// result is non-empty; otherwise whatever is already there stays.
        /// </summary>
        private void FillOneField(PhoneTextBox phoneTextBox, ACE40TemplateField fieldTemplate, Address location)
        {
            string[] textFieldArray = fieldTemplate.Name.Split(',');
            int textFieldCount = textFieldArray.Count();

            if (textFieldCount == 0)
            {
                textFieldArray = new string[1];
                textFieldArray[0] = fieldTemplate.Name;
                textFieldCount = 1;
            }

            string fullTextBoxFiledContents = this.CalculateAddressFields(location, textFieldArray);

            if (fullTextBoxFiledContents.Length > 0)
            {
                phoneTextBox.Text = fullTextBoxFiledContents.ToString();
            }
        }

        /// <summary>
        /// Part names are trimmed and matched ignoring case. These names use underscores
        /// (POSTAL_CODE), unlike the suggestion format tokens (POSTALCODE). HOUSE_NUMBER and
        /// unknown names contribute nothing.
        /// </summary>
        private string CalculateAddressFields(Address location, string[] fieldName)
        {
            StringBuilder fieldContents = new StringBuilder();

            int count = fieldName.Count();

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {

                    switch (fieldName[i].Trim().ToUpper())
                    {
                        case "HOUSE_NUMBER":
                            break;
                        case "STREET":
                            this.FillField(location.Street, fieldContents);
                            break;
                        case "CITY":
                            this.FillField(location.City, fieldContents);
                            break;
                        case "STATE":
                            if (null != location.State && location.State.Length > 0)
                            {
                                this.FillField(location.State, fieldContents);
                            }

                            break;
                        case "POSTAL_CODE":
                            this.FillField(location.Zip, fieldContents);
                            break;
                        case "COUNTY":
                            this.FillField(location.County, fieldContents);
                            break;
                        default:
                            break;
                    }
                }
            }

            return fieldContents.ToString();
        }
        #endregion

        /// <summary>
        /// Fills every box from its line's template field. Nothing happens when either argument is
        /// null.
        /// </summary>
        internal void FillTextBoxWithAddress(IDictionary<PhoneTextBox, LineInfo> fieldList, Address location)
        {
            if (fieldList != null && null != location)
            {
                foreach (KeyValuePair<PhoneTextBox, LineInfo> keyValue in fieldList)
                {
                    this.FillOneField(keyValue.Key, keyValue.Value.Filed, location);
                }
            }
        }

        /// <summary>
        /// Load the default address on address page loaded, the sources are: Map Landing/nav preferences.
        /// </summary>
        /// <param name="fieldList">The line infomation table</param>
        internal void LoadDefaultAddress(IDictionary<PhoneTextBox, LineInfo> fieldList)
        {
            // Acts only when the page was opened from Settings with an address already selected.
            // After the boxes are filled, their text becomes the new defaults, so
            // CheckUserInputChanged reports no change until the user edits a box.
            if (null != AddressSelectMediator.Current && null != fieldList)
            {
                if (AddressSelectMediator.Current.CurrentPageInfo.FromType == FromPageType.Settings && null != AddressSelectMediator.Current.AddressSelected)
                {
                    this.FillTextBoxWithAddress(fieldList, AddressSelectMediator.Current.AddressSelected.Address);
                    this.LoadFieldsDefaultValue(fieldList);
                }
            } 
        }

        /// <summary>
        /// Stores each box's current text as its baseline for CheckUserInputChanged.
        /// </summary>
        internal void LoadFieldsDefaultValue(IDictionary<PhoneTextBox, LineInfo> fieldList)
        {
            foreach (KeyValuePair<PhoneTextBox, LineInfo> item in fieldList)
            {
                item.Value.DefaultValue = item.Key.Text;
            }
        }

        /// <summary>
        /// Compares each box with its default ignoring case and stops at the first difference.
        /// Example: "boise" against "Boise" counts as unchanged.
        /// </summary>
        internal bool CheckUserInputChanged(IDictionary<PhoneTextBox, LineInfo> fieldList)
        {
            bool changedFlag = false;

            foreach (KeyValuePair<PhoneTextBox, LineInfo> item in fieldList)
            {
                if (string.Compare(item.Key.Text, item.Value.DefaultValue, StringComparison.OrdinalIgnoreCase) != 0 )
                {
                    changedFlag = true;            
                    break;
                }
            }

            return changedFlag;
        }

        /// <summary>
        /// Returns true only for the RECENTANDFAV source, matched ignoring case; ADDRESSCACHE and
        /// all other sources give false.
        /// </summary>
        internal bool IsValideSuggestionAddress(ACE40TemplateField field)
        {
            string type = field.AutoSuggestDataSource.ToUpper();
            
            if (type == "RECENTANDFAV")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Replaces any earlier snapshot with the address and each box's text, in dictionary
        /// enumeration order. If either argument is null, the earlier snapshot is kept.
        /// </summary>
        internal void RecordCurrentAddress(IDictionary<PhoneTextBox, LineInfo> fileds, Address address)
        {
            if (null != fileds && null != address)
            { 
                this._validatedAddress = new ValidatedAddressInfo(); 
                this._validatedAddress.CurrentAddress = address;
                this._validatedAddress.filedContentsList = new List<string>();

                string filedContent; 

                foreach (KeyValuePair<PhoneTextBox,LineInfo> item in fileds)
                {
                    filedContent = item.Key.Text;
                    this._validatedAddress.filedContentsList.Add(filedContent);
                }
            }
        }

        /// <summary>
        /// Reports a change when there is no snapshot, the dictionary is null, or the box count
        /// differs. Otherwise boxes are compared by position, case-sensitively, unlike
        /// CheckUserInputChanged. Example: a snapshot of ["Main St", ""] against boxes ["Main St",
        /// ""] gives false, and against ["main st", ""] gives true.
        /// </summary>
        internal bool IsCurrentChange(IDictionary<PhoneTextBox, LineInfo> fileds)
        {
            bool changeStatus = true;

            if ((null != this._validatedAddress) && (null != fileds) && (fileds.Count == this._validatedAddress.filedContentsList.Count))
            {
                int fieldCount = this._validatedAddress.filedContentsList.Count;
                changeStatus = false;

                for (int i = 0; i < fieldCount; i++)
                {
                    // An empty or null snapshot entry matches a box that is also empty or null;
                    // text appearing in such a box counts as a change.
                    if (string.IsNullOrEmpty(this._validatedAddress.filedContentsList[i]))
                    {
                        // ElementAt walks the dictionary from the start on each call, so box i is
                        // whatever enumerates i-th. That must be the same box recorded at position
                        // i.
                        KeyValuePair<PhoneTextBox, LineInfo> item = fileds.ElementAt(i);

                        if (string.IsNullOrEmpty(item.Key.Text))
                        {
                            continue;
                        }
                        else
                        {
                            changeStatus = true;
                            break;
                        } 
                    }
                    else
                    {
                        if (string.Compare(fileds.ElementAt(i).Key.Text, this._validatedAddress.filedContentsList[i]) != 0)
                        {
                            changeStatus = true;
                            break;
                        }
                    }
                }
            }

            return changeStatus;
        }
    }
}
