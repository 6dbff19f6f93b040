/*
 * Collects the phone number during registration, then checks the carrier where IsATTNav is set,
 * and finally requests an SMS verification code. Submit validates the text box, stores the number
 * on User.Current and disables the submit button, so a second tap or Enter press is ignored while
 * a request runs. Each request retries once if the first attempt returns NetworkAbortError. The
 * success and error overrides decide what comes next: a carrier result leads to the code request
 * or a "no account" message. Any other success opens the verification code page. The submit button
 * is enabled again on reload, on a failed carrier check and on the left popup button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Alrovia.UI;
using Alrovia.UI.Application;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.Service.User;
using Alrovia.Service;
using Alrovia.Foundation.Network;
using Alrovia.UI.Controls;
using KontagentLib;


namespace Alrovia.UI.Login
{
    public partial class InputPtnPage : AlroviaPhonePage
    {
        private InputPtnViewModel _viewModel;
        /// <summary>
        /// Created when the field is initialized, so it exists before the constructor adds it to
        /// the application bar and before any Submit call.
        /// </summary>
        private ApplicationBarIconButton _btnSubmit = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/submit.png", UriKind.RelativeOrAbsolute));
       
		public InputPtnPage()
        {
            InitializeComponent();
            _viewModel = new InputPtnViewModel();
            DataContext = _viewModel;

            
            _btnSubmit.Text = StringResource.GetString("IDS_SUBMIT");
            _btnSubmit.Click += OnSubmitBtn_Click;
            ApplicationBar.Buttons.Add(_btnSubmit);
            ApplicationBar.IsVisible = true;

            PageTitle.Text = StringResource.GetString("IDS_RIGISTRATION");
            tbEnterPin.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_ENTER_PHONE_NUM");
            // Focus is set once the text box is loaded, because it cannot take focus before then.
            this.txbBoxPtn.Loaded += OnTxbBoxPtn_Loaded;
            
            ///Kontagent: Record event-[PTN_Screen_Displayed]
            Kontagent.CustomEvent("PTN_Screen_Displayed", "FTUE", 1);
        }

        public void OnSubmitBtn_Click(object sender, EventArgs e)
        {
            this.Submit();
        }

        public void OnTxbBoxPtn_KeyUp(object sender, KeyEventArgs e)
        {
            if (Key.Enter == e.Key)
            {
                this.Submit();
            }
        }

        public void OnTxbBoxPtn_Loaded(object sender, RoutedEventArgs e)
        {
            this.txbBoxPtn.Focus();
        }

        /// <summary>
        /// Submit
        /// </summary>
        public async void Submit()
        {
            if (_btnSubmit == null || !_btnSubmit.IsEnabled)
            {
                return;
            }

            // Input shorter than 10 characters is refused, for example "555123" with 6, and the
            // user sees an error popup; no request is sent.
            if ("" == this.txbBoxPtn.Text
                || this.txbBoxPtn.Text.Length < 10)
            {
                this.Focus();
                ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_LOGIN_ENTER_PHONE_NUM_ERROR"));
                return;
            }

            this.ShowLoadingPopup(StringResource.GetString("IDS_LOADING"), true);
            this.Focus();

            _btnSubmit.IsEnabled = false;

            // The number is stored before either request, since neither view model call takes it
            // as an argument.
            User.Current.Id = this.txbBoxPtn.Text;

            if (AlroviaApplication.Current.IsATTNav)
            {
                SearchCarrierResult result = await _viewModel.GetCarrierAsync();

                // A network abort gets exactly one retry with the loading popup shown again; the
                // second result is passed on whatever it holds.
                if (result.Error is NetworkAbortError)
                {
                    ShowLoadingPopup(StringResource.GetString("IDS_LOADING"), true);

                    result = await _viewModel.GetCarrierAsync();
                }

                AsyncOperationCompleted(result);
            }
            else
            {
                GetVerificationCode();
            }
        }

        public async void GetVerificationCode()
        {
            GetVerificationCodeResult result = await _viewModel.GetVerificationCodeAsync();

            if (result.Error is NetworkAbortError)
            {
                ShowLoadingPopup(StringResource.GetString("IDS_LOADING"), true);

                result = await _viewModel.GetVerificationCodeAsync();
            }

            AsyncOperationCompleted(result);

            // The loading popup is hidden only after the result has been handed on.
            this.HideLoadingPopup();
        }

        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);

            // Clearing back entries here means this page has no earlier page behind it in the back
            // stack.
            this.RemoveAllBackEntry();

            if (null != this.txbBoxPtn)
            {
                this.txbBoxPtn.Focus();
            }

            // Re-enabling on every load keeps the button usable when the user comes back after a
            // submit left it disabled.
            if (! _btnSubmit.IsEnabled)
            {
                _btnSubmit.IsEnabled = true;
            }

            _viewModel.OnLoad();
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            if (AlroviaApplication.Current.IsATTNav && e is SearchCarrierResult)
            {
                SearchCarrierResult res = e as SearchCarrierResult;
                // A carrier other than the hard-coded value ends the flow with a message naming a
                // number to call, and the button is enabled again for another try.
                if ("ATT" != res.Carrier)
                {
                    string requestNumber = string.Empty;
                    // The service number from AlroviaService is preferred; an empty or null value
                    // falls back to a localized number.
                    if (AlroviaService.ServiceNumber != null && AlroviaService.ServiceNumber.Length > 0)
                    {
                        requestNumber = AlroviaService.ServiceNumber;
                    }
                    else if (AlroviaApplication.Current.IsATTNav)
                    {
                        requestNumber = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_SERVICE_NUMBER_ATT");
                    }

                    string text = string.Format(StringResource.GetString("IDS_MESSAGE_LOGIN_DO_NOT_HAVE_ATT_ACCOUNT"), requestNumber);

                    this.ShowMessagePopup(text);
                    this.HideLoadingPopup();
                    _btnSubmit.IsEnabled = true;
                }
                else
                {
                    // The matching carrier is saved to the user info and the stored profile and
                    // pushed to the SDK before the verification code is requested.
                    User.Current.UserInfo.MobileOperator = res.Carrier;
                    AlroviaService.UserProfile.DeviceCarrier = res.Carrier;
                    AlroviaService.UserProfile.Save();

                    AlroviaService.UpdateUserProfileToSDK();

                    GetVerificationCode();
                }
            }
            else
            {
                // Any other successful result, such as the verification code request, moves on to
                // the code entry page.
                this.NavigationService.Navigate(new Uri(PageUri.InputVerCode, UriKind.Relative));
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            if (AlroviaApplication.Current.IsATTNav && e is SearchCarrierResult)
            {
                // A failed carrier lookup does not block registration: the hard-coded carrier is
                // assumed, saved like a real result, and the flow continues to the code request.
                User.Current.UserInfo.MobileOperator = "ATT";
                AlroviaService.UserProfile.DeviceCarrier = User.Current.UserInfo.MobileOperator;
                AlroviaService.UserProfile.Save();

                AlroviaService.UpdateUserProfileToSDK();

                GetVerificationCode();
            }
            else
            {
                // A blank error message is replaced with a generic verification-code error so the
                // base handler never shows an empty message.
                if (e.Error.Message == string.Empty)
                {
                    e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_VERIFICATION_CODE_ERROR");
                }

                base.OnServiceErrorOccurred(sender, e);

            }
        }

        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            // Only the left button puts focus back in the text box and enables submit again; other
            // results go straight to the base handler.
            if (CustomMessageBoxResult.LeftButton == e.Result)
            {
                this.txbBoxPtn.Focus();
                if (null != _btnSubmit)
                {
                    _btnSubmit.IsEnabled = true;
                }
            }    
            
            base.OnMessagePopupHiddenCompleted(sender, e);
        }
    }
}
