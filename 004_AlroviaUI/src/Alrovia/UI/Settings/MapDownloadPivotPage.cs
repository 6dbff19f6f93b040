/*
 * Shows one pivot item per downloadable map region and lets the user download, pause, cancel,
 * update, replace or delete that region's offline map. OnLoadContent builds the items once from
 * MapDownloadService.CheckDownloadableMapRegions, and every later step looks up a region by
 * indexing MapDownloadService.AvailableRegions with PivotControl.SelectedIndex, so item order must
 * match that list. Service progress and status events redraw the items, and
 * UpdateApplicationBarIcon picks the one or two application bar buttons that fit the selected
 * region's state. Download, update and replace are gated on the Hybrid_Maps premium feature.
 * Delete, cancel, replace and "delete unfinished" first show a confirmation popup, and only
 * OnMessagePopupHiddenCompleted, keyed by popup ID, calls the service.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Alrovia.Foundation.Network;
using Alrovia.Service;
using Alrovia.Service.Logging;
using Alrovia.Service.MapDownload;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Purchase;
using Windows.System;

namespace Alrovia.UI.Settings
{    
    public partial class MapDownloadPivotPage : AlroviaPhonePage
    {
        /// <summary>
        /// Popup IDs that OnMessagePopupHiddenCompleted switches on to tell which confirmation was
        /// dismissed, so the four values must stay distinct.
        /// </summary>
        private const int DeleteMapConfirmPopupId = 18;
        private const int ReplaceMapConfirmPopupId = 19;
        private const int CancelMapDownloadConfirmPopupId = 20;
        private const int DeleteUnfinishedMapConfirmPopupId = 21;

        // application bar buttons
        // On the Maps page. On-screen text: Download.
        ApplicationBarIconButton _downloadBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/download.png", UriKind.Relative)) { Text = StringResource.GetString("IDS_DOWNLOAD") };
        // On the Maps page when another map is already downloaded. On-screen text: Replace.
        ApplicationBarIconButton _replaceBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/replace.png", UriKind.Relative)) { Text = StringResource.GetString("IDS_REPLACE") };
        // On the Maps page. On-screen text: Delete.
        ApplicationBarIconButton _deleteBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/delete.rest.png", UriKind.Relative)) { Text = StringResource.GetString("IDS_DELETE") };
        // On the Maps page, during map download. On-screen text: Cancel.
        ApplicationBarIconButton _cancelBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/close.rest.png", UriKind.Relative)) { Text = StringResource.GetString("IDS_CANCEL") };
        // On the Maps page for a map that has been downloaded but there is a newer version available. On-screen text: Update.
        ApplicationBarIconButton _updateBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/update.png", UriKind.Relative)) { Text = StringResource.GetString("IDS_UPDATE") };
        // On the Maps page, during map download. On-screen text: Pause.
        ApplicationBarIconButton _pauseBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/pause.png", UriKind.Relative)) { Text = StringResource.GetString("IDS_PAUSE") };

        /// <summary>
        /// Wires the service events and the button click handlers, then leaves the application bar
        /// holding only the Download button until a pivot item loads and UpdateApplicationBarIcon
        /// picks the real buttons.
        /// </summary>
        public MapDownloadPivotPage()
        {
            InitializeComponent();
            this.PivotTitle.Text = StringResource.GetString("IDS_MAPS").ToUpper();
            // Removing before adding keeps this instance from being subscribed twice. Handlers of
            // earlier page instances are untouched here and are detached in OnRemovedFromJournal.
            MapDownloadService.DownloadMapRegionProgressUpdate -= MapDownloadService_DownloadMapRegionProgressUpdate;
            MapDownloadService.DownloadMapRegionProgressUpdate += MapDownloadService_DownloadMapRegionProgressUpdate;
            MapDownloadService.DownloadedRegionStatusChange -= MapDownloadService_DownloadedRegionStatusChange;
            MapDownloadService.DownloadedRegionStatusChange += MapDownloadService_DownloadedRegionStatusChange;

            _deleteBtn.Click += DELETE_BTN_Click;
            _downloadBtn.Click += DOWNLOAD_BTN_Click;
            _updateBtn.Click += UPDATE_BTN_Click;
            _replaceBtn.Click += REPLACE_BTN_Click;
            _cancelBtn.Click += CANCEL_BTN_Click;
            _pauseBtn.Click += PAUSE_BTN_Click;            

            // The bar must start with at least one button, because SET_APPBAR_ICON_0 and
            // SET_APPBAR_ICON_1 do nothing when the button count is outside 1 to 2.
            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.Buttons.Clear();
            this.ApplicationBar.Buttons.Add(this._downloadBtn);
        }

        /// <summary>
        /// Only DownloadedRegionFailed is acted on. The toast is shown even when the page is not
        /// active, but the item and bar are redrawn only while it is active, since both read the
        /// pivot control's current selection.
        /// </summary>
        void MapDownloadService_DownloadedRegionStatusChange(object sender, DownloadedMapRegionStatusChangeCode e)
        {
            switch (e)
            {
                case DownloadedMapRegionStatusChangeCode.DownloadedRegionFailed:
                    ShowToastPrompt(StringResource.GetString("IDS_MAP_INSTALL_FAILED"), string.Empty);
                    if (this.IsActive)
                    {
                        this.UpdatePivotItem();
                        this.UpdateApplicationBarIcon();
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the pivot items only while the pivot is empty, so returning to an already built
        /// page does not add duplicates. After that it resumes a download that was interrupted by a
        /// successful purchase.
        /// </summary>
        public override async void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);

            if (PivotControl.Items.Count == 0)
            {
                // AvailableRegions is indexed by the selected pivot item everywhere else, so the
                // items added below must come in the same order as that list.
                DownloadableMapRegionsResult retValue = await MapDownloadService.CheckDownloadableMapRegions();

                // On a failed check the method returns at once, which also skips the purchase
                // resume at the end.
                if (retValue.IsSuccessful)
                {
                    foreach (DownloadableMapRegion region in retValue.Regions)
                    {
                        MapDownloadPivotItem item = new MapDownloadPivotItem();
                        item.Header = SettingsUtil.GetMapRegion(region);

                        //set region image
                        item.RegionImage.Source = new BitmapImage(new Uri(string.Format("/Assets/Images/mapDownload/{0}.png", region.RegionId), UriKind.RelativeOrAbsolute));

                        //set region scope
                        string RegionScope = region.RegionDisplayName.Substring(region.RegionDisplayName.IndexOf('@') + 1);
                        // RegionScope is the display name after the first '@'. With no '@',
                        // IndexOf gives -1 and Substring(0) keeps the whole name. A comma gains a
                        // following space, so "Name@A,B" becomes "A, B".
                        RegionScope = RegionScope.Replace(",", ", ");
                        item.RegionScope.Text = StringResource.GetString("IDS_MAP_DATA_FOR") + RegionScope;

                        //set region size
                        if (region.FullyDownloaded)
                        {
                            // Size is shown in whole mebibytes, using integer division by 1048576
                            // and truncation. For example, 524288000 bytes shows as 500M, and
                            // 1572864 bytes (1.5 MiB) shows as 1M.
                            item.RegionSize.Text = StringResource.GetString("IDS_DOWNLOADED_MAP_SIZE") + (int)(region.RegionSizeInBytes / (1024 * 1024)) + "M";
                        }
                        else
                        {
                            item.RegionSize.Text = StringResource.GetString("IDS_DOWNLOAD_SIZE") + (int)(region.RegionSizeInBytes / (1024 * 1024)) + "M";
                        }

                        this.PivotControl.Items.Add(item);
                    }                    

                    try
                    {                        
                        // An optional "selectedIndex" query value preselects a pivot item. A value
                        // that does not parse, or an index the pivot rejects, is dropped by the
                        // empty catch and the default selection stays.
                        string itemIndex = string.Empty;
                        if (this.NavigationContext.QueryString.TryGetValue("selectedIndex", out itemIndex))
                        {
                            int index = int.Parse(itemIndex);
                            this.PivotControl.SelectedIndex = index;
                        }
                    }
                    catch
                    { }
                }
                else
                {
                    return;
                }
            }

            // Returning from the upsell page after a successful hybrid map purchase replays the
            // Download click. The session is cleared first so the replay happens once, and
            // DOWNLOAD_BTN_Click still checks the feature itself.
            if (PurchaseSession.Current != null && PurchaseSession.Current.Type.Equals(PurchaseType.HYBRIDMAP_PURCHASE) && PurchaseSession.Current.PurchaseSuccess)
            {
                PurchaseSession.Current = null;
                DOWNLOAD_BTN_Click(this, null);
            }
        }

        /// <summary>
        /// Each time a pivot item loads, the region list is refreshed through the service, and only
        /// a successful result redraws the application bar and the selected item.
        /// </summary>
        async void PivotControl_LoadedPivotItem(object sender, PivotItemEventArgs e)
        {
            DownloadableMapRegionsResult retValue = await MapDownloadService.CheckDownloadableMapRegions();

            if (retValue.IsSuccessful)
            {
                this.UpdateApplicationBarIcon();
                this.UpdatePivotItem();
            }
        }

        /// <summary>
        /// IsNavigationInitiator is false when the page is reached from outside the application,
        /// for example on resume. The selected item is then redrawn to show progress made while the
        /// page was away.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            if (!e.IsNavigationInitiator)
            {   
                this.UpdatePivotItem();
            }
        }

        /// <summary>
        /// The service events are static-style subscriptions, so they are detached once the page
        /// leaves the back stack. Otherwise the handlers would keep updating a page that is no
        /// longer shown.
        /// </summary>
        protected override void OnRemovedFromJournal(JournalEntryRemovedEventArgs e)
        {
            base.OnRemovedFromJournal(e);
            MapDownloadService.DownloadMapRegionProgressUpdate -= MapDownloadService_DownloadMapRegionProgressUpdate;
            MapDownloadService.DownloadedRegionStatusChange -= MapDownloadService_DownloadedRegionStatusChange;
        }

        /// <summary>
        /// Redraws the selected pivot item from its region: fully downloaded shows its size,
        /// scheduled shows "downloading" progress, unscheduled with some progress shows "paused"
        /// progress, and anything else shows the download size. SelectedIndex must be a valid index
        /// into both AvailableRegions and the pivot items.
        /// </summary>
        void UpdatePivotItem()
        {   
            if(MapDownloadService.AvailableRegions == null)
            {
                return;
            }
            int index = this.PivotControl.SelectedIndex;
            DownloadableMapRegion region = MapDownloadService.AvailableRegions[index];
            MapDownloadPivotItem item = (MapDownloadPivotItem)this.PivotControl.Items[index];

            if (region.FullyDownloaded)
            {
                item.RegionSize.Visibility = Visibility.Visible;
                item.DownloadingGrid.Visibility = Visibility.Collapsed;
                item.RegionSize.Text = StringResource.GetString("IDS_DOWNLOADED_MAP_SIZE") + (int)(region.RegionSizeInBytes / (1024 * 1024)) + "M";
            }
            else
            {
                // PercentDownloaded is a fraction from 0 to 1. For example, 0.375 sets the
                // indicator to 37.5 and the text to "37%", because the cast truncates.
                if (region.CurrentlyScheduledForDownload)
                {
                    item.RegionSize.Visibility = Visibility.Collapsed;
                    item.DownloadingGrid.Visibility = Visibility.Visible;
                    item.DownloadingStatusTextBlock.Text = StringResource.GetString("IDS_DOWNLOADING");
                    item.DownloadingIndicator.Value = region.PercentDownloaded * 100;
                    item.DownloadingProgressTextBlock.Text = (int)(region.PercentDownloaded * 100) + "%";
                }
                else if (!region.CurrentlyScheduledForDownload && region.PercentDownloaded > 0)
                {
                    item.RegionSize.Visibility = Visibility.Collapsed;
                    item.DownloadingGrid.Visibility = Visibility.Visible;
                    item.DownloadingStatusTextBlock.Text = StringResource.GetString("IDS_DOWNLOAD_PAUSED");
                    item.DownloadingIndicator.Value = region.PercentDownloaded * 100;
                    item.DownloadingProgressTextBlock.Text = (int)(region.PercentDownloaded * 100) + "%";
                }
                else
                {
                    item.RegionSize.Visibility = Visibility.Visible;
                    item.DownloadingGrid.Visibility = Visibility.Collapsed;
                    item.RegionSize.Text = StringResource.GetString("IDS_DOWNLOAD_SIZE") + (int)(region.RegionSizeInBytes / (1024 * 1024)) + "M";
                }
            }

            // Without Wi-Fi, the status text is replaced by the Wi-Fi-required message in every
            // state, even when the downloading grid is collapsed. The internet flag returned
            // alongside it is not used.
            bool useWiFi = false;
            bool useInternet = false;
            NetworkInformation.GetWiFiStatus(ref useWiFi, ref useInternet);
            if (!useWiFi)
            {
                item.DownloadingStatusTextBlock.Text = StringResource.GetString("IDS_WIFI_REQUIRED");
            }
        }

        /// <summary>
        /// Manages the second bar slot. Null removes slot 1 if present. A button is appended when
        /// only one slot exists, or placed into slot 1 when it is not already in the bar. A button
        /// already present anywhere is left where it is, so it never appears twice. With no buttons
        /// or more than two, nothing changes.
        /// </summary>
        private void SET_APPBAR_ICON_1(ApplicationBarIconButton button)
        {
            if (this.ApplicationBar.Buttons.Count < 1 || this.ApplicationBar.Buttons.Count > 2)
            {
                return;
            }

            if (button == null)
            {
                if (this.ApplicationBar.Buttons.Count == 2)
                {
                    this.ApplicationBar.Buttons.RemoveAt(1);
                }
            }
            else
            {
                if (this.ApplicationBar.Buttons.Count == 1)
                {
                    this.ApplicationBar.Buttons.Add(button);
                }
                else if (!this.ApplicationBar.Buttons.Contains(button))
                {
                    this.ApplicationBar.Buttons[1] = button;
                }
            }
        }

        /// <summary>
        /// Puts the button into slot 0 unless it is already somewhere in the bar. Null, or a button
        /// count outside 1 to 2, leaves the bar unchanged.
        /// </summary>
        private void SET_APPBAR_ICON_0(ApplicationBarIconButton button)
        {
            if (button == null || this.ApplicationBar.Buttons.Count < 1 || this.ApplicationBar.Buttons.Count > 2)
            {
                return;
            }

            if (!this.ApplicationBar.Buttons.Contains(button))
            {
                this.ApplicationBar.Buttons[0] = button;
            }
        }

        /// <summary>
        /// Picks the bar for the selected region. Fully downloaded gives Delete, plus Update when
        /// an upgrade exists. A different region already fully downloaded gives Replace alone.
        /// Scheduled gives Cancel and Pause. Otherwise Download is shown alone, which includes
        /// resuming a paused region. The slot-0 buttons (Delete, Replace, Cancel, Download) and the
        /// slot-1 buttons (Update, Pause) never overlap, so the Contains checks never block a
        /// needed swap.
        /// </summary>
        void UpdateApplicationBarIcon()
        {
            if(MapDownloadService.AvailableRegions == null)
            {
                return;
            }
            int index = PivotControl.SelectedIndex;
            DownloadableMapRegion region = MapDownloadService.AvailableRegions[index];

            if (region.FullyDownloaded)
            {
                SET_APPBAR_ICON_0(this._deleteBtn);
                if (region.UpgradeAvailable)
                {
                    SET_APPBAR_ICON_1(this._updateBtn);
                }
                else
                {
                    SET_APPBAR_ICON_1(null);
                }
            }
            else
            {
                // The selected region is not fully downloaded here, so any region found must be a
                // different one, and only one completed map is offered at a time through Replace.
                if (this.HasFullyDownloadedRegion() != null)
                {
                    SET_APPBAR_ICON_0(this._replaceBtn);
                    SET_APPBAR_ICON_1(null);
                }
                else
                {
                    if (region.CurrentlyScheduledForDownload)
                    {
                        SET_APPBAR_ICON_0(this._cancelBtn);
                        SET_APPBAR_ICON_1(this._pauseBtn);
                    }
                    else
                    {
                        SET_APPBAR_ICON_0(this._downloadBtn);
                        SET_APPBAR_ICON_1(null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first fully downloaded region in list order, or null when none exists or the
        /// list is null. Callers use it both as a yes/no test and to find the region that Replace
        /// deletes.
        /// </summary>
        private DownloadableMapRegion HasFullyDownloadedRegion()
        {
            DownloadableMapRegion retValue = null;
            if (MapDownloadService.AvailableRegions != null)
            {
                foreach (DownloadableMapRegion region in MapDownloadService.AvailableRegions)
                {
                    if (region.FullyDownloaded)
                    {
                        retValue = region;
                        break;
                    }
                }
            }
            return retValue;
        }        

        /// <summary>
        /// Handles each progress report from the service. Network-unavailable and Wi-Fi-to-mobile
        /// reports are ignored. Insufficient space reports the missing amount and pauses that
        /// region. Among the remaining codes, only Unknown redraws progress; any other code is
        /// ignored.
        /// </summary>
        async void MapDownloadService_DownloadMapRegionProgressUpdate(object sender, DownloadMapRegionProgress e)
        {
            switch (e.ErrorCode)
            {
                case MapRegionError.NetworkCurrentlyUnavailable:
                    break;
                case MapRegionError.InsufficientSpace:

                    // Normal mode is set before the popup and before the pause request, and it
                    // stays Normal even if the pause fails.
                    AlroviaApplication.Current.ApplicationMode = ApplicationMode.Normal;

                    if (MapDownloadService.AvailableRegions != null)
                    {
                        long mapSpaceUsed = 0;                        
                        foreach (DownloadableMapRegion region in MapDownloadService.AvailableRegions)
                        {
                            if (region.RegionId.Equals(e.RegionId))
                            {
                                mapSpaceUsed = region.RegionSizeInBytes;
                                break;
                            }
                        }

                        // Remaining bytes equal region size times the fraction still missing. For
                        // example, an 838860800-byte region at 0.25 needs 629145600 bytes, shown
                        // as 600 after division by 1048576. If no region matches the ID, the size
                        // stays 0 and 0 is shown.
                        long additionalNeededSpaceSize = (long)(mapSpaceUsed * (1.0f - e.PercentDownloaded));
                        this.ShowMessagePopup(string.Format(StringResource.GetString("IDS_NOT_ENOUGH_SPACE"), (additionalNeededSpaceSize / (1024 * 1024))), string.Empty);
                        // ShowMessagePopup is not awaited, so the pause request runs while the
                        // popup is on screen, and only a successful pause redraws the item and
                        // bar.
                        MapRegionOperationResult result = await MapDownloadService.PauseDownloadMapRegion(e.RegionId);
                        
                        if (result.IsSuccessful)
                        {                                                
                            UpdatePivotItem();
                            UpdateApplicationBarIcon();
                        }
                    }

                    break;
                case MapRegionError.NetworkChangeWiFiToMobile:
                    break;
                default:
                    if (e.ErrorCode == MapRegionError.Unknown)
                    {
                        MapDownloadPivotItem item = null;
                        string regionId = e.RegionId;
                        // Finds the pivot item whose region ID matches by walking
                        // AvailableRegions, and relies on index i being the same item in both
                        // lists. When the counts differ, for example before the items are built,
                        // nothing is drawn.
                        if (MapDownloadService.AvailableRegions != null && this.PivotControl.Items.Count == MapDownloadService.AvailableRegions.Count)
                        {
                            for (int i = 0; i < MapDownloadService.AvailableRegions.Count; i++)
                            {
                                if (MapDownloadService.AvailableRegions[i].RegionId.Equals(regionId))
                                {
                                    item = (MapDownloadPivotItem)this.PivotControl.Items[i];
                                    break;
                                }
                            }
                        }

                        if (item != null)
                        {
                            item.RegionSize.Visibility = Visibility.Collapsed;
                            item.DownloadingGrid.Visibility = Visibility.Visible;

                            double speed = 0;                                
                            // Above 1048576 bytes per second, speed is shown in MB/s to two
                            // decimals, so 1572864 shows as "1.5MB/s". Above 1024 bytes per
                            // second, it is rounded to whole KB/s, so 51200 shows as "50KB/s".
                            if (e.BytesPerSecond > 1024 * 1024)//MB
                            {
                                speed = Math.Round(e.BytesPerSecond / (1024.0F * 1024.0F), 2);
                                item.DownloadingStatusTextBlock.Text = string.Format("{0} {1}{2}", StringResource.GetString("IDS_DOWNLOADING"), speed, "MB/s");
                            }
                            else if (e.BytesPerSecond > 1024)//KB
                            {
                                speed = Math.Round(e.BytesPerSecond / 1024.0F);
                                item.DownloadingStatusTextBlock.Text = string.Format("{0} {1}{2}", StringResource.GetString("IDS_DOWNLOADING"), speed, "KB/s");
                            }
                            else
                            {
                                item.DownloadingStatusTextBlock.Text = string.Format("{0} {1}{2}", StringResource.GetString("IDS_DOWNLOADING"), e.BytesPerSecond, "KB/s");
                            }

                            // The progress bar and percentage come from this report, not from the
                            // region object, so they can be ahead of what UpdatePivotItem would
                            // show.
                            item.DownloadingIndicator.Value = e.PercentDownloaded * 100;
                            item.DownloadingProgressTextBlock.Text = (int)(e.PercentDownloaded * 100) + "%";

                            bool useWiFi = false;
                            bool useInternet = false;
                            NetworkInformation.GetWiFiStatus(ref useWiFi, ref useInternet);
                            if (!useWiFi)
                            {
                                item.DownloadingStatusTextBlock.Text = StringResource.GetString("IDS_WIFI_REQUIRED");
                            }

                            // Only an exact 1.0 counts as finished: it redraws the selected item
                            // and bar and returns to Normal mode. Every other report sets
                            // DownloadMap mode again.
                            if (e.PercentDownloaded == 1.0f)
                            {
                                UpdatePivotItem();
                                UpdateApplicationBarIcon();
                                AlroviaApplication.Current.ApplicationMode = ApplicationMode.Normal;
                            }
                            else
                            {
                                AlroviaApplication.Current.ApplicationMode = ApplicationMode.DownloadMap;
                            }
                        }
                    }
                    break;
            }
        }        

        /// <summary>
        /// Pauses the selected region behind a loading popup, which is hidden before the result is
        /// checked. Success redraws the item and bar and returns to Normal mode. Failure goes to
        /// ShowErrorMessage.
        /// </summary>
        async void PAUSE_BTN_Click(object sender, EventArgs e)
        {
            int index = PivotControl.SelectedIndex;
            if (MapDownloadService.AvailableRegions != null && MapDownloadService.AvailableRegions[index] != null)
            {
                this.ShowLoadingPopup(StringResource.GetString("IDS_PAUSING"), false);
                MapRegionOperationResult result = await MapDownloadService.PauseDownloadMapRegion(MapDownloadService.AvailableRegions[index].RegionId);
                this.HideLoadingPopup();
                if (result.IsSuccessful)
                {
                    UpdatePivotItem();
                    UpdateApplicationBarIcon();
                    AlroviaApplication.Current.ApplicationMode = ApplicationMode.Normal;
                }
                else
                {
                    this.ShowErrorMessage(result.ErrorCode);
                }
            }
        }
        /// <summary>
        /// Only asks for confirmation. The download is cancelled in OnMessagePopupHiddenCompleted
        /// when the left (OK) button is chosen.
        /// </summary>
        private void CANCEL_BTN_Click(object sender, EventArgs e)
        {
            // for Cancel button from map downloader page
            ShowMessagePopup(StringResource.GetString("IDS_CANCEL_MAP_CONFIRM"), string.Empty, new CustomMessagePopupParams()
            {
                ID = CancelMapDownloadConfirmPopupId,
                LeftButtonContent = StringResource.GetString("IDS_OK"),
                IsLeftButtonEnabled = true,
                RightButtonContent = StringResource.GetString("IDS_CANCEL"),
                IsRightButtonEnabled = true,
            });
        }

        /// <summary>
        /// Turns a service error into a message. InsufficientSpace and codes not listed show
        /// nothing here. For WiFi-required, an OK answer opens the phone's Wi-Fi settings page
        /// through the ms-settings-wifi: URI.
        /// </summary>
        async void ShowErrorMessage(MapRegionError error)
        {
            switch (error)
            {
                case MapRegionError.Unknown:
                    this.ShowMessagePopup(StringResource.GetString("IDS_ERROR_SERVER_DATA"), string.Empty);
                    break;
                case MapRegionError.InsufficientSpace:
                    break;
                case MapRegionError.MetaDataNotReady:
                    this.ShowMessagePopup(StringResource.GetString("IDS_META_DATA_NOT_READY"), string.Empty);
                    break;
                case MapRegionError.NetworkWiFiRequired:
                    if (MessageBox.Show(StringResource.GetString("IDS_NEED_WIFI_DOWNLOAD"), string.Empty, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Updates the selected region by deleting it and then starting a fresh download. Each step
        /// stops with an error message on failure, so a failed start comes after the old copy is
        /// already gone. Users without Hybrid_Maps are sent to the upsell page instead.
        /// </summary>
        async void UPDATE_BTN_Click(object sender, EventArgs e)
        {
            if (!(User.Current.IsFeatureAvailable(PremiumFeature.Hybrid_Maps)))
            {
                GoToUpsellPage(PurchaseType.HYBRIDMAP_PURCHASE);
                return;
            }

            int index = PivotControl.SelectedIndex;
            if (MapDownloadService.AvailableRegions != null && MapDownloadService.AvailableRegions[index] != null)
            {
                this.ShowLoadingPopup(StringResource.GetString("IDS_DELETING"), false);
                MapRegionOperationResult result = await MapDownloadService.DeleteDownloadedMapRegion(MapDownloadService.AvailableRegions[index].RegionId);
                this.HideLoadingPopup();
                if (result.IsSuccessful)
                {
                    result = await MapDownloadService.StartDownloadMapRegion(MapDownloadService.AvailableRegions[index].RegionId);
                    if (result.IsSuccessful)
                    {
                        // The schedule flag is true on this update path and false on every other
                        // path that starts a download.
                        MapDownloadService.SaveUpdateScheduleInfo(true);
                        // Reports the download with an attribute chosen by region ID. "Western US"
                        // and any ID not listed share the Western attribute.
                        switch (MapDownloadService.AvailableRegions[index].RegionId)
                        {
                            case "Central US":
                                MISLogService.ReportMapDownload(MISLogType.MapDownload, MapDownloadService.MisAttrUSCentral);
                                break;
                            case "Eastern US":
                                MISLogService.ReportMapDownload(MISLogType.MapDownload, MapDownloadService.MisAttrUSEastern);
                                break;
                            case "Western US":
                            default:
                                MISLogService.ReportMapDownload(MISLogType.MapDownload, MapDownloadService.MisAttrUSWestern);
                                break;
                        }
                        UpdatePivotItem();
                        UpdateApplicationBarIcon();
                        AlroviaApplication.Current.ApplicationMode = ApplicationMode.DownloadMap;
                    }
                    else
                    {
                        this.ShowErrorMessage(result.ErrorCode);
                    }
                }
                else
                {
                    this.ShowErrorMessage(result.ErrorCode);
                }
            }
        }

        /// <summary>
        /// Starts a purchase flow of the given type, using the navigation service of the frame's
        /// current page. OnLoadContent later checks this session to resume the download after a
        /// successful purchase.
        /// </summary>
        private void GoToUpsellPage(string purchaseType)
        {
            PhoneApplicationFrame rootFrame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            PhoneApplicationPage currentPage = rootFrame.Content as PhoneApplicationPage;

            PurchaseSession.Current = new PurchaseSession();
            PurchaseSession.Current.Type = purchaseType;
            PurchaseSession.Current.NavigationService = currentPage.NavigationService;
            PurchaseSession.Current.ShowUpsellPage();            
        }

        /// <summary>
        /// Starts the selected region's download, but first scans the other regions for one that is
        /// partly downloaded and paused, or one that is scheduled. If one is found, it asks to
        /// delete that unfinished map and returns. The delete and start then happen in
        /// OnMessagePopupHiddenCompleted.
        /// </summary>
        async void DOWNLOAD_BTN_Click(object sender, EventArgs e)
        {
            if (!(User.Current.IsFeatureAvailable(PremiumFeature.Hybrid_Maps)))
            {
                GoToUpsellPage(PurchaseType.HYBRIDMAP_PURCHASE);                
                return;
            }

            int index = PivotControl.SelectedIndex;
            if (MapDownloadService.AvailableRegions != null && MapDownloadService.AvailableRegions[index] != null)
            {
                string downloadingRegionId = null;
                string scheduledRegionId = null;
                // The scan skips the selected index, so a paused selected region is simply
                // restarted. The loop stops at the first match, so at most one of the two IDs is
                // set.
                for (int i = 0; i < MapDownloadService.AvailableRegions.Count; i++)
                {
                    if (i != index)
                    {
                        DownloadableMapRegion region = MapDownloadService.AvailableRegions[i];
                        if (!region.CurrentlyScheduledForDownload && !region.FullyDownloaded && region.PercentDownloaded > 0)
                        {
                            downloadingRegionId = region.RegionId;
                            break;
                        }
                        else if (region.CurrentlyScheduledForDownload)
                        {
                            scheduledRegionId = region.RegionId;
                            break;
                        }
                    }
                }

                if (downloadingRegionId != null || scheduledRegionId != null)
                {
                    ShowMessagePopup(StringResource.GetString("IDS_DELETE_UNFINISHED_MAP_CONFIRM"), string.Empty, new CustomMessagePopupParams()
                    {
                        ID = DeleteUnfinishedMapConfirmPopupId,
                        LeftButtonContent = StringResource.GetString("IDS_YES"),
                        IsLeftButtonEnabled = true,
                        RightButtonContent = StringResource.GetString("IDS_NO"),
                        IsRightButtonEnabled = true,
                    });
                    return;
                }

                // The start runs only when no other region is in progress. Success marks the
                // schedule as a fresh download, redraws, and enters DownloadMap mode.
                MapRegionOperationResult result = await MapDownloadService.StartDownloadMapRegion(MapDownloadService.AvailableRegions[index].RegionId);
                if (result.IsSuccessful)
                {
                    MapDownloadService.SaveUpdateScheduleInfo(false);
                    UpdatePivotItem();
                    UpdateApplicationBarIcon();
                    AlroviaApplication.Current.ApplicationMode = ApplicationMode.DownloadMap;
                }
                else
                {
                    this.ShowErrorMessage(result.ErrorCode);
                }
            }
        }

        /// <summary>
        /// Checks the premium feature and asks for confirmation. The completed map is deleted and
        /// the selected one started in OnMessagePopupHiddenCompleted.
        /// </summary>
        void REPLACE_BTN_Click(object sender, EventArgs e)
        {
            if (!(User.Current.IsFeatureAvailable(PremiumFeature.Hybrid_Maps)))
            {
                GoToUpsellPage(PurchaseType.HYBRIDMAP_PURCHASE);
                return;
            }

            // for Replace button from map downloader page
            ShowMessagePopup(StringResource.GetString("IDS_REPLACE_MAP_CONFIRM"), string.Empty, new CustomMessagePopupParams()
            {
                ID = ReplaceMapConfirmPopupId,
                LeftButtonContent = StringResource.GetString("IDS_YES"),
                IsLeftButtonEnabled = true,
                RightButtonContent = StringResource.GetString("IDS_NO"),
                IsRightButtonEnabled = true,
            });
        }

        /// <summary>
        /// Only asks for confirmation. The delete runs in OnMessagePopupHiddenCompleted when the
        /// left (Delete) button is chosen.
        /// </summary>
        private void DELETE_BTN_Click(object sender, EventArgs e)
        {
            // for delete button from map downloader page
            ShowMessagePopup(StringResource.GetString("IDS_DELETE_MAP_CONFIRM"), string.Empty, new CustomMessagePopupParams()
            {
                ID = DeleteMapConfirmPopupId,
                LeftButtonContent = StringResource.GetString("IDS_DELETE"),
                IsLeftButtonEnabled = true,
                RightButtonContent = StringResource.GetString("IDS_CANCEL"),
                IsRightButtonEnabled = true,
            });
        }
              
        /// <summary>
        /// Finishes every confirmation flow once its popup closes, choosing the action by popup ID.
        /// Only the left button acts, and the region is the one selected when the popup closes, not
        /// when it opened.
        /// </summary>
        public override async void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx messageBox = sender as CustomMessageBoxEx;
            int index = PivotControl.SelectedIndex;

            switch (messageBox.ID)
            {
                case DeleteMapConfirmPopupId:
                    {
                        if (e.Result == CustomMessageBoxResult.LeftButton)
                        {
                            if (MapDownloadService.AvailableRegions != null && MapDownloadService.AvailableRegions[index] != null)
                            {
                                this.ShowLoadingPopup(StringResource.GetString("IDS_DELETING"), false);
                                // Deletes the selected region's downloaded map. Success redraws
                                // and returns to Normal mode.
                                MapRegionOperationResult result = await MapDownloadService.DeleteDownloadedMapRegion(MapDownloadService.AvailableRegions[index].RegionId);
                                this.HideLoadingPopup();
                                if (result.IsSuccessful)
                                {
                                    UpdatePivotItem();
                                    UpdateApplicationBarIcon();
                                    AlroviaApplication.Current.ApplicationMode = ApplicationMode.Normal;
                                }
                                else
                                {
                                    this.ShowErrorMessage(result.ErrorCode);
                                }
                            }
                        }
                    }
                    break;
                // Repeats the same scan as DOWNLOAD_BTN_Click, because region states may have
                // changed while the popup was open. Only the first other region found in progress
                // is deleted before the selected one is started.
                case DeleteUnfinishedMapConfirmPopupId:
                    {
                        if (e.Result == CustomMessageBoxResult.LeftButton)
                        {
                            if (MapDownloadService.AvailableRegions != null && MapDownloadService.AvailableRegions[index] != null)
                            {
                                string downloadingRegionId = null;
                                string scheduledRegionId = null;
                                for (int i = 0; i < MapDownloadService.AvailableRegions.Count; i++)
                                {
                                    if (i != index)
                                    {
                                        DownloadableMapRegion region = MapDownloadService.AvailableRegions[i];
                                        if (!region.CurrentlyScheduledForDownload && !region.FullyDownloaded && region.PercentDownloaded > 0)
                                        {
                                            downloadingRegionId = region.RegionId;
                                            break;
                                        }
                                        else if (region.CurrentlyScheduledForDownload)
                                        {
                                            scheduledRegionId = region.RegionId;
                                            break;
                                        }
                                    }
                                }

                                MapRegionOperationResult result;
                                // Each delete runs behind its own loading popup. A failure shows
                                // the error and stops, so the selected region is not started.
                                if (downloadingRegionId != null)
                                {
                                    this.ShowLoadingPopup(StringResource.GetString("IDS_DELETING"), false);
                                    result = await MapDownloadService.DeleteDownloadedMapRegion(downloadingRegionId);
                                    this.HideLoadingPopup();
                                    if (!result.IsSuccessful)
                                    {
                                        this.ShowErrorMessage(result.ErrorCode);
                                        return;
                                    }
                                }

                                if (scheduledRegionId != null)
                                {
                                    this.ShowLoadingPopup(StringResource.GetString("IDS_DELETING"), false);
                                    result = await MapDownloadService.DeleteDownloadedMapRegion(scheduledRegionId);
                                    this.HideLoadingPopup();
                                    if (!result.IsSuccessful)
                                    {
                                        this.ShowErrorMessage(result.ErrorCode);
                                        return;
                                    }
                                }

                                // The start has the same outcome as in DOWNLOAD_BTN_Click: a false
                                // schedule flag, a redraw and DownloadMap mode on success, and the
                                // error message otherwise.
                                result = await MapDownloadService.StartDownloadMapRegion(MapDownloadService.AvailableRegions[index].RegionId);
                                if (result.IsSuccessful)
                                {
                                    MapDownloadService.SaveUpdateScheduleInfo(false);
                                    UpdatePivotItem();
                                    UpdateApplicationBarIcon();
                                    AlroviaApplication.Current.ApplicationMode = ApplicationMode.DownloadMap;
                                }
                                else
                                {
                                    this.ShowErrorMessage(result.ErrorCode);
                                }
                            }
                        }
                    }
                    break;
                // Cancels the selected region's download after the left (OK) button. Success
                // redraws and returns to Normal mode.
                case CancelMapDownloadConfirmPopupId:
                    {
                        if (e.Result == CustomMessageBoxResult.LeftButton)
                        {
                            if (MapDownloadService.AvailableRegions != null && MapDownloadService.AvailableRegions[index] != null)
                            {
                                this.ShowLoadingPopup(StringResource.GetString("IDS_CANCELING"), false);
                                MapRegionOperationResult result = await MapDownloadService.CancelDownloadMapRegion(MapDownloadService.AvailableRegions[index].RegionId);
                                this.HideLoadingPopup();
                                if (result.IsSuccessful)
                                {
                                    UpdatePivotItem();
                                    UpdateApplicationBarIcon();
                                    AlroviaApplication.Current.ApplicationMode = ApplicationMode.Normal;
                                }
                                else
                                {
                                    this.ShowErrorMessage(result.ErrorCode);
                                }
                            }
                        }
                    }
                    break;
                // Looks up the completed region again when the popup closes. It deletes that
                // region and then starts the selected one. If no completed region remains, nothing
                // happens.
                case ReplaceMapConfirmPopupId:
                    {
                        if (e.Result == CustomMessageBoxResult.LeftButton)
                        {
                            DownloadableMapRegion completedRegion = this.HasFullyDownloadedRegion();
                            if (completedRegion != null)
                            {
                                this.ShowLoadingPopup(StringResource.GetString("IDS_DELETING"), false);
                                MapRegionOperationResult result = await MapDownloadService.DeleteDownloadedMapRegion(completedRegion.RegionId);
                                this.HideLoadingPopup();
                                if (result.IsSuccessful)
                                {
                                    result = await MapDownloadService.StartDownloadMapRegion(MapDownloadService.AvailableRegions[index].RegionId);
                                    if (result.IsSuccessful)
                                    {
                                        MapDownloadService.SaveUpdateScheduleInfo(false);
                                        UpdatePivotItem();
                                        UpdateApplicationBarIcon();
                                        AlroviaApplication.Current.ApplicationMode = ApplicationMode.DownloadMap;
                                    }
                                    else
                                    {
                                        this.ShowErrorMessage(result.ErrorCode);
                                    }
                                }
                                else
                                {
                                    this.ShowErrorMessage(result.ErrorCode);
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
