/*
 * Runs a voice-command popup: once the control loads it starts a recognition session, switches
 * between recorder, recognizer and error views as the view model raises events, and turns each
 * recognized command into route planning, a detail page or a search. Control flows from the view
 * model's events into the handlers below. A handled command ends by closing the popup. Recognition
 * failures show a message and go through CheckIfNeedRestartSpeechSession, which restarts the
 * session after a delay until the retry limit is reached. _retryCount is shared by that retry
 * logic and by every ReportDsrRequest call, and _isCancelled stops a search that is still pending
 * from opening results after a cancel.
 */
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using System.Windows;
using System;
using System.Collections.Generic;
using Alrovia.Service.Speech;
using Alrovia.Foundation.Media;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Navigation;
using Alrovia.UI.Search;
using Alrovia.UI.Controls;
using Alrovia.Service.Logging;
using Alrovia.Service.Search;
using Alrovia.Foundation.Locationing;
using KontagentLib;
using Alrovia.Service.Addressing;
using Alrovia.Service.Navigation;
using Alrovia.UI.Application;
using Alrovia.Foundation.Primitives;

namespace Alrovia.UI.Speech
{
    public partial class SpeechControl : UserControl
    {
        /// <summary>
        /// Compared after the increment in CheckIfNeedRestartSpeechSession: failures one and two
        /// (count 1 and 2) schedule a restart, and the third (count 3) cancels, so the user gets
        /// three attempts in all.
        /// </summary>
        int MAX_RETRY_COUNT = 3;

        /// <summary>
        /// Owns the recognition session; its five events drive this control, and it is also the
        /// DataContext for bindings.
        /// </summary>
        private SpeechControlViewModel _viewModel;

        /// <summary>
        /// Counts failed recognitions for this control instance; it is only incremented, and its
        /// value is sent with every ReportDsrRequest call.
        /// </summary>
        private int _retryCount;

        /// <summary>
        /// Created on the first retry and reused afterwards; OnCancelButton_Click stops it so that
        /// no restart fires after the popup closes.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _retryTimer;

        public Alrovia.UI.Controls.PopupContainer ParentPopupContainer
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by OnCancelButton_Click; the search branch of OnSpeechCommand checks it after
        /// its await.
        /// </summary>
        private bool _isCancelled;

        public SpeechControl()
        {
            InitializeComponent();

            // All visible labels come from localized string resources, looked up by key.
            this.SayCommandTxb.Text = StringResource.GetString("IDS_SAY_A_COMMAND");

            this.ExampleTitle.Text = StringResource.GetString("IDS_EXAMPLES");

            this.FindGasTxb.Text = StringResource.GetString("IDS_FIND_GAS_STATION");

            this.DriveHomeTxb.Text = StringResource.GetString("IDS_DRIVE_HOME");

            this.DrivetoTxb.Text = StringResource.GetString("IDS_DRIVE_TO_LAS_VEGAS");

            this.CancelBtn.Content = StringResource.GetString("IDS_CANCEL");

            this.RecognizerCancelBtn.Content = StringResource.GetString("IDS_CANCEL");

            // The handlers are attached before StartSpeechSession runs in the Loaded handler, so
            // no early event is missed.
            this._viewModel = new SpeechControlViewModel();

            this._viewModel.LongSilenceUpdate += OnLongSilenceUpdate;

            this._viewModel.RecognizingUpdate += OnRecognizingUpdate;

            this._viewModel.RecordingUpdate += OnRecordingUpdate;

            this._viewModel.SpeechError += OnSpeechError;

            this._viewModel.SpeechCommand += OnSpeechCommand;

            this.DataContext = _viewModel;

            // Opens in the recorder view with the example phrases shown.
            this.ShowRecorderView();

            // The session starts on Loaded rather than here, so recognition begins only once the
            // control is in the visual tree.
            this.Loaded += SpeechControl_Loaded;
            // Detaches the back-key handler when the control leaves the tree, so the page stops
            // calling into a closed popup.
            this.Unloaded += (s, args) =>
            {
                if (SpeechSession.Current != null && SpeechSession.Current.BasePage != null)
                    SpeechSession.Current.BasePage.BackKeyPress -= BasePage_BackKeyPress;
            };

            // The back key works as Cancel only when a speech session with a base page exists when
            // the control is built.
            if (SpeechSession.Current != null && SpeechSession.Current.BasePage != null)
            {
                SpeechSession.Current.BasePage.BackKeyPress += BasePage_BackKeyPress;
            }
        }

        /// <summary>
        /// Unsubscribes itself before cancelling, so a later back press does not run the cancel
        /// path again; it does not set e.Cancel.
        /// </summary>
        void BasePage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SpeechSession.Current.BasePage.BackKeyPress -= BasePage_BackKeyPress;
            OnCancelButton_Click(this, null);
        }

        /// <summary>
        /// Chooses a detail page from the POI's Identity: a value that parses to a positive long,
        /// such as "12345", opens the POI detail page, while a non-numeric, zero or negative value
        /// opens the address detail page. A null poi does nothing.
        /// </summary>
        private void GoToDetailPage(POI poi)
        {
            if (poi != null)
            {
                long longId = 0;
                // On a failed parse TryParse leaves longId at 0, which sends the POI to the
                // address branch.
                long.TryParse(poi.Identity, out longId);
                if (longId > 0)
                {
                    POIDetailSession.Current = new POIDetailSession();

                    POIDetailSession.Current.FromType = POIDetailFromType.DSR;

                    POIDetailSession.Current.POI = poi;

                    POIDetailSession.Current.GoToPOIDetailPage();
                }
                else
                {
                    Alrovia.UI.Addressing.AddrDetailSession.Current = new Alrovia.UI.Addressing.AddrDetailSession();
                    Alrovia.UI.Addressing.AddrDetailSession.Current.DetailAddress = poi;
                    Alrovia.UI.Addressing.AddrDetailSession.Current.ShowAddrDetailPage();
                }
            }
        }

        /// <summary>
        /// Dispatches on the concrete command type. Drive commands build a NavigationSession and
        /// start route planning, map commands open a detail page and play the prompt, and search
        /// awaits the query before opening results. Every branch except search relies on the shared
        /// close after the chain.
        /// </summary>
        private async void OnSpeechCommand(object sender, SpeechCommand cmd)
        {
            if (cmd is SpeechCommandDriveTo)
            {
                SpeechCommandDriveTo driveToCommand = cmd as SpeechCommandDriveTo;

                // Each drive branch sets the same AddressType and AddressInput codes; only resume
                // trip uses a different AddressSource.
                NavigationSession navSession = new NavigationSession();

                navSession.Destination = driveToCommand.Destination;

                navSession.ExtraAudioData = driveToCommand.AudioData;

                navSession.AddressSource = "11";

                navSession.AddressType = "5";

                navSession.AddressInput = "1";

                // Route planning starts before the popup closes, and the popup closes only after
                // this handler returns from the chain.
                navSession.StartRoutePlanning();

                // The first argument marks the command group ("3" for drive, "5" for map, "1" for
                // search); the second is how many failed attempts came before it.
                MISLogService.ReportDsrRequest("3", this._retryCount.ToString());
            }
            else if (cmd is SpeechCommandDriveHome)
            {
                SpeechCommandDriveHome driveHomeCommand = cmd as SpeechCommandDriveHome;

                NavigationSession navSession = new NavigationSession();

                navSession.Destination = User.Current.Home;

                navSession.ExtraAudioData = driveHomeCommand.AudioData;

                navSession.AddressSource = "11";

                navSession.AddressType = "5";

                navSession.AddressInput = "1";

                navSession.StartRoutePlanning();

                MISLogService.ReportDsrRequest("3", this._retryCount.ToString());
            }
            else if (cmd is SpeechCommandDriveWork)
            {
                SpeechCommandDriveWork driveWorkCommand = cmd as SpeechCommandDriveWork;

                NavigationSession navSession = new NavigationSession();

                navSession.Destination = User.Current.Work;

                navSession.ExtraAudioData = driveWorkCommand.AudioData;

                navSession.AddressSource = "11";

                navSession.AddressType = "5";

                navSession.AddressInput = "1";

                navSession.StartRoutePlanning();

                MISLogService.ReportDsrRequest("3", this._retryCount.ToString());
            }
            else if (cmd is SpeechCommandResumeTrip)
            {
                SpeechCommandResumeTrip resumeTripCommand = cmd as SpeechCommandResumeTrip;

                NavigationSession navSession = new NavigationSession();

                // The destination is taken from NavigationService's saved resume trip.
                navSession.Destination = NavigationService.GetResumeTrip().Address;

                navSession.ExtraAudioData = resumeTripCommand.AudioData;

                navSession.AddressSource = "2";

                navSession.AddressType = "5";

                navSession.AddressInput = "1";

                navSession.StartRoutePlanning();

                MISLogService.ReportDsrRequest("3", this._retryCount.ToString());
            }

            #region SpeechCommandMap

            else if (cmd is SpeechCommandMap)
            {
                SpeechCommandMap mapCommand = cmd as SpeechCommandMap;

                GoToDetailPage(mapCommand.Target);

                PlayVoicePrompt(mapCommand.AudioData);

                MISLogService.ReportDsrRequest("5", this._retryCount.ToString());
            }
            else if (cmd is SpeechCommandMapCurrentLocation)
            {
                SpeechCommandMapCurrentLocation currLocationCommand = cmd as SpeechCommandMapCurrentLocation;

                Geocoder geoService = new Geocoder();

                // Awaited, so the popup stays open until reverse geocoding returns; _isCancelled
                // is not checked after this await.
                ReverseGeocodingResult result = await geoService.ReverseGeocodingAsync(LocationProvider.Default.LastKnown.Location);

                POI poi = new POI();

                // Only the Address is filled from the geocoding result, and GoToDetailPage then
                // chooses the page from this POI's Identity.
                poi.Address = result.Result;


                GoToDetailPage(poi);

                PlayVoicePrompt(currLocationCommand.AudioData);

                MISLogService.ReportDsrRequest("5", this._retryCount.ToString());
            }
            else if (cmd is SpeechCommandMapHome)
            {
                SpeechCommandMapHome homeCommand = cmd as SpeechCommandMapHome;

                GoToDetailPage(User.Current.Home);

                PlayVoicePrompt(homeCommand.AudioData);

                MISLogService.ReportDsrRequest("5", this._retryCount.ToString());
            }
            else if (cmd is SpeechCommandMapWork)
            {
                SpeechCommandMapWork workCommand = cmd as SpeechCommandMapWork;

                GoToDetailPage(User.Current.Work);

                PlayVoicePrompt(workCommand.AudioData);

                MISLogService.ReportDsrRequest("5", this._retryCount.ToString());
            }

            #endregion

            else if (cmd is SpeechCommandSearch)
            {
                SpeechCommandSearch searchCommand = cmd as SpeechCommandSearch;

                // ShowRecognizerView sets the message to "please wait" and hides the handling
                // text, so the two texts are set after it. A visible handling text is also what
                // OnCancelButton_Click uses to log a voice cancel.
                this.ShowRecognizerView();

                this.RecognizerMessageText.Visibility = System.Windows.Visibility.Visible;

                this.RecognizerMessageText.Text = searchCommand.Service.Key;

                this.RecognizerHandlingText.Visibility = System.Windows.Visibility.Visible;

                this.RecognizerHandlingText.Text = StringResource.GetString("IDS_SEARCHING");

                PlayVoicePrompt(searchCommand.AudioData);

                // The search can take time; if the user cancels meanwhile the popup is already
                // closed, so the method returns without opening results.
                await searchCommand.Service.SearchAsync();

                if (this._isCancelled)
                    return;

                // The search branch closes the popup itself, after the results are ready, because
                // the shared close below skips search commands.
                PopupManager.CloseMeAsPopup(this);

                SearchSession searchSession = new SearchSession();

                searchSession.SearchSvr = searchCommand.Service;

                searchSession.SearchKey = searchCommand.Service.Key;

                searchSession.SearchRequest = searchCommand.Service.SearchRequest;

                // When the speech session has a current route, the search runs along that route
                // and reuses its origin and destination.
                if (SpeechSession.Current.CurrentRoute != null)
                {
                    searchSession.SearchAlongRoute = SpeechSession.Current.CurrentRoute;

                    searchSession.SearchAlongOri = SpeechSession.Current.Origin;

                    searchSession.SearchAlongDes = SpeechSession.Current.Destination;

                    searchSession.SearchAlongPageType = SearchAlongPageType.SearchAlong;
                }
                
                // Results are anchored to the current map centre, not the device location.
                POI nearbyPOI = new POI();

                nearbyPOI.Address.Location = MapCenter.Default.MapCenterLocation;

                searchSession.NearbyPOI = nearbyPOI;

                searchSession.IsFuzzySearch = true;

                searchSession.HandleSearchResult();

                MISLogService.ReportDsrRequest("1", _retryCount.ToString());

            }

            // Every non-search command, including any unmatched type, closes the popup here.
            if (!(cmd is SpeechCommandSearch))
            {
                PopupManager.CloseMeAsPopup(this);
            }

        }

        /// <summary>
        /// Plays the prompt only when audio is present, the turn-by-turn feature is available, and
        /// guidance is Full or UIOnly; otherwise the command still runs without sound.
        /// </summary>
        private void PlayVoicePrompt(IList<byte[]> audioData)
        {
            if (audioData != null && audioData.Count > 0)
            {
                if (User.Current.IsFeatureAvailable(PremiumFeature.TurnByTurn))
                {
                    NavigationGuidance ng = User.Current.Preferences.NavigationGuidance;

                    if (NavigationGuidance.Full == ng || NavigationGuidance.UIOnly == ng)
                    {
                        IList<AudioTrack> tracks = new List<AudioTrack>();
                        foreach (byte[] o in audioData)
                        {
                            AudioTrack aTrack = new AudioTrack();
                            aTrack.Data = o;
                            tracks.Add(aTrack);
                        }

                        // The chunks are merged into one MP3 track in list order and played
                        // asynchronously, so the caller continues at once.
                        AudioTrack track = MP3Merger.Merge(tracks);

                        AudioPlayer.Current.Play(track, AudioPlayOption.Asynchronous);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a one-page address picker titled for home (the default) or work, and stores the
        /// chosen address when selection completes. A new mediator is created on each call, so the
        /// handler is attached to that instance only.
        /// </summary>
        private void EnterSettingPage(bool isHome = true)
        {
            Alrovia.UI.Addressing.AddressSelectMediator.Current = new Alrovia.UI.Addressing.AddressSelectMediator();

            Alrovia.UI.Addressing.PageInfo addressPageInfo = new Alrovia.UI.Addressing.PageInfo();

            addressPageInfo.PageUri = PageUri.TwoBoxPage;

            addressPageInfo.Title = StringResource.GetString("IDS_SETTINGS");

            addressPageInfo.SecondTitle = StringResource.GetString("IDS_HOME_ADDRESS");

            if (!isHome)
            {
                addressPageInfo.SecondTitle = StringResource.GetString("IDS_WORK_ADDRESS");
            }

            Alrovia.UI.Addressing.AddressSelectMediator.Current.AppendPage(addressPageInfo);

            // The lambda captures isHome, so one handler serves both home and work.
            Alrovia.UI.Addressing.AddressSelectMediator.Current.POISelectCompleted += (sender, e) =>
            {
                // An address that is already in use stops here with a message, and nothing is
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

            // The handler must be attached before Next starts navigation, or the completion could
            // be missed.
            Alrovia.UI.Addressing.AddressSelectMediator.Next();
        }

        /// <summary>
        /// Reads the selection before RollbackToCurrent. The Name set afterwards applies to that
        /// same selected POI object, and the server update is started without being awaited.
        /// </summary>
        private void HandleSettingWorkPage()
        {
            POI workAddress = Alrovia.UI.Addressing.AddressSelectMediator.Current.AddressSelected;

            Alrovia.UI.Addressing.AddressSelectMediator.Current.RollbackToCurrent();

            if (workAddress != null)
            {
                Alrovia.Service.User.User.Current.Work = workAddress;

                Alrovia.Service.User.User.Current.Work.Name = StringResource.GetString("IDS_WORK");

                Alrovia.Service.User.User.Current.UpdateWorkAsync();
            }
        }

        /// <summary>
        /// Same steps as HandleSettingWorkPage, for the home slot.
        /// </summary>
        private void HandleSettingHomePage()
        {
            POI homeAddress = Alrovia.UI.Addressing.AddressSelectMediator.Current.AddressSelected;

            Alrovia.UI.Addressing.AddressSelectMediator.Current.RollbackToCurrent();

            if (homeAddress != null)
            {
                Alrovia.Service.User.User.Current.Home = homeAddress;

                Alrovia.Service.User.User.Current.Home.Name = StringResource.GetString("IDS_HOME");

                Alrovia.Service.User.User.Current.UpdateHomeAsync();
            }
        }

        /// <summary>
        /// Returns true when UIHelper.CheckAddressUsed flags the selected address for this slot. It
        /// shows a message on the current page and clears IsClean when the args are
        /// POISelectedArgs; returning false lets the caller save the address.
        /// </summary>
        private bool CheckHomeWorkAddress(bool isHome, EventArgs e)
        {

            if (UIHelper.CheckAddressUsed(Alrovia.UI.Addressing.AddressSelectMediator.Current.AddressSelected, isHome))
            {
                //abort

                PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;

                // The message is shown on whichever AlroviaPhonePage the root frame is currently
                // displaying.
                AlroviaPhonePage parentPage = frame.Content as AlroviaPhonePage;

                parentPage.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_EXIST_ADDRESS"), "", null);

                Alrovia.UI.Addressing.POISelectedArgs eargs = e as Alrovia.UI.Addressing.POISelectedArgs;

                if (eargs != null)
                {
                    eargs.IsClean = false;
                }

                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Home and work not set ask OK/Cancel and open settings on OK, closing the popup either
        /// way. Unavailable and network errors show a message with no retry, so the popup stays
        /// until cancelled. Recognition failures show a message and go through the retry logic, and
        /// any other code is ignored.
        /// </summary>
        private void OnSpeechError(object sender, SpeechError e)
        {
            switch (e.ErrorCode)
            {
                case SpeechErrorCode.NotSetHome:
                    {
                        if (MessageBoxResult.OK ==
                            MessageBox.Show(StringResource.GetString("IDS_SET_UP_HOME_NOW"),
                            StringResource.GetString("IDS_ERROR_DSR_HOME_NOT_SET"),
                            MessageBoxButton.OKCancel))
                        {
                            EnterSettingPage();
                        }

                        PopupManager.CloseMeAsPopup(this);

                        break;
                    }
                case SpeechErrorCode.NotSetWork:
                    {
                        if (MessageBoxResult.OK ==
                            MessageBox.Show(StringResource.GetString("IDS_SET_UP_WORK_NOW"),
                            StringResource.GetString("IDS_ERROR_DSR_WORK_NOT_SET"),
                            MessageBoxButton.OKCancel))
                        {
                            EnterSettingPage(false);
                        }

                        PopupManager.CloseMeAsPopup(this);

                        break;
                    }
                case SpeechErrorCode.Unavailable:
                    {
                        // No retry here: a restart would fail the same way while the service or
                        // network is down.
                        this.ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_UNAVAILABLE"));
                        break;
                    }
                case SpeechErrorCode.NetworkError:
                    {
                        this.ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_UNAVAILABLE"));
                        break;
                    }
                case SpeechErrorCode.NotResolvedResult:
                    {
                        this.ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_DID_NOT_RECOGNIZE"));

                        CheckIfNeedRestartSpeechSession();

                        break;
                    }
                case SpeechErrorCode.NoTripToResume:
                    {
                        this.ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_NO_TRIP_TO_RESUME"));

                        CheckIfNeedRestartSpeechSession();

                        break;
                    }
                case SpeechErrorCode.NoSpeech:
                    {
                        this.ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_DID_NOT_RECOGNIZE"));

                        CheckIfNeedRestartSpeechSession();

                        break;
                    }
                case SpeechErrorCode.NotClear:
                    {
                        this.ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_DID_NOT_RECOGNIZE"));

                        CheckIfNeedRestartSpeechSession();
             
                        break;
                    }
                default:
                    break;
            }

        }

        /// <summary>
        /// The view model reports that recording has begun (again), for example after a restart.
        /// </summary>
        private void OnRecordingUpdate(object sender, EventArgs e)
        {
            this.ShowRecorderView();
        }

        private void OnRecognizingUpdate(object sender, EventArgs e)
        {
            this.ShowRecognizerView();
        }

        /// <summary>
        /// Long silence counts as a failed attempt, just like an unrecognized result.
        /// </summary>
        private void OnLongSilenceUpdate(object sender, EventArgs e)
        {
            this.ShowDsrErrorMessage(StringResource.GetString("IDS_ERROR_DSR_DID_NOT_RECOGNIZE"));

            CheckIfNeedRestartSpeechSession();
        }

        /// <summary>
        /// Increments the count, then schedules a restart or gives up. Trace with limit 3: count 1
        /// and 2 start the 2.5 second timer, and count 3 calls the cancel path. The error view is
        /// still showing at that point, so that cancel is logged as a manual cancel.
        /// </summary>
        private void CheckIfNeedRestartSpeechSession()
        {
            this._retryCount++;

            if (this._retryCount < this.MAX_RETRY_COUNT)
            {
                if (this._retryTimer == null)
                {
                    this._retryTimer = new System.Windows.Threading.DispatcherTimer();

                    this._retryTimer.Interval = TimeSpan.FromMilliseconds(2500);

                    // The Tick handler is attached once because the timer is created once;
                    // stopping it in the tick makes each Start produce a single restart.
                    this._retryTimer.Tick += (source, arg) =>
                    {
                        this._viewModel.RestartSpeechSession();

                        this._retryTimer.Stop();
                    };
                }

                this._retryTimer.Start();
            }
            else
            {
                this.OnCancelButton_Click(this, null);
            }
        }

        /// <summary>
        /// Loaded can fire again if the control is re-added to the tree, which would start the
        /// session again.
        /// </summary>
        private void SpeechControl_Loaded(object sender, RoutedEventArgs e)
        {
            this._viewModel.StartSpeechSession();
        }

        /// <summary>
        /// Resets the recognizer texts to the waiting state each time, which also hides any earlier
        /// search status.
        /// </summary>
        private void ShowRecognizerView()
        {
            this.RecorderGrid.Visibility = System.Windows.Visibility.Collapsed;

            this.RecognizerGrid.Visibility = System.Windows.Visibility.Visible;

            this.ProgressIndicator.Visibility = System.Windows.Visibility.Visible;

            this.RecognizerMessageText.Visibility = System.Windows.Visibility.Visible;

            this.RecognizerMessageText.Text = StringResource.GetString("IDS_PLEASE_WAIT");

            this.RecognizerHandlingText.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Hides the error text and shows the examples again, undoing ShowDsrErrorMessage.
        /// </summary>
        private void ShowRecorderView()
        {
            this.RecorderGrid.Visibility = System.Windows.Visibility.Visible;

            this.RecognizerGrid.Visibility = System.Windows.Visibility.Collapsed;

            this.ExampleTitle.Visibility = System.Windows.Visibility.Visible;

            this.ExampleBody.Visibility = System.Windows.Visibility.Visible;

            this.RecorderMessageText.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Reuses the recorder grid for errors, swapping the examples for the message text.
        /// </summary>
        private void ShowDsrErrorMessage(string msg)
        {
            this.RecorderGrid.Visibility = System.Windows.Visibility.Visible;

            this.RecognizerGrid.Visibility = System.Windows.Visibility.Collapsed;

            this.ExampleTitle.Visibility = System.Windows.Visibility.Collapsed;

            this.ExampleBody.Visibility = System.Windows.Visibility.Collapsed;

            this.RecorderMessageText.Visibility = System.Windows.Visibility.Visible;

            this.RecorderMessageText.Text = msg;
        }

        /// <summary>
        /// Sets the flag first so a pending search sees it, closes the popup, stops any scheduled
        /// restart, then cancels the session.
        /// </summary>
        private void OnCancelButton_Click(object sender, RoutedEventArgs e)
        {
            this._isCancelled = true;

            PopupManager.CloseMeAsPopup(this);

            if (this._retryTimer != null)
            {
                this._retryTimer.Stop();
            }

            this._viewModel.CancelSpeechSession();

            // The handling text is made visible only by the search branch, so a voice cancel is
            // logged only when the user cancels during a search; all other cases log a manual
            // cancel.
            if (RecorderGrid.Visibility == System.Windows.Visibility.Collapsed && RecognizerHandlingText.Visibility == System.Windows.Visibility.Visible)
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
