/*
 * Builds the share page. It creates the phone number input box and the ShareViewModel, makes the
 * view model the DataContext, routes its InputNumberStarted event to the input popup, and sets the
 * titles from the current ShareSession share type. It also adds the submit and delete application
 * bar buttons, whose handlers start the share flow and the delete confirmation.
 */
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using Alrovia.UI.Common;
using Alrovia.UI.Controls;
using Alrovia.Service;
using Alrovia.Foundation;
using Alrovia.UI.Application;
using Alrovia.Foundation.Network;
using System;
using System.Device.Location;

namespace Alrovia.UI.Share
{
    public partial class SharePage : AlroviaPhonePage
    {
        #region
        /// <summary>
        /// OnSubmitButton_Click checks against this upper bound and refuses a share of more
        /// contacts with an error popup.
        /// </summary>
        private const int IMAX_SHARE_CONTACTS_NUMBER = 5;
        private ShareViewModel _viewModel;
        private InputNumberTemplate inputBox;
        /// <summary>
        /// Share sets this when an attempt still ends in a network abort after its retry;
        /// OnLoadContent then clears it and runs Share again.
        /// </summary>
        private bool _isNetworkAbort;
        /// <summary>
        /// Share sets this to true once it starts an ETA share. It makes OnNavigatedTo go straight
        /// back and stops OnBackKeyPress from logging a cancellation.
        /// </summary>
        private bool _isGotoSMS;
        #endregion

        #region Constructor
        public SharePage()
        {
            InitializeComponent();
			inputBox = new InputNumberTemplate();

            _viewModel = new ShareViewModel();
            this.DataContext = _viewModel;
            _viewModel.InputNumberStarted += OnGetNewPhoneNumber;

            AppTitle.Text = AlroviaApplication.Current.ApplicationName.ToUpper();
            // The title is chosen once at construction, so it reflects the share type of the
            // session that is current when the page is created.
            PageTitle.Text = ShareSession.Current.ShareType == ShareType.ShareETA ? StringResource.GetString("IDS_SHARE_ETA_LOWER") : StringResource.GetString("IDS_SHARE_ADDRESS");

            ApplicationBarIconButton iconBtn_submit = new ApplicationBarIconButton(
                    new Uri("/Assets/Images/appbarIcons/submit.png", UriKind.Relative));
            iconBtn_submit.Text = StringResource.GetString("IDS_SUBMIT");
            iconBtn_submit.Click += OnSubmitButton_Click;
            this.ApplicationBar.Buttons.Add(iconBtn_submit);

            ApplicationBarIconButton iconBtn_delete = new ApplicationBarIconButton(
                    new Uri("/Assets/Images/appbarIcons/delete.rest.png", UriKind.Relative));
            iconBtn_delete.Text = StringResource.GetString("IDS_DELETE");
            iconBtn_delete.Click += OnDeleteBtn_Click;
            this.ApplicationBar.Buttons.Add(iconBtn_delete);

            _isNetworkAbort = false;
        }
        #endregion

        #region Event Handlers

        //remove contact from recent list
        void OnDeleteBtn_Click(object sender, EventArgs e)
        {
            bool isChecked = false;
            //be used for judegment which popup will appear
            if (this._viewModel.ContactItems.Count == 0)
            {
                ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_NO_CONTACTS"),
                            StringResource.GetString("IDS_ERROR")
                            );
                return;
            }

            // The loop stops at the first checked contact. For example, with three contacts where
            // only the second is checked, isChecked ends true after two passes.
            foreach (ContactItem contact in _viewModel.ContactItems)
            {
                if (contact.IsChecked)
                {
                    isChecked = true;
                    break;
                }
                else
                {
                    isChecked = false;
                    continue;
                }
            }
            if (isChecked)
            {
                // OnMessagePopupHiddenCompleted matches this Button_OK_ID and deletes the checked
                // contacts when OK is pressed.
                ShowMessagePopup(StringResource.GetString("IDS_DELETE_SHAREDCONTACT_CONFIRM"),
                                 string.Empty,
                                 new CustomMessagePopupParams()
                                 {
                                     ID = (int)PopupButtonDefine.Button_OK_ID,
                                     LeftButtonContent = StringResource.GetString("IDS_OK"),
                                     RightButtonContent = StringResource.GetString("IDS_CANCEL"),
                                     IsLeftButtonEnabled = true,
                                     IsRightButtonEnabled = true
                                 });
            }
            else
            {
                // When nothing is checked, the same no-contacts error is shown as for an empty
                // list.
                ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_NO_CONTACTS"),
                           StringResource.GetString("IDS_ERROR"));
                return;
            }
        }
        #endregion
    }
}
