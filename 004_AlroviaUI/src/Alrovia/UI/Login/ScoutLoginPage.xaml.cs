/*
 * Logs a user in either with an e-mail and password or by asking for a verification code for a
 * phone number. The Done button and the Enter key run InputDown, which checks the e-mail and
 * password and puts them into the shared credential on User.User.Current. On a first start it only
 * records an e-mail login and runs the entry path's command. From Settings it sends the login
 * request itself and puts the old credential back if the request fails. SubmitPtn asks for the
 * code through the view model. Both request paths give their result to the base page's
 * AsyncOperationCompleted. OnServiceSucceed tells a verification code result from an e-mail one
 * and sets LoginSession.Current.LoginType to match.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Tasks;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Settings;

namespace Alrovia.UI.Login
{
    using User = Alrovia.Service.User;

    /// <summary>
    /// Logs an existing user in with the e-mail and password of the Scout account, or with the phone number
    /// and the code sent to it
    /// </summary>
	public partial class ScoutLoginPage : AlroviaPhonePage
	{
		/// <summary>
		/// The page's DataContext. It gives the verification code request and the forgot-password
		/// address, and its OnLoad runs on each OnLoadContent.
		/// </summary>
		private ScoutLoginViewModel _viewModel;

		public ScoutLoginPage() : base()
		{
			this.InitializeComponent();

			this._viewModel = new ScoutLoginViewModel();
			this.DataContext = this._viewModel;

            this.PageTitle.Text = StringResource.GetString("IDS_SIGN_IN");
            this.tbEmailAccount.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_EMAIL_ADDRESS");
            this.tbPassword.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_PASSWORD");
            this.DoneBtn.Content = StringResource.GetString("IDS_DONE");
            this.ForgotPasswordLink.Content = StringResource.GetString("IDS_FORGOT_PASSWORD");
            this.tbOr.Text = StringResource.GetString("IDS_OR");
            this.tbPhoneNumber.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_ENTER_PHONE_NUM");
            this.PtnBtn.Content = StringResource.GetString("IDS_SUBMIT");
        }

        public void OnDoneBtn_Click(object sender, EventArgs e)
        {
            InputDown();
        }

        /// <summary>
        /// The e-mail must be non-empty and pass UIHelper.IsValidEmail. In each failing case the
        /// page takes the focus before the message popup shows, and nothing is sent.
        /// </summary>
        public async void InputDown()
        {
            if (string.IsNullOrEmpty(this.txbBoxEmailAccount.Text) || !UIHelper.IsValidEmail(this.txbBoxEmailAccount.Text))
            {
                this.Focus();
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_LOGIN_INVALID_EMAIL"), "", null);
                return;
            }
            else if (string.IsNullOrEmpty(this.PasswordBox.Password) || this.PasswordBox.Password.Length < 4 || this.PasswordBox.Password.Length > 128)
            {
                // This branch is reached when the password is empty or outside 4 to 128
                // characters: 3 characters fail, while 4 and 128 pass.
                this.Focus();
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_LOGIN_CREATE_ACCOUNT_INVALID_EMAIL_PASSWORD"), "", null);
                return;
            }

            // the credential the user had, kept again when this login fails
            string tempUsername = User.User.Current.Credential.Username;
            string tempPassword = User.User.Current.Credential.Password;
            string tempGlobalUserId = User.User.Current.Credential.GlobalUserId;
            User.CredentialType tempCredentialType = User.User.Current.Credential.Type;
            User.LoginType tempLoginType = User.User.Current.Credential.LoginType;

            // Clear wipes the previous credential, and only Username and Password are set again,
            // from the typed e-mail and password. The same values are also kept as GlobalAccount
            // and GlobalPassword.
            User.User.Current.GlobalAccount = this.txbBoxEmailAccount.Text;
            User.User.Current.GlobalPassword = this.PasswordBox.Password;
            User.User.Current.Credential.Clear();
            User.User.Current.Credential.Username = User.User.Current.GlobalAccount;
            User.User.Current.Credential.Password = User.User.Current.GlobalPassword;

            // a first start: the entry page logs in with this credential, once; from Settings the page logs in
            if (SettingsSession.Current == null
                || (SettingsSession.Current.ToType != SettingsToType.LoginWithEmailOnly && SettingsSession.Current.ToType != SettingsToType.LoginWithEmailOrPTN))
            {
                // No request is sent here. The success handler gets a successful result made on
                // the spot; as it is not a verification code result, the handler records an e-mail
                // login.
                this.OnServiceSucceed(this, new Service.AsyncOperationResult() { IsSuccessful = true });
                return;
            }

            // The loading popup covers the request and is hidden on both outcomes before the
            // result is passed on.
            this.ShowLoadingPopup(string.Empty, true);
            Service.AsyncOperationResult result = await User.User.Current.LoginWithEmailAsync();
            if (!result.IsSuccessful)
            {
                // On failure the five saved values go back into the credential and SaveCredential
                // runs. A failed attempt therefore leaves the earlier login in place; only the
                // GlobalAccount and GlobalPassword set above stay changed.
                User.User.Current.Credential.Username = tempUsername;
                User.User.Current.Credential.Password = tempPassword;
                User.User.Current.Credential.GlobalUserId = tempGlobalUserId;
                User.User.Current.Credential.Type = tempCredentialType;
                User.User.Current.Credential.LoginType = tempLoginType;
                User.User.Current.SaveCredential();
            }
            this.HideLoadingPopup();
            this.AsyncOperationCompleted(result);
        }

        public void OnPtnBtn_Click(object sender, EventArgs e)
        {
            SubmitPtn();
        }

        /// <summary>
        /// Sends the code to the phone number typed; the verification code page then takes it
        /// </summary>
        public async void SubmitPtn()
        {
            // Only the length is checked: any 10 or more characters pass, while 9 fail.
            if (string.IsNullOrEmpty(this.txbBoxPtn.Text) || this.txbBoxPtn.Text.Length < 10)
            {
                this.Focus();
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_LOGIN_ENTER_PHONE_NUM_ERROR"), "", null);
                return;
            }

            // The number is set as the user id before the request, since GetVerificationCodeAsync
            // takes no argument.
            User.User.Current.Id = this.txbBoxPtn.Text;

            this.ShowLoadingPopup(StringResource.GetString("IDS_LOADING"), true);
            User.GetVerificationCodeResult result = await this._viewModel.GetVerificationCodeAsync();
            // A network abort is retried once. If the second attempt fails too, its result is
            // passed on as it is.
            if (result.Error is Foundation.Network.NetworkAbortError)
            {
                result = await this._viewModel.GetVerificationCodeAsync();
            }
            this.HideLoadingPopup();
            this.AsyncOperationCompleted(result);
        }

        public void OnForgotPassword_Click(object sender, RoutedEventArgs e)
        {
            // The link does nothing when the view model has no address for it.
            if (this._viewModel.ForgotPasswordUri != null)
            {
                WebBrowserTask webBrowserTask = new WebBrowserTask();
                webBrowserTask.Uri = this._viewModel.ForgotPasswordUri;
                webBrowserTask.Show();
            }
        }

        public override void OnServiceSucceed(object sender, Service.AsyncOperationResult e)
        {
            // A login session is made on demand so that the login type below can always be set.
            if (LoginSession.Current == null)
            {
                LoginSession.Current = new LoginSession();
            }

            // the code is sent: the verification code page takes it, then the entry page logs in with the number
            if (e is User.GetVerificationCodeResult)
            {
                // The login type is set before navigating so the later pages can read it from the
                // shared session.
                LoginSession.Current.LoginType = LoginType.LoginWithPtn;
                this.NavigationService.Navigate(new Uri(PageUri.InputVerCode, UriKind.Relative));
                return;
            }
            // Any other result counts as an e-mail login, including the one made in InputDown on a
            // first start.
            LoginSession.Current.LoginType = LoginType.LoginWithEmail;

            if (SettingsSession.Current != null
                && (SettingsSession.Current.ToType == SettingsToType.LoginWithEmailOnly || SettingsSession.Current.ToType == SettingsToType.LoginWithEmailOrPTN))
            {
                // From Settings, the settings callback is told first, with null arguments, and the
                // page then goes back to the page it came from.
                if (SettingsSession.Current.LoginWithEmailOrPtnCompleted != null)
                {
                    SettingsSession.Current.LoginWithEmailOrPtnCompleted(this, null);
                }
                this.NavigationService.GoBack();
            }
            else if (AlroviaApplication.Current.EntryPath.Command != null)
            {
                // On a first start the entry path's command runs. Without a command the page stays
                // where it is.
                AlroviaApplication.Current.EntryPath.Command.Execute();
            }
        }

        public override void OnServiceErrorOccurred(object sender, Service.AsyncOperationResult e)
        {
            // The first matching id picks the message. A cancelled request returns without any
            // popup.
            if (e.Error.Id == Foundation.Network.NetworkRequestError.ConnectFailed.ToString()
                || e.Error.Id == Foundation.Network.NetworkRequestError.CreateContext.ToString())
            {
                e.Error.Message = StringResource.GetString("IDS_ERROR_CANNOT_CONNECT_TO_SERVER");
            }
            else if (e.Error.Id == "1")//"1"  LoginRequestIdError
            {
                e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_REQUEST_ID_ERROR");
            }
            else if (e.Error.Id == User.LoginStatus.EmailNotAvailable.ToString())
            {
                e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_EMAIL_PASSWORD_ERROR");
            }
            else if (e.Error.Id == Foundation.Network.NetworkRequestError.Cancelled.ToString())
            {
                return;
            }
            else if (e is User.GetVerificationCodeResult && e.Error.Message == String.Empty)
            {
                // A verification code failure gets a general message only when the result carries
                // none and no id above matched.
                e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_VERIFICATION_CODE_ERROR");
            }
            // A message still empty falls back to the raw id. For example, id "25" with an empty
            // message shows "25", because only GetErrorMessage maps that id.
            if (e.Error.Message == String.Empty)
            {
                e.Error.Message = e.Error.Id;
            }
            // A small popup with a single OK button.
            CustomMessagePopupParams customMessageBoxParams = new CustomMessagePopupParams()
            {
                IsFullScreen = false,
                IsLeftButtonEnabled = true,
                LeftButtonContent = StringResource.GetString("IDS_OK")
            };

            this.ShowMessagePopup(e.Error.Message, "", customMessageBoxParams);
        }

        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            this._viewModel.OnLoad();

            // When Settings asks for an e-mail-only login, the phone number part is hidden.
            if (SettingsSession.Current != null && SettingsSession.Current.ToType == SettingsToType.LoginWithEmailOnly)
            {
                this.PtnPanel.Visibility = Visibility.Collapsed;
            }

            // back from the entry page's login: why
            string errorMessage = LoginSession.Current != null ? GetErrorMessage(LoginSession.Current.ErrorId) : null;
            // An unknown or null ErrorId maps to null, so the error line is cleared and collapsed.
            this.tbErrorMessage.Text = errorMessage ?? string.Empty;
            this.tbErrorMessage.Visibility = errorMessage != null ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The message for the error id the entry page sends the user back with
        /// </summary>
        private static string GetErrorMessage(string errorId)
        {
            // Ids are compared as strings, and any id not listed gives null.
            switch (errorId)
            {
                case "3000":
                    return StringResource.GetString("IDS_ERROR_LOGIN_PIN_MIS_MATCH");
                case "24":
                    return StringResource.GetString("IDS_ERROR_LOGIN_EMAIL_PASSWORD_ERROR");
                case "25":
                    return StringResource.GetString("IDS_ERROR_LOGIN_EMAIL_BLOCKED");
                case "22":
                    return StringResource.GetString("IDS_ERROR_LOGIN_DEVICE_DEACTIVATED");
                case "23":
                    return StringResource.GetString("IDS_ERROR_LOGIN_EMAIL_OR_PTN_ACTIVATED");
                default:
                    return null;
            }
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Enter anywhere on the page runs the e-mail login, even while the user is typing the
            // phone number. The key still reaches the base handler afterwards.
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                this.InputDown();
            }
            base.OnKeyDown(e);
        }

	}
}
