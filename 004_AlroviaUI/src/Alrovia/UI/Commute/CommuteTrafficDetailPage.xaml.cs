/*
 * Shows the details of one traffic segment chosen from a list. A caller creates a
 * CommuteTrafficSession, which makes itself the static Current. The caller fills its Traffics and
 * TrafficIndex and calls Start to navigate to LinkedPageName. On load the page reads TrafficIndex
 * from that session and has its view model format the segment at that index for binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.Controls;
using Alrovia.Foundation.Media;
using Alrovia.Service;
using Alrovia.Service.Navigation;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;

namespace Alrovia.UI.Commute
{
    /// <summary>
    /// Traffic Detail Page
    /// </summary>
    public partial class CommuteTrafficDetailPage : AlroviaPhonePage
    {
        private CommuteTrafficViewModel _viewModel;
        private int _selectedIndex;

        #region Constructor
        /// <summary>
        /// Constructor of CommuteTrafficDetailPage
        /// </summary>
        public CommuteTrafficDetailPage()
        {
            InitializeComponent();
            ApplicationTitle.Text = StringResource.GetString("IDS_COMMUTE_REPORTS_UPPER");
            PageTitle.Text = StringResource.GetString("IDS_TRAFFIC_DETAILS");
            // The view model lives as long as the page and is its DataContext, so the XAML
            // bindings see every property that LoadTrafficData sets.
            this._viewModel = new CommuteTrafficViewModel();
            this.DataContext = this._viewModel;
        }

        public override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            // CommuteTrafficSession.Current must already be set here, or this line throws a
            // NullReferenceException.
            this._selectedIndex = CommuteTrafficSession.Current.TrafficIndex;

            #region hanle loading popup
            // LoadTrafficData runs synchronously, so the popup is shown and hidden within this
            // same call.
            this.ShowLoadingPopup("", true);
            
            this._viewModel.LoadTrafficData(this._selectedIndex);
            
            this.AsyncOperationCompleted(null);
            this.HideLoadingPopup();
            #endregion
        }
        #endregion
    }


    /// <summary>
    /// Parameters used by CommuteTrafficDetailPage
    /// </summary>
    class CommuteTrafficSession
    {
        #region For static reference
        public static CommuteTrafficSession Current { set; get; }
        #endregion

        #region Constructor
        public CommuteTrafficSession()
        {
            // Each new session replaces Current, so the page reads whichever session was
            // constructed last.
            CommuteTrafficSession.Current = this;
        }
        #endregion

        /// <summary>
        /// All traffic list
        /// </summary>
        public IList<TrafficSegment> Traffics { get; set; }

        /// <summary>
        /// Last page name, reaching this page from which page
        /// </summary>
        public string LinkedPageName { set; get; }

        /// <summary>
        /// Current selected traffic index
        /// </summary>
        public int TrafficIndex { get; set; }

        /// <summary>
        /// Jump to the linked page
        /// </summary>
        public void Start()
        {
            if (this.LinkedPageName != null)
            {
                // Navigation goes through the page currently shown in the root frame. A null
                // LinkedPageName skips it, and a non-null name must be a relative URI.
                PhoneApplicationFrame t = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
                PhoneApplicationPage page = t.Content as PhoneApplicationPage;
                page.NavigationService.Navigate(new Uri(this.LinkedPageName, UriKind.Relative));
            }
        }
    }
}
