/*
 * Runs the commute report settings screen, where a user turns the home-to-work and work-to-home
 * alerts on or off, sets a delivery time and opens the frequency or current-report pages. Settings
 * are fetched through CommuteAlertViewModel and copied into the shared
 * CommuteAlertSession.Current. From then on the control handlers read and write that session's two
 * CommuteSetting objects. On a first visit the fetch waits until the warning popup with ID 11 is
 * dismissed. Saving copies the session settings back into the view model and saves them, then
 * pushes them to SettingsViewModel.Current, raises the session's completion callback and navigates
 * back.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.Service.Commute;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Login;
using Alrovia.UI.Settings;

namespace Alrovia.UI.Commute
{
    public partial class CommuteAlertPage : AlroviaPhonePage
    {
        #region fields
        /// <summary>
        /// Popup ID that lets OnMessagePopupHiddenCompleted tell the first-time warning apart from
        /// other popups closed on this page.
        /// </summary>
        private const int CommuteAlertWarningMessageId = 11;

        CommuteAlertViewModel _viewModel;

        /// <summary>
        /// True once the server settings have been fetched into the session. LoadData skips the
        /// fetch while it is set, and a save clears it so the next load fetches again.
        /// </summary>
        private bool isSyncedFromServer;
        #endregion

        #region constructors
        public CommuteAlertPage()
        {
            InitializeComponent();
            AppTitle.Text = StringResource.GetString("IDS_SETTINGS_UPPER");
            PageTitle.Text = StringResource.GetString("IDS_COMMUTE_REPORTS");
            CummuteAlertInfoTxb.Text = StringResource.GetString("IDS_MESSAGE_COMMUTE_ALERT_INFO");

            // A scout application whose current login is not by PTN gets the note variant without
            // PTN; with no login session at all, the standard note is shown.
            if (AlroviaApplication.Current.IsScout && LoginSession.Current != null && LoginSession.Current.LoginType != Login.LoginType.LoginWithPtn)
            {
                CummuteAlertNoteTxb.Text = StringResource.GetString("IDS_MESSAGE_COMMUTE_ALERT_NOTE_WITHOUT_PTN");
            }
            else
            {
                CummuteAlertNoteTxb.Text = StringResource.GetString("IDS_MESSAGE_COMMUTE_ALERT_NOTE");
            }

            H2WSwitch.Header = StringResource.GetString("IDS_HOME_TO_WORK");
            H2DeliveryTxb.Text = StringResource.GetString("IDS_DELIVERY_AT");
            H2WRepeatTxb.Text = StringResource.GetString("IDS_REPEAT");
            H2WCurrentReportTxb.Text = StringResource.GetString("IDS_VIEW_CURRENT_REPORT");

            W2HSwitch.Header = StringResource.GetString("IDS_WORK_TO_HOME");
            W2HDeliveryTxb.Text = StringResource.GetString("IDS_DELIVERY_AT");
            W2HRepeatTxb.Text = StringResource.GetString("IDS_REPEAT");
            W2HCurrentReportTxb.Text = StringResource.GetString("IDS_VIEW_CURRENT_REPORT");

            // The save button is built in code and appended to the page's application bar; its
            // handler saves and then leaves the page.
            ApplicationBarIconButton applicationBarIconButton = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/submit.png", UriKind.Relative));
            applicationBarIconButton.Text = StringResource.GetString("IDS_SAVE_REPORT");
            applicationBarIconButton.Click += new EventHandler(this.OnSaveReportMenuItem_Click);
            this.ApplicationBar.Buttons.Add(applicationBarIconButton);

            // Both detail panels start detached from the visual tree; LoadData attaches the panel
            // for each alert that is active.
            RemoveHomeAndWorkPanel();

            _viewModel = new CommuteAlertViewModel();
            isSyncedFromServer = false;
            this.DataContext = _viewModel;
        }
        #endregion

        #region life cycle
        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);

            // On the first visit the warning is shown and loading waits for its dismissal. The
            // flag is cleared at once, so later visits load straight away.
            if (User.Current.NeedShowCommuteReportWarningMessage)
            {
                ShowFirstTimeWarningMessage();
                User.Current.NeedShowCommuteReportWarningMessage = false;
            }
            else
            {
                this.LoadData();
            }
        }
        #endregion

        #region methods
        private void ShowFirstTimeWarningMessage()
        {
            CustomMessagePopupParams param = new CustomMessagePopupParams();
            param.ID = CommuteAlertWarningMessageId;
            param.IsFullScreen = false;
            // Only the left dismiss button is offered; closing the popup with this ID is what
            // starts LoadData.
            param.IsRightButtonEnabled = false;
            param.IsLeftButtonEnabled = true;
            param.LeftButtonContent = StringResource.GetString("IDS_DISMISS");
            this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_COMMUTE_WARNING"), string.Empty, param);         
        }

        private void OnH2WToggleSwitch_Checked(object sender, RoutedEventArgs e)
        {
            // Adding an element that already has a parent throws, so the panel is attached only
            // while it is detached.
            if (this.H2WPanel.Parent == null)
            {
                this.H2WParentPanel.Children.Add(this.H2WPanel);
            }

            // The session setting can still be null before loading finishes; then the toggle only
            // shows or hides the panel.
            if (CommuteAlertSession.Current.HomeToWork != null)
            {
                CommuteAlertSession.Current.HomeToWork.IsActive = true;
            }
        }

        private void OnH2WToggleSwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.H2WPanel.Parent == this.H2WParentPanel)
            {
                this.H2WParentPanel.Children.Remove(this.H2WPanel);
            }

            if (CommuteAlertSession.Current.HomeToWork != null)
            {
                CommuteAlertSession.Current.HomeToWork.IsActive = false;
            }
        }

        private void OnW2HToggleSwitch_Checked(object sender, RoutedEventArgs e)
        {
            if (this.W2HPanel.Parent == null)
            {
                this.W2HParentPanel.Children.Add(this.W2HPanel);
            }

            if (CommuteAlertSession.Current.WorkToHome != null)
            {
                CommuteAlertSession.Current.WorkToHome.IsActive = true;
            }
        }

        private void OnW2HToggleSwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.W2HPanel.Parent == this.W2HParentPanel)
            {
                this.W2HParentPanel.Children.Remove(this.W2HPanel);
            }

            if (CommuteAlertSession.Current.WorkToHome != null)
            {
                CommuteAlertSession.Current.WorkToHome.IsActive = false;
            }
        }

        /// <summary>
        /// The report and frequency buttons all work the same way: they store the target page and
        /// the alert it concerns on the shared session, then Start navigates there.
        /// </summary>
        private void OnH2WReportButton_Click(object sender, RoutedEventArgs e)
        {
            CommuteAlertSession.Current.LinkedPageName = PageUri.CommuteReportPage;
            CommuteAlertSession.Current.SelectedCommuteAlert = CommuteAlertSession.Current.HomeToWork;
            CommuteAlertSession.Current.Start();
        }

        private void OnW2HReportButton_Click(object sender, RoutedEventArgs e)
        {
            CommuteAlertSession.Current.LinkedPageName = PageUri.CommuteReportPage;
            CommuteAlertSession.Current.SelectedCommuteAlert = CommuteAlertSession.Current.WorkToHome;
            CommuteAlertSession.Current.Start();
        }

        private void OnH2WFreqButton_Click(object sender, RoutedEventArgs e)
        {
            CommuteAlertSession.Current.LinkedPageName = PageUri.CommuteAlertFrequencyPage;
            CommuteAlertSession.Current.SelectedCommuteAlert = CommuteAlertSession.Current.HomeToWork;
            CommuteAlertSession.Current.Start();
        }

        private void OnW2HFreqButton_Click(object sender, RoutedEventArgs e)
        {
            CommuteAlertSession.Current.LinkedPageName = PageUri.CommuteAlertFrequencyPage;
            CommuteAlertSession.Current.SelectedCommuteAlert = CommuteAlertSession.Current.WorkToHome;
            CommuteAlertSession.Current.Start();
        }
        #endregion

        private async void OnSaveReportMenuItem_Click(object sender, EventArgs e)
        {
            // The session settings are copied into the view model first, because the view model's
            // values are what get passed on to SettingsViewModel afterwards.
            ShowLoadingPopup(StringResource.GetString("IDS_SAVING_REPORT"), true);
            _viewModel.HomeToWork = CommuteAlertSession.Current.HomeToWork ;
            _viewModel.WorkToHome = CommuteAlertSession.Current.WorkToHome;
            await _viewModel.SaveCommuteAlert();
            AsyncOperationCompleted(null);
            HideLoadingPopup();

            // Clearing the flag makes the next load of this page fetch from the server again
            // instead of reusing the session values.
            isSyncedFromServer = false;
            SettingsViewModel.Current.HomeToWork = _viewModel.HomeToWork;
            SettingsViewModel.Current.WorkToHome = _viewModel.WorkToHome;
            // The callback is optional and is invoked only when some code has set it on the
            // session.
            if (CommuteAlertSession.Current.CommuteSettingChangeComplete != null)
            {
                CommuteAlertSession.Current.CommuteSettingChangeComplete(this, null);
            }
            this.NavigationService.GoBack();
        }

        private void OnH2WTimePicker_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            // Picker changes are ignored while the alert is missing or inactive, so only an active
            // alert's delivery time is updated.
            if (CommuteAlertSession.Current.HomeToWork == null || !CommuteAlertSession.Current.HomeToWork.IsActive)
            {
                return;
            }

            CommuteAlertSession.Current.HomeToWork.DeliveryTime = (DateTime)e.NewDateTime;
        }

        private void OnW2HTimePicker_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            if (CommuteAlertSession.Current.WorkToHome == null || !CommuteAlertSession.Current.WorkToHome.IsActive)
            {
                return;
            }

            CommuteAlertSession.Current.WorkToHome.DeliveryTime = (DateTime)e.NewDateTime;
        }

        private void RemoveHomeAndWorkPanel()
        {
            if (this.H2WPanel.Parent == this.H2WParentPanel)
            {
                this.H2WParentPanel.Children.Remove(this.H2WPanel);
            }

            if (this.W2HPanel.Parent == this.W2HParentPanel)
            {
                this.W2HParentPanel.Children.Remove(this.W2HPanel);
            }
        }

        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            base.OnMessagePopupHiddenCompleted(sender, e);

            // The sender is treated as the closed message box; only the first-time warning,
            // matched by its ID, starts loading.
            CustomMessageBoxEx messageBox = sender as CustomMessageBoxEx;
            if (messageBox.ID == CommuteAlertWarningMessageId)
            {
                this.LoadData();
            }
        }

        private async void LoadData()
        {
            // The server is asked only once per page instance until a save. Later loads, such as
            // coming back from the frequency or report pages, reuse what the session holds.
            if(!isSyncedFromServer)
            {
                this.ShowLoadingPopup("", true);
                await _viewModel.RetrieveSettingsAsync();
                this.AsyncOperationCompleted(null);
                this.HideLoadingPopup();
                isSyncedFromServer = true;
                // From here the session holds the view model's setting objects, and every handler
                // on this page edits those.
                CommuteAlertSession.Current.HomeToWork = _viewModel.HomeToWork;
                CommuteAlertSession.Current.WorkToHome = _viewModel.WorkToHome;
            }
            if (CommuteAlertSession.Current.HomeToWork != null)
            {
                // Contains guards against adding the panel a second time, which would throw; an
                // inactive alert keeps its panel detached.
                if (!this.H2WParentPanel.Children.Contains(this.H2WPanel) && CommuteAlertSession.Current.HomeToWork.IsActive)
                {
                    this.H2WParentPanel.Children.Add(this.H2WPanel);
                }

                // The switch, time and frequency text are filled from the session, so the controls
                // show the session's current values rather than only the last fetch.
                this.H2WSwitch.IsChecked = CommuteAlertSession.Current.HomeToWork.IsActive;
                this.H2WTimePicker.Value = CommuteAlertSession.Current.HomeToWork.DeliveryTime;
                SetFreqButtonContent(this.H2WFreqButton, CommuteAlertSession.Current.HomeToWork.Frequency);
            }

            if (CommuteAlertSession.Current.WorkToHome != null)
            {
                if (!this.W2HParentPanel.Children.Contains(this.W2HPanel) && CommuteAlertSession.Current.WorkToHome.IsActive)
                {
                    this.W2HParentPanel.Children.Add(this.W2HPanel);
                }

                this.W2HSwitch.IsChecked = CommuteAlertSession.Current.WorkToHome.IsActive;
                this.W2HTimePicker.Value = CommuteAlertSession.Current.WorkToHome.DeliveryTime;
                SetFreqButtonContent(this.W2HFreqButton, CommuteAlertSession.Current.WorkToHome.Frequency);
            }
        }

        /// <summary>
        /// Turns a weekly frequency into button text. The daily, weekdays and weekend presets are
        /// checked in that order, and the first match wins. Otherwise each selected day's string is
        /// appended, Monday through Sunday.
        /// </summary>
        private void SetFreqButtonContent(Button frequencyButton, WeeklyFrequency frequency)
        {
            if (frequency.IsDaily)
            {
                frequencyButton.Content = StringResource.GetString("IDS_DAILY");
                return;
            }

            if (frequency.IsWeekdays)
            {
                frequencyButton.Content = StringResource.GetString("IDS_WEEKDAYS");
                return;
            }

            if (frequency.IsWeekends)
            {
                frequencyButton.Content = StringResource.GetString("IDS_WEEKEND");
                return;
            }

            StringBuilder frequencyTxt = new StringBuilder();
            if (frequency.Monday)
            {
                frequencyTxt.Append(StringResource.GetString("IDS_MON_SPECIAL"));
            }

            if (frequency.Tuesday)
            {
                frequencyTxt.Append(StringResource.GetString("IDS_TUE_SPECIAL"));
            }

            if (frequency.Wednesday)
            {
                frequencyTxt.Append(StringResource.GetString("IDS_WED_SPECIAL"));
            }

            if (frequency.Thursday)
            {
                frequencyTxt.Append(StringResource.GetString("IDS_THU_SPECIAL"));
            }

            if (frequency.Friday)
            {
                frequencyTxt.Append(StringResource.GetString("IDS_FRI_SPECIAL"));
            }

            if (frequency.Saturday)
            {
                frequencyTxt.Append(StringResource.GetString("IDS_SAT_SPECIAL"));
            }

            if (frequency.Sunday)
            {
                frequencyTxt.Append(StringResource.GetString("IDS_SUN_SPECIAL"));
            }

            string result = frequencyTxt.ToString();
            // The text is cut before its last comma, dropping a trailing separator: appended text
            // "A,B," becomes "A,B". With no comma at all, which includes the case where no day is
            // selected, the button is left blank.
            int lastComma = result.LastIndexOf(",");
            if (lastComma != -1)
            {
                frequencyButton.Content = result.Substring(0, lastComma);
            }
            else
            {
                frequencyButton.Content = "";
            }
        }
    }
}
