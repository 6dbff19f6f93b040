/*
 * Collects the PIN the user typed, stores it as the current user's password and credential, then
 * runs the application's pending entry command to go on with sign-in. Sign-in starts from the app
 * bar button or the Enter key. The forget-PIN link asks the view model for a new code and retries
 * once after a network abort. The input box is disabled on submit and enabled again on each load
 * and after a service error, so the user can try again.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.Service;
using Alrovia.Service.User;

using KontagentLib;



namespace Alrovia.UI.Login
{
    /// <summary>
    /// This page is used to display the user the verification code sending info,
    /// allows the user to enter the code he (she) received, and offers to sign in.
    /// </summary>
    public partial class InputVerificationCodePage : AlroviaPhonePage
    {
        #region Instance Members
        /// <summary>
        /// Created in the constructor and set as DataContext, so XAML bindings resolve against it;
        /// it also supplies GetVerificationCodeAsync and OnLoad.
        /// </summary>
        private InputVerificationCodeViewModel _viewModel = null;
        /// <summary>
        /// Built once per page instance; the constructor wires its click and adds it to the app
        /// bar, and OnLoadContent enables it again on every load.
        /// </summary>
        private ApplicationBarIconButton _btnSignIn = new ApplicationBarIconButton(new Uri(@"/Assets/Images/appbarIcons/submit.png", UriKind.Relative));
        #endregion

        #region Constructors
        public InputVerificationCodePage()
        {
            InitializeComponent();
            _viewModel = new InputVerificationCodeViewModel();
            DataContext = _viewModel;

            _btnSignIn.Text = StringResource.GetString("IDS_SIGN_IN");
            _btnSignIn.Click += new EventHandler(OnSignInBtn_Click);
            ApplicationBar.Buttons.Add(_btnSignIn);
            ApplicationBar.IsVisible = true;
            PageTitle.Text = StringResource.GetString("IDS_RIGISTRATION");
            txtForgetYourPin.Text = StringResource.GetString("IDS_MESSAGE_LOGIN_FORGET_YOUR_PIN");

            // Focus is requested once the box has loaded, because a control must be in the visual
            // tree before it can take focus.
            txbBoxPin.Loaded += new RoutedEventHandler(OnTxbBoxPin_Loaded);

            // Records a custom analytics event each time the page is constructed, not on every
            // navigation to it.
            Kontagent.CustomEvent("EnterPIN_Screen_Displayed", "FTUE", 1);

        }
        #endregion

        #region Methods
        #region UI related
        public void OnSignInBtn_Click(object sender, EventArgs e)
        {
            SignIn();
        }
        /// <summary>
        /// Pressing Enter in the PIN box submits the same way as the app bar button.
        /// </summary>
        public void OnTxbBoxPin_KeyUp(object sender, KeyEventArgs e)
        {
            if (Key.Enter == e.Key)
            {
                this.SignIn();
            }
        }

        public void OnTxbBoxPin_Loaded(object sender, RoutedEventArgs e)
        {
            txbBoxPin.Focus();
        }


        /// <summary>
        /// The loading popup is shown before each request. A first result whose error is
        /// NetworkAbortError gets exactly one retry; any other result, or the retry's result, goes
        /// to AsyncOperationCompleted once the popup is hidden.
        /// </summary>
        public async void OnForgetYourPin_Tap(object sender, GestureEventArgs e)
        {
            //track Kontagent event.
            Kontagent.CustomEvent("RequestPIN_Screen_Displayed", "FTUE", 1);
            ShowLoadingPopup(StringResource.GetString("IDS_LOADING"), true);
            AsyncOperationResult retAop = await _viewModel.GetVerificationCodeAsync();
            if (retAop.Error is Alrovia.Foundation.Network.NetworkAbortError)
            {
                ShowLoadingPopup(StringResource.GetString("IDS_LOADING"), true);
                retAop = await _viewModel.GetVerificationCodeAsync();
            }
            HideLoadingPopup();
            this.AsyncOperationCompleted(retAop);
        }

        /// <summary>
        /// Release and press swap the link colour between two application brushes, giving visual
        /// feedback while the link is held down.
        /// </summary>
        public void OnForgetYourPin_ButtonUp(object sender, MouseButtonEventArgs e)
        {
            txtForgetYourPin.Foreground = System.Windows.Application.Current.Resources["locTermsOfServiceBrush"] as System.Windows.Media.SolidColorBrush;
        }

        public void OnForgetYourPin_ButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtForgetYourPin.Foreground = System.Windows.Application.Current.Resources["locForgetYourPinLinkFocusBrush"] as System.Windows.Media.SolidColorBrush;
        }
        #endregion

        #region Sign In verify methods
        /// <summary>
        /// Text shorter than six characters, including empty text, is refused with a prompt and
        /// changes nothing. Otherwise the PIN becomes the user's password and the credential is
        /// cleared before Username and Password are filled, so no earlier field is left behind.
        /// </summary>
        public void SignIn()
        {
            if ("" == txbBoxPin.Text || txbBoxPin.Text.Length < 6)
            {
                this.Focus();
                ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_LOGIN_INPUT_YOUR_CODE"), "", null);
                return;
            }
            else
            {
                User.Current.Password = txbBoxPin.Text;

                User.Current.Credential.Clear();

                User.Current.Credential.Username = User.Current.Id;
                User.Current.Credential.Password = User.Current.Password;

                // Disabled so the PIN can't be edited while sign-in runs; OnLoadContent or
                // OnServiceErrorOccurred enables it again. When no entry command is set, nothing
                // further happens and the box stays disabled.
                txbBoxPin.IsEnabled = false;

                if (AlroviaApplication.Current.EntryPath.Command != null)
                    AlroviaApplication.Current.EntryPath.Command.Execute();
            }
        }
        #endregion

        #region override
        /// <summary>
        /// Enables the button and the PIN box on each load, since a previous sign-in attempt may
        /// have left the box disabled.
        /// </summary>
        public override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            if (!_btnSignIn.IsEnabled)
            {
                _btnSignIn.IsEnabled = true;
            }
            txbBoxPin.IsEnabled = true;
            _viewModel.OnLoad();
        }

        /// <summary>
        /// An empty error message is replaced with the generic verification-code error before the
        /// base class reports it, and the box is enabled for a new try.
        /// </summary>
        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            if (string.Empty == e.Error.Message)
            {
                e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_VERIFICATION_CODE_ERROR");
            }
            txbBoxPin.IsEnabled = true;
            base.OnServiceErrorOccurred(sender, e);
        }

        /// <summary>
        /// Dismissing the message with the left button returns focus to the PIN box so the user can
        /// retype at once.
        /// </summary>
        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            if (e.Result == CustomMessageBoxResult.LeftButton)
            {
                txbBoxPin.Focus();
            }
            base.OnMessagePopupHiddenCompleted(sender, e);
        }
        #endregion
        #endregion
    }
}
