/*
 * Shows the user's subscriptions as a pivot item and lets the user cancel one. On load it
 * refreshes subscription info from the service when online, then has ScoutSubscriptionsViewModel
 * rebuild its bound list. A tap on cancel asks for confirmation, and the dismissal handler calls
 * the shared SettingsViewModel and reloads the list after a success. ParentPage supplies the
 * loading and message popups, so it must be set before an online load or a cancel runs.
 * SubscriptionItem is the row data the list binds to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Alrovia.UI.Application;
using Alrovia.Service;
using Alrovia.Service.User;

using Alrovia.Foundation;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Network;
using Alrovia.UI.Controls;

using Microsoft.Phone.Controls;

namespace Alrovia.UI.Settings
{
    public partial class ScoutSubscriptionsPage : PivotItem
    {
        public AlroviaPhonePage ParentPage { get; set; }
        ScoutSubscriptionsViewModel _viewModel = null;
        public ScoutSubscriptionsPage()
        {
            InitializeComponent();
            Header = new TextBlock() { Text = StringResource.GetString("IDS_SUBSCRIPTIONS").ToLower(), Style = System.Windows.Application.Current.Resources["locPivotHeaderStyle"] as Style };

            this._viewModel = new ScoutSubscriptionsViewModel();
            DataContext = this._viewModel;
            Loaded += OnPage_Loaded;
            this.SubscriptionDescriptionTxb.Text = StringResource.GetString("IDS_NOT_HAVE_SUBSCRIPTIONS");
        }

        private void OnPage_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSubscriptions();
        }
        private async void LoadSubscriptions()
        {
            // Offline, the sync is skipped and the list is built from whatever subscription info
            // User.Current already holds; after a failed sync the list is not rebuilt at all.
            if (NetworkInformation.IsNetworkAvailable)
            {
                this.ParentPage.ShowLoadingPopup("",true);
                AsyncOperationResult asyncResult = await User.Current.SyncSubscriptionInfo();
                // Hidden whether the sync succeeded or not, before the result is checked.
                this.ParentPage.HideLoadingPopup();
                
                if (!asyncResult.IsSuccessful)
                {
                    this.ParentPage.ShowMessagePopup(StringResource.GetString("IDS_GET_SUBSCRIPTION_FAILED"));
                    return;
                }
            }

            this._viewModel.CreateSubscriptionItems();
        }

        private void CancelSubscription_Tapped(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Offline taps are ignored without any message.
            if (!NetworkInformation.IsNetworkAvailable)
            {
                return;
            }

            CustomMessagePopupParams popupParams = new CustomMessagePopupParams()
            {
                LeftButtonContent = StringResource.GetString("IDS_OK"),
                IsLeftButtonEnabled = true,
                RightButtonContent = StringResource.GetString("IDS_CANCEL"),
                IsRightButtonEnabled = true
            };

            SubscriptionItem subscriptionItem = AccountServiceItemsListBox.SelectedItem as SubscriptionItem;
            // A confirmation is only shown for a selected row with a non-empty Ptn, which is
            // formatted into the question with a trailing question mark.
            if (subscriptionItem != null && subscriptionItem.Ptn.Length > 0)
            {
                var confirmSubscriptionMsgBox = SettingsUtil.CreateMessageBox(string.Format(StringResource.GetString("IDS_MESSAGE_SETTING_CONFIRM_CANCEL_SUBSCRIPTION"), 
                    PhoneNumberFormatter.ToUSADisplayFormat(subscriptionItem.Ptn)) + "?",
                    string.Empty, popupParams);
                // The answer is handled in CancelSubscriptionHandler once the box closes.
                confirmSubscriptionMsgBox.Dismissed += CancelSubscriptionHandler;
                confirmSubscriptionMsgBox.Show();
            }
        }

        private async void CancelSubscriptionHandler(object sender, DismissedEventArgs e)
        {
            // Only the left (OK) button goes on; the Cancel button or any other dismissal does
            // nothing.
            if (e.Result != Microsoft.Phone.Controls.CustomMessageBoxResult.LeftButton)
            {
                return;
            }

            // The selection is read again at dismissal time, and the cancel call needs both
            // OfferCode and UserId to be non-empty.
            SubscriptionItem subscriptionItem = AccountServiceItemsListBox.SelectedItem as SubscriptionItem;
           
            if (subscriptionItem != null && subscriptionItem.OfferCode.Length > 0 && subscriptionItem.UserId.Length > 0)
            {
                this.ParentPage.ShowLoadingPopup("",true);
                AsyncOperationResult asyncResult = await SettingsViewModel.Current.CancelSubscriptionAsync(subscriptionItem.OfferCode, subscriptionItem.UserId);
                this.ParentPage.HideLoadingPopup();

                // The message is shown for both outcomes, but only success reloads the list.
                String displayMsg = asyncResult.IsSuccessful ? StringResource.GetString("IDS_CANCEL_SUBSCRIPTION_SUCCESS") : StringResource.GetString("IDS_CANCEL_SUBSCRIPTION_FAILED");
                this.ParentPage.ShowMessagePopup(displayMsg);

                if (asyncResult.IsSuccessful)
                {
                    //reload subscription list
                    this.LoadSubscriptions();
                }
            }
        }
    }

    public class SubscriptionItem
    {
        public string Ptn { get; set; }
        public string ExpireTime { get; set; }
        public string Price { get; set; }
        public bool HasCancelOption { get; set; }
        public string CancelSubscription { get; set; }

        public Brush CancelSubscriptionBrush { get; set; }
        public string OfferCode { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Starting the strings as empty keeps the page's Length checks from meeting null on a
        /// fresh item.
        /// </summary>
        public SubscriptionItem()
        {
            this.Ptn = string.Empty;
            this.Price = string.Empty;
            this.ExpireTime = string.Empty;
            this.HasCancelOption = false;
            this.CancelSubscription = StringResource.GetString("IDS_CANCEL_SUBSCRIPTION");
            // The link colour is picked once, from the network state at construction, and does not
            // follow later connectivity changes.
            this.CancelSubscriptionBrush = NetworkInformation.IsNetworkAvailable ? System.Windows.Application.Current.Resources["locSelectedTextBlueBrush"] as Brush : System.Windows.Application.Current.Resources["locListOneLineFontBrush"] as Brush;
            this.OfferCode = string.Empty;
            this.UserId = string.Empty;
        }
    }
}
