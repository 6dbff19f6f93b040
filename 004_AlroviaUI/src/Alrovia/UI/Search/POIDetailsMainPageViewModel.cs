/*
 * Holds the state of the place-details main page: the upper-cased title text, the place's index,
 * fixed layout heights and the flags that show the details or feedback panel. Each setter raises
 * OnPropertyChanged so bound views update. The constructor stores the instance in the static
 * Current and reads the selected item from POIModel.Current.CurrentPOI, so POIModel must already
 * have a current item when the page model is built. Sharing, home, settings, navigation and
 * calling are forwarded to POIModel.Current, pinning to POITileHelper, and feedback opens through
 * a freshly built FeedbackSession.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Device.Location;
using System.IO.IsolatedStorage;
using Alrovia.Foundation.Primitives;
using KontagentLib;
using Alrovia.Service.User;
using Microsoft.Phone.Shell;
using Alrovia.UI.Map;
using Alrovia.UI.Application;
using Alrovia.Service.Map;
using Alrovia.UI.Search;
using Alrovia.UI.Feedback;

namespace Alrovia.UI.Search
{
    #region Model
    class POIDetailsMainPageViewModel : ViewModel
    {
        /// <summary>
        /// Assigned by the constructor, so it refers to the most recently created instance.
        /// </summary>
        public static POIDetailsMainPageViewModel Current { get; set; }

        
        private String _addressInfo;
        private int _searchBoxHeight;
        private int _mapHeight;
        private int _addressInfoHeight;
        private int _povietHeight;
        
        private bool _isShowPOIFeedback;
        private bool _isShowPOIDetails;
        private int _pinIconRange;
        /// <summary>
        /// Computed once in InitializeData from the starting heights and not recomputed when those
        /// heights change later.
        /// </summary>
        public int FullMapHeight { get; set; }

        public EventHandler GetPOIDetailsCompleted { get; set; }
        private string _pOIIndex;
      

        /// <summary>
        /// Null when no list item was captured; otherwise the POI held by the item read at
        /// construction.
        /// </summary>
        public POI CurrentPOI
        {
            get {
                if (_poiListItem != null) {
                    return _poiListItem.POI;
                }
                return null;
            }
        }
        
        /// <summary>
        /// The getter returns an upper-case copy, while the setter stores and notifies the text
        /// exactly as given.
        /// </summary>
        public String AddressInfo {
            get { return _addressInfo.ToUpper(); }
            set {
                _addressInfo = value;
                OnPropertyChanged("AddressInfo");
            }
        }

        public int SearchBoxHeight {
            get { return _searchBoxHeight; }
            set {
                _searchBoxHeight = value;
                OnPropertyChanged("SearchBoxHeight");
            }
        }

        public int MapHeight
        {
            get { return _mapHeight; }
            set
            {
                _mapHeight = value;
                OnPropertyChanged("MapHeight");
            }
        }

        public int AddressInfoHeight {
            get { return _addressInfoHeight; }
            set
            {
                _addressInfoHeight = value;
                OnPropertyChanged("AddtessInfoHeight");
            }
        }

        public int PovietHeight {
            get { return _povietHeight; }
            set {
                _povietHeight = value;
                OnPropertyChanged("PovietHeight");
            }
        }

        public bool IsShowPOIFeedback {
            get { return _isShowPOIFeedback; }
            set {
                _isShowPOIFeedback = value;
                OnPropertyChanged("IsShowPOIFeedback");
            }
        }

        public bool IsShowPOIDetails {
            get { return _isShowPOIDetails; }
            set {
                _isShowPOIDetails = value;
                OnPropertyChanged("IsShowPOIDetails");
            }
        }

        public int PinIconRange
        {
            get { return _pinIconRange; }
            set
            {
                _pinIconRange = value;
                OnPropertyChanged("PinIconRange");
            }
        }

        public string POIIndex
        {
            get { return _pOIIndex; }
            set
            {
                _pOIIndex = value;
                OnPropertyChanged("POIIndex");
            }
        }

        /// <summary>
        /// Captured once at construction; CurrentPOI and the feedback session read from this copy,
        /// not from POIModel.
        /// </summary>
        private POIListItem _poiListItem; 
        
        public POIDetailsMainPageViewModel()
        {
            Current = this;
            this.InitializeData();
        }

        private void InitializeData()
        {
            // Backing fields are written directly so no change notifications fire for these
            // values; only AddressInfo and POIIndex go through their setters.
            _searchBoxHeight = 72;
            _mapHeight = 108;
            _addressInfoHeight = 72;
            _povietHeight = 500;
            // With the values above this gives 500 + 108 - 72 = 536.
            FullMapHeight = PovietHeight + MapHeight - SearchBoxHeight;
            _isShowPOIFeedback = false;
            _isShowPOIDetails = true;
            // Must be non-null here, or reading Name on the next line throws a
            // NullReferenceException.
            _poiListItem = POIModel.Current.CurrentPOI;
            AddressInfo = _poiListItem.Name;
            
            POIIndex = _poiListItem.Number;
        }

        public void EnterIntoPOIFeedbackPage()
        {
            // Any earlier session is replaced, and ShowFeedbackPage runs last so the page opens
            // with type, place and keyword already set.
            FeedbackSession.Current = new FeedbackSession();
            FeedbackSession.Current.feedbackType = "poidetail";
            FeedbackSession.Current.PoiDetail = _poiListItem.POI;
            FeedbackSession.Current.SearchKeyword = _poiListItem.POI.Name;
            FeedbackSession.Current.ShowFeedbackPage();
        }
        
        public void EnterShareAddressPage()
        {
            POIModel.Current.Share();
        }

        public void EnterIntoHomePage()
        {
            POIModel.Current.Home();
        }

        public void EnterIntoSettingsPage()
        {
            POIModel.Current.Settings();
        }

        public void EnterIntoNavPage()
        {
            POIModel.Current.Navigation();
        }

		/// <summary>
		/// Reads the phone number from POIModel's current item rather than the captured
		/// _poiListItem.
		/// </summary>
		public void MakeCall()
        {
            POIModel.Current.MakeCall(POIModel.Current.CurrentPOI.POI.Phone);
        }

        public void PinToStart() {
            POITileHelper.PinToStart();
        }

        
        /// <summary>
        /// Pairs the given log type with POIModel's current log info for the place.
        /// </summary>
        public void RecordMislog(Alrovia.Service.Logging.MISLogType type) {
            Alrovia.Service.Logging.MISLogService.ReportPOIDetails(type, POIModel.Current.CurrentPoiLogInfo);
        }
    }
       
    #endregion
}
