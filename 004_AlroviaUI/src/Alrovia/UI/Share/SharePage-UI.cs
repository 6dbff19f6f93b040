/*
 * Drives the share screen's user actions: tapping a share method, submitting contacts, adding a
 * phone number through an input popup, and confirming deletes. Submit checks the contact count,
 * then Share calls the view model's ShareAsync and hands the result to AsyncOperationCompleted. A
 * network abort gets one immediate retry; if that also aborts, the _isNetworkAbort flag makes
 * OnLoadContent run Share again later. For ETA shares, the _isGotoSMS flag set in Share makes
 * OnNavigatedTo go straight back and stops OnBackKeyPress logging a cancellation.
 */
using Microsoft.Phone.Controls;
using Alrovia.UI.Application;
using Alrovia.UI.Common;
using Alrovia.UI.Controls;
using Alrovia.Foundation.Network;
using System;
using System.Threading.Tasks;
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;

namespace Alrovia.UI.Share
{
    public partial class SharePage : AlroviaPhonePage
    {
        #region Event Handlers

        /// <summary>
        /// handler Recentlist Tap event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnShareAddr_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // SelectedIndex is passed on unchanged, so it is -1 when the list has no selection.
            int index = (sender as ListBox).SelectedIndex;
            _viewModel.OnSelectShareWay(index);
        }

        /// <summary>
        /// handler the submit button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnSubmitButton_Click(object sender, EventArgs e)
        {
            _viewModel.LogKontagentEvent(ShareKontagentType.SendShare);

            // This is called before ContactList is read, so the count checks below see its effect.
            _viewModel.GetContactList();

            if (_viewModel.ContactList.Count == 0) // user didn't have any shared contact
            {
                ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_NO_CONTACTS"),
                            StringResource.GetString("IDS_ERROR"));
                return;
            }

            //user cannot selected more than 5 contact to share at same time
            if (_viewModel.ContactList.Count > IMAX_SHARE_CONTACTS_NUMBER)
            {
                // For example, seven contacts exceed IMAX_SHARE_CONTACTS_NUMBER (5) and stop here,
                // while exactly five go on to Share.
                ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_MAX_SHARE"),
                            StringResource.GetString("IDS_ERROR"));
                return;
            }

            await Share();

        }

        private async Task Share()
        {
            // The loading popup stays up across the retry below and is hidden only after the
            // result has been handled.
            ShowLoadingPopup(StringResource.GetString("IDS_SHARING"), isCancellableOperation: true);

            //if user choose ShareType.ShareETA. '_isGotoSMS' "true" represent share location by SMS.
            this._isGotoSMS = ShareSession.Current.ShareType == ShareType.ShareETA;

            // This is reset before each attempt, since the loading popup above lets the user
            // cancel.
            this.IsAsyncOperationCanceled = false;
            var operationResult = await _viewModel.ShareAsync();

            // A network abort gets exactly one immediate retry. _isNetworkAbort stays true only if
            // the retry aborts again, and then OnLoadContent calls Share once more the next time
            // the page content loads.
            if (operationResult != null && operationResult.Error != null && operationResult.Error is NetworkAbortError)
            {
                _isNetworkAbort = true;
                operationResult = await _viewModel.ShareAsync();
                if (!(operationResult != null && operationResult.Error is NetworkAbortError))
                {
                    _isNetworkAbort = false;
                }
                this.AsyncOperationCompleted(operationResult);
            }
            else
            {
                this.AsyncOperationCompleted(operationResult);
            }

            this.HideLoadingPopup();

        }

        #endregion

        #region Create New Phone

        /// <summary>
        /// to trigger and popup the input box while adding new phone number
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnGetNewPhoneNumber(object sender, EventArgs e)
        {
            // The prompt gets OK and Cancel labels. OnSaveNewNumber receives the entered text on
            // OK, and OnCancelShareByPhone runs on Cancel. The constructor subscribes this handler
            // to the view model's InputNumberStarted event.
            inputBox.Create(StringResource.GetString("IDS_ENTER_PHONENUMBER_POP"),
                StringResource.GetString("IDS_OK"),
                StringResource.GetString("IDS_CANCEL"),
                OnSaveNewNumber,
                OnCancelShareByPhone);

            ShowInactivePopup(inputBox);

            // Focus is requested only after the popup has been shown.
            inputBox.Focus();
        }

        /// <summary>
        /// to save new phone number 
        /// </summary>
        /// <param name="inputNumber"></param>
        private void OnSaveNewNumber(String inputNumber)
        {
            // The raw entered text is passed along with the page itself, and the event is logged
            // only after the add call returns.
            _viewModel.AddNewPhoneNumber(inputNumber, this);

            _viewModel.LogKontagentEvent(ShareKontagentType.PhoneNumberEntered);
        }

        private void OnCancelShareByPhone()
        {
            _viewModel.LogKontagentEvent(ShareKontagentType.CancelShareByPhone);
        }
        #endregion

        #region Implemented virtual methods
        public override void OnServiceSucceed(Object sender, Service.AsyncOperationResult e)
        {
            // ETA shares show no success popup, because Share has already set _isGotoSMS and the
            // page goes back the next time it is navigated to.
            if (ShareSession.Current.ShareType != ShareType.ShareETA)
            {
                ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_SHARED_SUCCESS"), "");
            }
        }

        /// <summary>
        /// show error msg popup while share location failed.
        /// the error message of the result is shown when there is one,
        /// otherwise the common share failure message.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnServiceErrorOccurred(Object sender, Service.AsyncOperationResult e)
        {
            // Abort errors are dropped without a popup. Share retries them once, and an abort that
            // persists is retried from OnLoadContent.
            if (e.Error is Alrovia.Foundation.Network.NetworkAbortError)
            {
                return;
            }

            String errMsg = StringResource.GetString("IDS_ERROR_AC_SHARE_FAILED");
            if (ShareSession.Current.ShareType == ShareType.ShareETA)
            {
                errMsg = StringResource.GetString("IDS_SHARE_ETA_ERROR");
            }

            // Any non-empty error message overrides both defaults. For example, an ETA share that
            // fails with an empty message shows IDS_SHARE_ETA_ERROR, while one with a message
            // shows that message.
            if (e.Error.Message.Length > 0)
            {
                errMsg = e.Error.Message;
            }

            ShowMessagePopup(errMsg, StringResource.GetString("IDS_ERROR"));
        }
        #endregion

        #region Overrides
        public override async void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            // IsNavigationInitiator is false when the page is reached from outside the app. If the
            // phone number popup was open, its InputNumberPopupNeedHided flag is set to true,
            // reversing the false set in OnNavigatingFrom, and its PhoneNo box is focused again.
            if (e.IsNavigationInitiator == false)
            {
                if (inputBox.InputNumberPopupShowed == true)
                {
                    inputBox.InputNumberPopupNeedHided = true;
                    TextBox textbox = inputBox.FindName("PhoneNo") as TextBox;
                    textbox.Focus();
                }
            }

            // The flag is cleared before calling Share, so Share alone decides whether to set it
            // again.
            if (_isNetworkAbort)
            {
                this._isNetworkAbort = false;
                await Share();
            }
        }

        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            if (inputBox.InputNumberPopupShowed == true)
            {
                inputBox.InputNumberPopupNeedHided = false;
            }

            // Recent contacts are saved only when leaving by back navigation, not when navigating
            // forward.
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.Back)
            {
                _viewModel.SaveRecentContacts();
            }

            base.OnNavigatingFrom(e);
        }
        #endregion

        #region MessagePopup
        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx customizedPopup = sender as CustomMessageBoxEx;

            // Only the delete confirmation opened by OnDeleteBtn_Click carries Button_OK_ID, and
            // its left (OK) button deletes the checked contacts. Every other popup or button goes
            // straight to the base handler.
            if (customizedPopup != null && e.Result == CustomMessageBoxResult.LeftButton && customizedPopup.ID == (int)PopupButtonDefine.Button_OK_ID)
            {
                if (e.Result == CustomMessageBoxResult.LeftButton)
                {
                    _viewModel.DeleteSelectedContactItems();
                }
                else
                {
                    PopupManager.CloseMeAsPopup(this);
                }
            }

            base.OnMessagePopupHiddenCompleted(sender, e);
        }
        #endregion

        #region GoBack for Share ETA
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // This runs before the base call. The go-back is queued on the dispatcher, so it
            // happens after the current navigation has finished.
            GoBackForShareETA();
            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// Back to the previous page directly after going to the sms application
        /// while sharing ETA
        /// </summary>
        private void GoBackForShareETA()
        {
            if (_isGotoSMS)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    base.NavigationService.GoBack();
                });
            }
        }
        #endregion

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // The cancel event is logged only when no ETA share has started the SMS flow.
            if (!_isGotoSMS)
            {
                _viewModel.LogKontagentEvent(ShareKontagentType.ShareETACancelled);
            }

            base.OnBackKeyPress(e);
        }
    }
}
