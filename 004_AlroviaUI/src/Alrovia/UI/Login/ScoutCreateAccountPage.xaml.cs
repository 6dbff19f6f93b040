/*
 * Drives an account-creation screen. The page checks the email, password and name fields, then
 * either creates the account on the server or hands the new credentials to the application's entry
 * command. When settings opened the page, it first snapshots the user's current credential, names
 * and login type. It then awaits account creation and a profile sync, and restores the snapshot if
 * creation fails. Service errors appear as a popup, and dismissing that popup navigates back. A
 * small view model supplies the title, and LoginSession holds shared login state that may be null
 * and that other pages read and write.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Alrovia.UI;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Settings;
using System.Diagnostics.CodeAnalysis;

namespace Alrovia.UI.Login
{
    using User = Alrovia.Service.User;

	public partial class CreateAccountPage : AlroviaPhonePage
	{
		/// <summary>
		/// Bound as the page's DataContext; its Title stays unset until OnLoadContent calls OnLoad.
		/// </summary>
		private ScoutCreateAccountViewModel _viewModel;

		public CreateAccountPage() : base()
		{
			this.InitializeComponent();

			this._viewModel = new ScoutCreateAccountViewModel();
			this.DataContext = this._viewModel;
            
            // Labels and title are filled from string resources at construction; the page title is
            // lowercased, while the view model's title is uppercased later.
            this.PageTitle.Text = StringResource.GetString("IDS_CREATE_AN_ACCOUNT").ToLower();
            this.tbFirstName.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_FIRST_NAME");
            this.tbLastName.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_LAST_NAME");
            this.tbEmailAccount.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_EMAIL_ADDRESS");
            this.tbPassword.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_PASSWORD");
            this.DoneBtn.Content = StringResource.GetString("IDS_DONE");
            
        }

        /// <summary>
        /// The Done button and the Enter key both call InputDown, so validation and submission
        /// behave the same from either.
        /// </summary>
        public void OnDoneBtn_Click(object sender, EventArgs e)
        {
            InputDown();
        }

        /// <summary>
        /// Checks fields in order and stops at the first failure with a message popup: email, then
        /// password, then names. Example: a valid email with password "abc" (3 characters) fails
        /// the second check, "abcd" passes, and a 65-character first name then fails the third.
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
                this.Focus();
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_LOGIN_CREATE_ACCOUNT_INVALID_EMAIL_PASSWORD"), "", null);
                return;
            }
            else if ((!string.IsNullOrEmpty(this.txbBoxFirstName.Text) && this.txbBoxFirstName.Text.Length > 64) || ( !string.IsNullOrEmpty(this.txbBoxLastName.Text) && this.txbBoxLastName.Text.Length > 64))
            {
                this.Focus();
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_LOGIN_INVALID_FIRST_NAME_OR_LAST_NAME"), "", null);
                return;
            }
            else
            {
                User.User.Current.isLoginWithEmail = true;
                // The previous login type is kept so a failed creation can put it back;
                // CreateAccount is the fallback when no session exists.
                LoginType loginType = LoginType.CreateAccount;
                if (LoginSession.Current != null)
                {
                    loginType = LoginSession.Current.LoginType;
                    LoginSession.Current.LoginType = LoginType.CreateAccount;
                }

                // Current names and email are saved before being overwritten, so the failure
                // branch can restore them.
                string tempFirstName = User.User.Current.UserInfo.FirstName;
                string tempLastName = User.User.Current.UserInfo.LastName;
                string tempEmail = User.User.Current.UserInfo.Email;

                User.User.Current.UserInfo.FirstName = this.txbBoxFirstName.Text;
                User.User.Current.UserInfo.LastName = this.txbBoxLastName.Text;
                User.User.Current.UserInfo.Email = this.txbBoxEmailAccount.Text;
                // The typed email and password also become the global account values that both
                // branches below copy into the credential.
                User.User.Current.GlobalAccount = this.txbBoxEmailAccount.Text;
                User.User.Current.GlobalPassword = this.PasswordBox.Password;
                User.User.Current.UserInfo.IsUserInfoChangedInClient = true;

                // The server is called only when settings opened this page to create an account;
                // the other branch only fills the credential.
                if (SettingsSession.Current != null && SettingsSession.Current.ToType == SettingsToType.CreateAnAccount)
                {
                    // Snapshot of the existing credential, restored if creation fails.
                    string tempUsername = User.User.Current.Credential.Username;
                    string tempPassword = User.User.Current.Credential.Password;
                    User.CredentialType tempCredentialType = User.User.Current.Credential.Type;
                    User.User.Current.Credential.Clear();
                    User.User.Current.Credential.Username = User.User.Current.GlobalAccount;
                    User.User.Current.Credential.Password = User.User.Current.GlobalPassword;
                    ShowLoadingPopup(StringResource.GetString("IDS_CREATING_ACCOUNT"),true);
                    Service.AsyncOperationResult result = new Service.AsyncOperationResult();
                    result = await User.User.Current.CreateAccountAsync();
                    if (result.IsSuccessful)
                    {
                        User.User.Current.SyncDSMContext();
                        KontagentLib.Kontagent.CustomEvent("GlobalLogin_Create_Account", "GlobalLogin", 1);
                        User.User.Current.isLoginWithEmail = true;
                        // Creation may run with no session, so one is created to record the email
                        // login type.
                        if (LoginSession.Current == null)
                        {
                            LoginSession.Current = new LoginSession();
                        }
                        LoginSession.Current.LoginType = LoginType.LoginWithEmail;
                        // User info is saved locally before the server sync, whatever the sync's
                        // outcome.
                        User.User.Current.Preferences.SaveUserInfoToLocal();
                        result = await User.User.Current.SyncupUserInformation();

                        // Only one retry is made; if it aborts again, that error stays in result.
                        if (result.Error is Foundation.Network.NetworkAbortError)
                        {//if syncup user info timeout,do it again.
                            result = await User.User.Current.SyncupUserInformation();
                        }

                        // The page goes back only when the sync succeeds and a completion handler
                        // is registered; otherwise it stays open, and result (now the sync result)
                        // is reported below.
                        if (result.IsSuccessful && SettingsSession.Current.CreateAnAccountCompleted != null)
                        {
                            SettingsSession.Current.CreateAnAccountCompleted(this, null);
                            this.NavigationService.GoBack();
                        }
                    }
                    else
                    {
                        // Failure path: login type, credential and names are put back to the
                        // snapshot taken before the attempt, and the restored credential is saved.
                        User.User.Current.isLoginWithEmail = false;
                        if (LoginSession.Current == null)
                        {
                            LoginSession.Current = new LoginSession();
                        }
                        LoginSession.Current.LoginType = loginType;
                        // The session login type is mapped onto the service credential's login
                        // type; any other type leaves the credential's login type unchanged.
                        if (LoginSession.Current.LoginType == LoginType.LoginWithPtn)
                        {
                            User.User.Current.Credential.LoginType = Service.User.LoginType.LoginWithPTN;
                        }
                        else if (LoginSession.Current.LoginType == LoginType.LoginWithDeviceId)
                        {
                            User.User.Current.Credential.LoginType = Service.User.LoginType.LoginWithDeviceID;
                        }
                        User.User.Current.Credential.Username = tempUsername;
                        User.User.Current.Credential.Password = tempPassword;
                        User.User.Current.Credential.Type = tempCredentialType;

                        User.User.Current.SaveCredential();
                        User.User.Current.UserInfo.FirstName = tempFirstName;
                        User.User.Current.UserInfo.LastName = tempLastName;
                        User.User.Current.UserInfo.Email = tempEmail;
                    }
                    // Runs for both outcomes; AsyncOperationCompleted receives the create result
                    // on failure or the sync result on success.
                    this.HideLoadingPopup();
                    this.AsyncOperationCompleted(result);
                }
                else
                {
                    // Outside the settings flow no server call is made here; the credential is
                    // filled, and the application's entry command, if set, carries on.
                    User.User.Current.Credential.Clear();
                    User.User.Current.Credential.Username = User.User.Current.GlobalAccount;
                    User.User.Current.Credential.Password = User.User.Current.GlobalPassword;
                    if (AlroviaApplication.Current.EntryPath.Command != null)
                    {
                        AlroviaApplication.Current.EntryPath.Command.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the error message in place before showing it: connection failures and the
        /// request-id error get localized text, a cancellation shows nothing, and an empty message
        /// falls back to the error id.
        /// </summary>
        public override void OnServiceErrorOccurred(object sender, Service.AsyncOperationResult e)
        {
            if (e.Error.Id == Foundation.Network.NetworkRequestError.ConnectFailed.ToString()
                || e.Error.Id == Foundation.Network.NetworkRequestError.CreateContext.ToString())
            {
                e.Error.Message = StringResource.GetString("IDS_ERROR_CANNOT_CONNECT_TO_SERVER");
            }
            else if (e.Error.Id == "1")//"1"  LoginRequestIdError
            {
                e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_REQUEST_ID_ERROR");
            }
            else if (e.Error.Id == Foundation.Network.NetworkRequestError.Cancelled.ToString())
            {
                return;
            }
            if (e.Error.Message == String.Empty)
            {
                e.Error.Message = e.Error.Id;
            }
            // ID 14 marks this popup so that OnMessagePopupHiddenCompleted can navigate back when
            // it closes.
            CustomMessagePopupParams customMessageBoxParams = new CustomMessagePopupParams()
            {
                ID = 14,
                IsFullScreen = false,
                IsLeftButtonEnabled = true,
                LeftButtonContent = StringResource.GetString("IDS_OK")
            };

            this.ShowMessagePopup(e.Error.Message, "", customMessageBoxParams);
        }

        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx msgBox = sender as CustomMessageBoxEx;
            // Dismissing the service-error popup created with ID 14 navigates back; the base
            // handler runs in every case.
            if (msgBox.ID == 14)
            {
                this.NavigationService.GoBack();
            }
            base.OnMessagePopupHiddenCompleted(sender, e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (LoginSession.Current != null)
            {
                // For these session error ids the previous back-stack entry is removed, so a later
                // GoBack skips that page.
                if (LoginSession.Current.ErrorId == "24"
                    || LoginSession.Current.ErrorId == "25"
                    || LoginSession.Current.ErrorId == "20"
                    || LoginSession.Current.ErrorId == "21")
                {
                    this.NavigationService.RemoveBackEntry();
                }
            }
            base.OnNavigatedTo(e);
        }

        public override void OnLoadContent(NavigationEventArgs e)
        {
            // Base loading runs first, then the view model sets its title.
            base.OnLoadContent(e);
            this._viewModel.OnLoad();
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Enter submits from any field; the key event still goes on to the base handler.
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                this.InputDown();
            }
            base.OnKeyDown(e);
        }

	}
}

namespace Alrovia.UI.Login
{
    using Alrovia.UI.Application;
    /// <summary>
    /// View model whose only state is the title; each set raises a change notification so bindings
    /// update.
    /// </summary>
    class ScoutCreateAccountViewModel : ViewModel
    {
         string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }

        public void OnLoad()
        {
            // The title is the application name in upper case.
            this.Title = AlroviaApplication.Current.ApplicationName.ToUpper();
        }
    }
}

namespace Alrovia.UI.Login
{
    using System;
    using Alrovia.Service.User;

    /// <summary>
    /// Login state shared through the static Current, which stays null until some code creates a
    /// session; InputDown both reads it and creates one when needed.
    /// </summary>
    internal class LoginSession
    {
        public static LoginSession Current { get; set; }
        
        public string ErrorId { get; set; }

        public LoginType LoginType { get; set; }

        /// <summary>
        /// Defaults are no login type and error id "0", which matches none of the ids OnNavigatedTo
        /// checks.
        /// </summary>
        public LoginSession()
        {
            this.LoginType = LoginType.None;
            this.ErrorId = "0";
        }
    }
}
