/*
 * Builds the profile panorama item. The constructor creates a MyProfileHomeViewModel, fills its
 * entries, and binds it as both DataContext and Header. When an entry is tapped, the handler reads
 * the tapped MyProfileHomeActionItem and clears the selection. It then either opens a new feedback
 * session or navigates the frame's current page to the item's NextPageUri. Last, it logs a
 * Kontagent custom event for the account, settings and feedback entries.
 */
#region

using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using KontagentLib;
using Alrovia.UI.Application;
using Alrovia.UI.Feedback;

#endregion

namespace Alrovia.UI.Profile
{
    public partial class MyProfileHomePage : PanoramaItem
    {
        #region Private Member
        private MyProfileHomeViewModel _viewModel;

        private Frame _rootVisual;
        /// <summary>
        /// Looked up from the application's root visual on first read and cached in _rootVisual. If
        /// the root visual is not a Frame, the result is null and the lookup is repeated on the
        /// next read.
        /// </summary>
        internal Frame RootVisual
        {
            get { return _rootVisual ?? (_rootVisual = System.Windows.Application.Current.RootVisual as Frame); }
        }
        #endregion


        #region Constructors and Destructor

        public MyProfileHomePage()
        {
            this.InitializeComponent();
            this._viewModel = new MyProfileHomeViewModel();
            // Items is a plain auto-property that raises no change notification, so Initialize
            // runs before DataContext is assigned for the binding to see the filled list.
            this._viewModel.Initialize();
            this.DataContext = this._viewModel;
            this.Header = this._viewModel;
        }

        #endregion

        #region Event Handle
        
        private void OnItemListBox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ListBox moreItemContainer = sender as ListBox;
            MyProfileHomeActionItem selectedItemInfo = moreItemContainer.SelectedItem as MyProfileHomeActionItem;
            // Clearing the selection lets the same entry be tapped again; the item has already
            // been read into selectedItemInfo.
            moreItemContainer.SelectedItem = null;
            if (selectedItemInfo != null)
            {
                var currentPage = this.RootVisual.Content as PhoneApplicationPage;
                // The feedback entry is matched by its URI's original string. It opens through a
                // new FeedbackSession that replaces FeedbackSession.Current, instead of through
                // plain navigation.
                if (selectedItemInfo.NextPageUri.OriginalString == PageUri.FeedbackPage)
                {
                    FeedbackSession.Current = new FeedbackSession();
                    FeedbackSession.Current.feedbackType = "generic";
                    FeedbackSession.Current.ShowFeedbackPage();
                }
                else
                {
                    currentPage.NavigationService.Navigate(selectedItemInfo.NextPageUri);
                }


                //Log Kontagent Event
                var pageUri = selectedItemInfo.NextPageUri.OriginalString;
                if (pageUri == PageUri.ScoutAccountDetailPage)
                {
                    Kontagent.CustomEvent("Account_Clicked", "MyProfile", 1);
                }
                else if (pageUri == PageUri.SettingsPage)
                {
                    Kontagent.CustomEvent("Settings_Clicked", "MyProfile", 1);
                }else if(pageUri == PageUri.FeedbackPage)
                {
                    Kontagent.CustomEvent("Feedback_Clicked", "MyProfile", 1);
                }
            }
        }

        #endregion
    }
}
