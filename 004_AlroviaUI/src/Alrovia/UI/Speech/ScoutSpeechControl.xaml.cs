/*
 * Runs a voice-command popup: a SpeechControlViewModel records and recognizes speech and raises
 * events that this control turns into view switches, error messages, retries or actions. A
 * recognized command starts route planning, opens a POI or address detail page, or runs a search
 * handed to a SearchSession, usually playing the command's audio as a voice prompt. Failed
 * recognitions are retried by a 2.5 second timer until MAX_RETRY_COUNT failures, then the control
 * cancels itself. Cancelling, from the button, the page's back key or exhausted retries, sets a
 * flag so a search still awaiting results does not open them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Device.Location;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Resources;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using KontagentLib;
using Alrovia.Foundation;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Media;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Addressing;
using Alrovia.Service.Logging;
using Alrovia.Service.Navigation;
using Alrovia.Service.Search;
using Alrovia.Service.Speech;
using Alrovia.Service.User;
using Alrovia.UI.Addressing;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Navigation;
using Alrovia.UI.Search;

namespace Alrovia.UI.Speech
{
    public partial class ScoutSpeechControl : UserControl
    {
        /// <summary>
        /// Failure limit checked in CheckIfNeedRestartSpeechSession: with 3, the first and second
        /// failures schedule a restart and the third cancels the popup.
        /// </summary>
        private const int MAX_RETRY_COUNT = 3;
        private SpeechControlViewModel _viewModel;
        /// <summary>
        /// Counts recognition failures for the life of this control; it is also sent with each
        /// logged request.
        /// </summary>
        private int _retryCount = 0;
        /// <summary>
        /// Created lazily on the first retry and reused for later ones; stopped on cancel so no
        /// restart fires after the popup closes.
        /// </summary>
        DispatcherTimer _retryTimer;
        /// <summary>
        /// Set only by OnCancelButton_Click and read after the search await, so a search that
        /// finishes after cancellation does not open results.
        /// </summary>
        private bool _isCancelled = false;
        public PopupContainer ParentPopupContainer
        {
            get;
            set;
        }
        public ScoutSpeechControl()
        {
            InitializeComponent();
            // Sizes the control to the whole host content so the popup covers the full screen.
            this.Height = System.Windows.Application.Current.Host.Content.ActualHeight;
            this.Width = System.Windows.Application.Current.Host.Content.ActualWidth;
            SayCommandTxb.Text = StringResource.GetString("IDS_SAY_A_COMMAND");
            ExampleTitle.Text = StringResource.GetString("IDS_EXAMPLES");
            FindGasTxb.Text = StringResource.GetString("IDS_FIND_GAS_STATION");
            DriveHomeTxb.Text = StringResource.GetString("IDS_DRIVE_HOME");
            DrivetoTxb.Text = StringResource.GetString("IDS_DRIVE_TO_LAS_VEGAS");
            CancelBtn.Content = StringResource.GetString("IDS_CANCEL");
            RecognizerCancelBtn.Content = StringResource.GetString("IDS_CANCEL");
            // The view model's events are wired before it becomes the DataContext and before the
            // session starts on Loaded, so no update is missed.
            _viewModel = new SpeechControlViewModel();
            _viewModel.LongSilenceUpdate += OnLongSilenceUpdate;
            _viewModel.RecognizingUpdate += OnRecognizingUpdate;
            _viewModel.RecordingUpdate += OnRecordingUpdate;
            _viewModel.SpeechError += OnSpeechError;
            _viewModel.SpeechCommand += OnSpeechCommand;
            this.DataContext = _viewModel;
            // Starts in the recorder view with the example commands visible.
            ShowRecorderView();

            // The speech session starts only once the control is loaded, not when it is
            // constructed.
            this.Loaded += ScoutSpeechControl_Loaded;
            // Detaches the back-key handler when the control leaves the tree, so a closed popup
            // does not react to later back presses.
            this.Unloaded += (s, args) =>
            {
                if (SpeechSession.Current != null && SpeechSession.Current.BasePage != null)
                    SpeechSession.Current.BasePage.BackKeyPress -= this.BasePage_BackKeyPress;
            };
            // The back-key hook is added only when a session with a base page exists; otherwise
            // the back key is not intercepted.
            if (SpeechSession.Current != null && SpeechSession.Current.BasePage != null)
            {
                SpeechSession.Current.BasePage.BackKeyPress += this.BasePage_BackKeyPress;
            }
        }
        /// <summary>
        /// Unsubscribes first so this handler runs at most once, then cancels exactly as the Cancel
        /// button does.
        /// </summary>
        private void BasePage_BackKeyPress(object sender, CancelEventArgs e)
        {
            SpeechSession.Current.BasePage.BackKeyPress -= this.BasePage_BackKeyPress;
            OnCancelButton_Click(this, null);
        }
        /// <summary>
        /// Dispatches on the command's runtime type; async void because the current-location and
        /// search branches await. Non-search commands close the popup at the end, after any await,
        /// while the search branch closes it itself only when not cancelled.
        /// </summary>
        private async void OnSpeechCommand(object sender, SpeechCommand cmd)
        {
            if (cmd is SpeechCommandDriveTo)
            {
                var parameter = cmd as SpeechCommandDriveTo;
                // Drive commands build a NavigationSession carrying the recognized audio and start
                // route planning; the home, work and resume-trip branches differ only in
                // destination and address source.
                var session = new NavigationSession { Destination = parameter.Destination, ExtraAudioData = cmd.AudioData, AddressSource = "11", AddressType = "5", AddressInput = "1" };
                session.StartRoutePlanning();
                MISLogService.ReportDsrRequest("3", _retryCount.ToString());
            }
            else if (cmd is SpeechCommandDriveHome)
            {
                var parameter = cmd as SpeechCommandDriveHome;
                var session = new NavigationSession { Destination = User.Current.Home, ExtraAudioData = cmd.AudioData, AddressSource = "11", AddressType = "5", AddressInput = "1" };
                session.StartRoutePlanning();
                MISLogService.ReportDsrRequest("3", _retryCount.ToString());

            }
            else if (cmd is SpeechCommandDriveWork)
            {
                var parameter = cmd as SpeechCommandDriveWork;
                var session = new NavigationSession { Destination = User.Current.Work, ExtraAudioData = cmd.AudioData, AddressSource = "11", AddressType = "5", AddressInput = "1" };
                session.StartRoutePlanning();
                MISLogService.ReportDsrRequest("3", _retryCount.ToString());
            }
            else if (cmd is SpeechCommandResumeTrip)
            {
                var parameter = cmd as SpeechCommandResumeTrip;
                var session = new NavigationSession { Destination = NavigationService.GetResumeTrip().Address, ExtraAudioData = cmd.AudioData, AddressSource = "2", AddressType = "5", AddressInput = "1" };
                session.StartRoutePlanning();
                MISLogService.ReportDsrRequest("3", _retryCount.ToString());
            }
            else if (cmd is SpeechCommandMap)
            {
                var parameter = cmd as SpeechCommandMap;
                // Map commands open a detail page for the target and play the command's audio as a
                // prompt.
                GoToDetailPage(parameter.Target);
                PlayVoicePrompt(parameter.AudioData);
                MISLogService.ReportDsrRequest("5", _retryCount.ToString());
            }
            else if (cmd is SpeechCommandMapCurrentLocation)
            {
                var parameter = cmd as SpeechCommandMapCurrentLocation;
                var geocoder = new Geocoder();
                // Reverse-geocodes the last known location and wraps the resulting address in a
                // new POI, which GoToDetailPage sends to the address page because it has no
                // positive numeric identity.
                var result = await geocoder.ReverseGeocodingAsync(LocationProvider.Default.LastKnown.Location);
                POI poi = new POI();
                poi.Address = result.Result;
                this.GoToDetailPage(poi);
                PlayVoicePrompt(parameter.AudioData);
                MISLogService.ReportDsrRequest("5", _retryCount.ToString());
            }
            else if (cmd is SpeechCommandMapHome)
            {
                var parameter = cmd as SpeechCommandMapHome;
                GoToDetailPage(User.Current.Home);
                PlayVoicePrompt(parameter.AudioData);
                MISLogService.ReportDsrRequest("5", _retryCount.ToString());
            }
            else if (cmd is SpeechCommandMapWork)
            {
                var parameter = cmd as SpeechCommandMapWork;
                GoToDetailPage(User.Current.Work);
                PlayVoicePrompt(parameter.AudioData);
                MISLogService.ReportDsrRequest("5", _retryCount.ToString());
            }
            else if (cmd is SpeechCommandSearch)
            {
                var parameter = cmd as SpeechCommandSearch;
                // Switches to the recognizer view, then replaces its wait text with the search key
                // and shows the searching text; OnCancelButton_Click later checks that handling
                // text to tell a cancel during search from other cancels.
                ShowRecognizerView();
                this.RecognizerMessageText.Visibility = Visibility.Visible;
                this.RecognizerMessageText.Text = parameter.Service.Key;
                this.RecognizerHandlingText.Visibility = Visibility.Visible;
                this.RecognizerHandlingText.Text = StringResource.GetString("IDS_SEARCHING");
                PlayVoicePrompt(parameter.AudioData);
                // The popup stays open while the search runs so the user can still cancel it.
                await parameter.Service.SearchAsync();
                if (!_isCancelled)
                {
                    PopupManager.CloseMeAsPopup(this);
                SearchSession session = new SearchSession();
                session.SearchSvr = parameter.Service;
                session.SearchKey = parameter.Service.Key;
                session.SearchRequest = parameter.Service.SearchRequest;
                // When the speech session holds a current route, the search is run along that
                // route, from its origin to its destination.
                if(SpeechSession.Current.CurrentRoute!=null)
                {
                    session.SearchAlongRoute = SpeechSession.Current.CurrentRoute;
                    session.SearchAlongOri = SpeechSession.Current.Origin;
                    session.SearchAlongDes = SpeechSession.Current.Destination;
                    session.SearchAlongPageType = SearchAlongPageType.SearchAlong;
                }
                var poi = new POI();
                // Centers the nearby search on the current map center rather than the device
                // location.
                poi.Address.Location = MapCenter.Default.MapCenterLocation;
                session.NearbyPOI = poi;
                session.IsFuzzySearch = true;
                session.HandleSearchResult();

                MISLogService.ReportDsrRequest("1", _retryCount.ToString());
            }

            }
            if (!(cmd is SpeechCommandSearch))
            {
                PopupManager.CloseMeAsPopup(this);
            }
        }

        /// <summary>
        /// Chooses the page by the POI's identity: a positive numeric identity such as "42" opens
        /// the POI detail page, while a non-numeric, zero, negative or null identity leaves poiId
        /// at 0 and opens the address detail page. A null POI does nothing.
        /// </summary>
        private void GoToDetailPage(POI poi)
        {
            if (poi != null)
            {

                long poiId = 0;
                long.TryParse(poi.Identity, out poiId);
                if (poiId > 0)
                {
                    POIDetailSession.Current = new POIDetailSession();
                    POIDetailSession.Current.FromType = POIDetailFromType.DSR;
                    POIDetailSession.Current.POI = poi;
                    POIDetailSession.Current.GoToPOIDetailPage();
                }
                else
                {
                    AddrDetailSession.Current = new AddrDetailSession();
                    AddrDetailSession.Current.DetailAddress = poi;
                    AddrDetailSession.Current.ShowAddrDetailPage();
                }
            }
        }

        /// <summary>
        /// Plays only when there is at least one audio chunk, the voice-prompt premium feature is
        /// available, and guidance is Voice or VoiceAndSounds. Each byte array becomes one
        /// AudioTrack, and all of them are merged into a single track that is played once.
        /// </summary>
        private void PlayVoicePrompt(IList<byte[]> audioData)
        {
            if (audioData != null && audioData.Count > 0)
            {
                if (User.Current.IsFeatureAvailable(PremiumFeature.VoicePrompt))
                {
                    NavigationGuidance sdsv = User.Current.Preferences.NavigationGuidance;
                    if (NavigationGuidance.Voice == sdsv || NavigationGuidance.VoiceAndSounds == sdsv)
                    {
                        var audioTracks = new List<AudioTrack>();
                        foreach (var voiceItem in audioData)
                        {
                            var audioTrack = new AudioTrack();
                            audioTrack.Data = voiceItem;
                            audioTracks.Add(audioTrack);
                        }

                        AudioTrack output = MP3Merger.Merge(audioTracks);
                        AudioPlayer.Current.Play(output, AudioPlayOption.Single);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a single-page address selection flow titled for home or work, subscribes a
        /// completion handler that captures isHome, and then starts the flow with Next.
        /// </summary>
        private void EnterSettingPage(bool isHome=true)
        {
            AddressSelectMediator.Current = new AddressSelectMediator();

            PageInfo pageInfo = new PageInfo();
            pageInfo.PageUri = PageUri.TwoBoxPage;
            pageInfo.Title = StringResource.GetString("IDS_SETTINGS");
            pageInfo.SecondTitle = StringResource.GetString("IDS_HOME_ADDRESS");
            if (!isHome)
            {
                pageInfo.SecondTitle = StringResource.GetString("IDS_WORK_ADDRESS");
            }
            AddressSelectMediator.Current.AppendPage(pageInfo);

            AddressSelectMediator.Current.POISelectCompleted += (sender, e) =>
            {
                // An address already in use shows a message and keeps the selection from being
                // saved.
                if (CheckHomeWorkAddress(isHome, e))
                {
                    return;
                }
                if (isHome)
                {
                    HandleSettingHomePage();
                }
                else
                {
                    HandleSettingWorkPage();
                }
            };
            AddressSelectMediator.Next();
        }
        private void HandleSettingWorkPage()
        {
            // The selection is read before the mediator is rolled back; nothing is saved when the
            // user selected no address.
            var selectedPOI = AddressSelectMediator.Current.AddressSelected;
            AddressSelectMediator.Current.RollbackToCurrent();
            if (selectedPOI != null)
            {
                User.Current.Work = selectedPOI;
                // The saved entry's name is replaced with the localized label, and the server
                // update is started without awaiting it.
                User.Current.Work.Name = StringResource.GetString("IDS_WORK");
                User.Current.UpdateWorkAsync();
            }
        }

        private void HandleSettingHomePage()
        {
            var selectedPOI = AddressSelectMediator.Current.AddressSelected;
            AddressSelectMediator.Current.RollbackToCurrent();
            if (selectedPOI != null)
            {
                User.Current.Home = selectedPOI;
                User.Current.Home.Name = StringResource.GetString("IDS_HOME");
                User.Current.UpdateHomeAsync();
            }
        }

        /// <summary>
        /// Returns true when UIHelper reports the address as already used, after showing a message
        /// on the current page and marking the POISelectedArgs as not clean. Returns false
        /// otherwise, letting the save go ahead.
        /// </summary>
        private bool CheckHomeWorkAddress(bool isHome, EventArgs e)
        {
            if (UIHelper.CheckAddressUsed(AddressSelectMediator.Current.AddressSelected, isHome))
            {
                PhoneApplicationFrame rootFrame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
                AlroviaPhonePage currentPage = rootFrame.Content as AlroviaPhonePage;
                currentPage.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_EXIST_ADDRESS"), "", null);
                POISelectedArgs pOISelectedArgs = e as POISelectedArgs;
                if (pOISelectedArgs != null)
                {
                    pOISelectedArgs.IsClean = false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Errors fall into three groups. UnknownError changes nothing. Home or work not set asks
        /// with an OK/Cancel box, opens the settings flow on OK, and closes the popup either way.
        /// The rest show a message, and only the recognition failures also count toward a retry.
        /// </summary>
        private void OnSpeechError(object sender, SpeechError e)
        {
            switch (e.ErrorCode)
            {
                case SpeechErrorCode.UnknownError:
                    {
                        break;
                    }
                case SpeechErrorCode.HomeNotSet:
                    {
                        if(MessageBoxResult.OK==MessageBox.Show(StringResource.GetString("IDS_SET_UP_HOME_NOW"), StringResource.GetString("IDS_ERROR_DSR_HOME_NOT_SET"), MessageBoxButton.OKCancel))
                        {
                            EnterSettingPage();
                        }
                        PopupManager.CloseMeAsPopup(this);
                        break;
                    }
                case SpeechErrorCode.WorkNotSet:
                    {
                        if (MessageBoxResult.OK == MessageBox.Show(StringResource.GetString("IDS_SET_UP_WORK_NOW"), StringResource.GetString("IDS_ERROR_DSR_WORK_NOT_SET"), MessageBoxButton.OKCancel))
                        {
                            EnterSettingPage(false);
                        }
                        PopupManager.CloseMeAsPopup(this);
                        break;
                    }
                // Server and network errors show the unavailable message without scheduling a
                // retry, leaving the popup open.
                case SpeechErrorCode.ServerReportsError:
                    {
                        ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_UNAVAILABLE"));
                        break;
                    }
                case SpeechErrorCode.NetworkError:
                    {
                        ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_UNAVAILABLE"));
                        break;
                    }
                case SpeechErrorCode.CantUnderstand:
                    {
                        ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_DID_NOT_RECOGNIZE"));
                        CheckIfNeedRestartSpeechSession();
                        break;
                    }
                case SpeechErrorCode.NoTripToResume:
                    {
                        ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_NO_TRIP_TO_RESUME"));
                        CheckIfNeedRestartSpeechSession();
                        break;
                    }
                case SpeechErrorCode.NoSpeechDetected:
                    {
                        ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_DID_NOT_RECOGNIZE"));
                        CheckIfNeedRestartSpeechSession();
                        break;
                    }
                case SpeechErrorCode.TooMuchNoise:
                    {
                        ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_DID_NOT_RECOGNIZE"));
                        CheckIfNeedRestartSpeechSession();
                        break;
                    }
            }
        }

        private void OnRecordingUpdate(object sender, EventArgs e)
        {
            ShowRecorderView();
        }

        private void OnRecognizingUpdate(object sender, EventArgs e)
        {
            ShowRecognizerView();
        }

        /// <summary>
        /// A long silence counts as a failed recognition, just like CantUnderstand.
        /// </summary>
        private void OnLongSilenceUpdate(object sender, EventArgs e)
        {
            ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_DID_NOT_RECOGNIZE"));
            CheckIfNeedRestartSpeechSession();
        }

        /// <summary>
        /// Increments the failure count, then either schedules a restart after 2.5 seconds or
        /// cancels once the count reaches MAX_RETRY_COUNT. The tick handler restarts the session
        /// and stops the timer, so each Start yields one restart.
        /// </summary>
        private void CheckIfNeedRestartSpeechSession()
        {
            _retryCount++;
            if (_retryCount < MAX_RETRY_COUNT)
            {
                if (_retryTimer == null)
                {
                    _retryTimer = new DispatcherTimer();
                    _retryTimer.Interval = TimeSpan.FromMilliseconds(2500);
                    _retryTimer.Tick += (_source, _arg) =>
                    {
                        _viewModel.RestartSpeechSession();
                        _retryTimer.Stop();
                    };
                }
                _retryTimer.Start();
            }
            else
            {
                OnCancelButton_Click(this, null);
            }
        }

        private void ScoutSpeechControl_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel.StartSpeechSession();
        }

        /// <summary>
        /// The recognizer view hides the recorder grid and shows a progress indicator with the
        /// please-wait text; the search branch may overwrite that text afterwards.
        /// </summary>
        private void ShowRecognizerView()
        {
            RecorderGrid.Visibility = Visibility.Collapsed;
            RecognizerGrid.Visibility = Visibility.Visible;
            ProgressIndicator.Visibility = Visibility.Visible;
            RecognizerMessageText.Visibility = Visibility.Visible;
            RecognizerMessageText.Text = StringResource.GetString("IDS_PLEASE_WAIT");
            RecognizerHandlingText.Visibility = Visibility.Collapsed;
        }

        private void ShowRecorderView()
        {
            RecorderGrid.Visibility = Visibility.Visible;
            RecognizerGrid.Visibility = Visibility.Collapsed;
            ExampleTitle.Visibility = Visibility.Visible;
            ExampleBody.Visibility = Visibility.Visible;
            RecorderMessageText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Errors are shown in the recorder grid in place of the examples; ShowRecorderView later
        /// hides the message and shows the examples again.
        /// </summary>
        private void ShowDsrErrorMessage(string msg)
        {
            RecorderGrid.Visibility = Visibility.Visible;
            RecognizerGrid.Visibility = Visibility.Collapsed;
            ExampleTitle.Visibility = Visibility.Collapsed;
            ExampleBody.Visibility = Visibility.Collapsed;
            RecorderMessageText.Visibility = Visibility.Visible;
            RecorderMessageText.Text = msg;
        }

        /// <summary>
        /// Shared by the Cancel button, the back key and exhausted retries. It sets the cancel
        /// flag, closes the popup, stops any pending restart and cancels the view model's session.
        /// </summary>
        private void OnCancelButton_Click(object sender, RoutedEventArgs e)
        {
            _isCancelled = true;
            PopupManager.CloseMeAsPopup(this);
            if (_retryTimer != null)
                _retryTimer.Stop();
            _viewModel.CancelSpeechSession();
            // The recorder grid hidden together with visible handling text matches the state the
            // search branch sets, so that case is reported as a voice cancel; every other cancel,
            // including back key and exhausted retries, is reported as manual.
            if ((RecorderGrid.Visibility == Visibility.Collapsed) && (RecognizerHandlingText.Visibility == Visibility.Visible))
            {
                Kontagent.CustomEvent("DSR_voice_cancel", "DSR", 1);
            }
            else
            {
                Kontagent.CustomEvent("DSR_manual_cancel", "DSR", 1);
            }
        }
    }
}
