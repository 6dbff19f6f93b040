/*
 * Settings page that lists downloadable map regions with their state and keeps each row's status
 * text current while downloads progress. On every Loaded event it asynchronously queries
 * MapDownloadService and rebuilds the list. Each region gets a two-row Grid with the region name
 * as child 0 and the status text as child 1. The service's static progress event updates child 1
 * of the matching row, matched by position in AvailableRegions. Tapping a row opens the pivot page
 * with the selected index in the query string, and a button opens the phone's Wi-Fi settings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Alrovia.Service.MapDownload;
using System.Windows.Navigation;
using Alrovia.Service;

using Windows.System;
using Alrovia.UI.Application;
using App = System.Windows.Application;
using Alrovia.Foundation.Network;


namespace Alrovia.UI.Settings
{
    public partial class MapDownloadMainPage : AlroviaPhonePage
    {
        public static AlroviaPhonePage ParentPivotPage { get; set; }

        public MapDownloadMainPage()
        {
            InitializeComponent();

            TitleTextBlock.Text = StringResource.GetString("IDS_SETTINGS_UPPER");
            HeaderTextBlock.Text = StringResource.GetString("IDS_DOWNLOADED_MAPS").ToLower();
            Description1.Text = StringResource.GetString("IDS_HYBRID_MAP_DESCRIPTION");
            Description2.Text = StringResource.GetString("IDS_HYBRID_MAP_NEED_WIFI");
            btnSetupWiFi.Content = StringResource.GetString("IDS_HYBRID_MAP_SETUP_WIFI");

            // Loaded can fire again when the page is revisited, so the list is rebuilt each time
            // rather than once.
            this.Loaded += new RoutedEventHandler(SettingsPivotItem_Loaded);

            MapDownloadService.DownloadMapRegionProgressUpdate -= MapDownloadService_DownloadMapRegionProgressUpdate;
            // The service event is static and keeps this page alive; OnRemovedFromJournal detaches
            // it when the page leaves the back stack.
            MapDownloadService.DownloadMapRegionProgressUpdate += MapDownloadService_DownloadMapRegionProgressUpdate;

        }

        protected override void OnRemovedFromJournal(JournalEntryRemovedEventArgs e)
        {
            base.OnRemovedFromJournal(e);
            MapDownloadService.DownloadMapRegionProgressUpdate -= MapDownloadService_DownloadMapRegionProgressUpdate;
        }

        void MapDownloadService_DownloadMapRegionProgressUpdate(object sender, DownloadMapRegionProgress e)
		{

            if (e.ErrorCode == MapRegionError.Success)
            {
                string regionId = e.RegionId;

                Grid rowNode = null;

                // Rows are matched to regions by index, which presumes OptionList holds rows in
                // the same order as AvailableRegions; when the counts differ, no row is updated.
                if (MapDownloadService.AvailableRegions != null && OptionList.Items.Count == MapDownloadService.AvailableRegions.Count)
                {
                    for (int i = 0; i < MapDownloadService.AvailableRegions.Count; i++)
                    {
                        if (MapDownloadService.AvailableRegions[i].RegionId.Equals(regionId))
                        {
                            rowNode = OptionList.Items[i] as Grid;

                            break;
                        }
                    }
                }

                if (rowNode == null)
                {
                    return;
                }

                // Index 1 is the status TextBlock, because CreateCommonListItem adds the name
                // first and the status second.
                TextBlock downLoadedItem = rowNode.Children[1] as TextBlock;

                if (e.PercentDownloaded == 1f)
                {
                    downLoadedItem.Text = StringResource.GetString("IDS_DOWNLOADED");
                }
                else
                {
                    // The fraction is scaled and truncated: 0.374 gives (int)37.4 = 37, shown as
                    // the lower-cased downloading text followed by 37%.
                    downLoadedItem.Text = StringResource.GetString("IDS_DOWNLOADING").ToLower() + " " + (int)(e.PercentDownloaded * 100f) + "%";
                }

            }

		}

        private void SettingsPivotItem_Loaded(object sender, RoutedEventArgs e)
		{
			CreateListItems();
        }

        public async void CreateListItems()
        {
            // On a failed query the existing rows stay as they are; on success they are cleared
            // and rebuilt in the order of region.Regions.
            DownloadableMapRegionsResult region = await MapDownloadService.CheckDownloadableMapRegions();
            if (region.IsSuccessful)
            {
                OptionList.Items.Clear();
                foreach (DownloadableMapRegion currentRegion in region.Regions)
                {
                    Grid OptionItem = CreateCommonListItem(currentRegion);
                    OptionList.Items.Add(OptionItem);
                }

                
            }    
        }

        private Grid CreateCommonListItem(DownloadableMapRegion region)
        {
            Grid itemGrid = new Grid();

            TextBlock regionName = new TextBlock();

            TextBlock value = new TextBlock();

            RowDefinition firstRow = new RowDefinition();
            firstRow.Height = GridLength.Auto;
            itemGrid.RowDefinitions.Add(firstRow);

            RowDefinition secondRow = new RowDefinition();
            secondRow.Height = GridLength.Auto;
            itemGrid.RowDefinitions.Add(secondRow);

            regionName.Text = SettingsUtil.GetMapRegion(region); 

            regionName.Style = App.Current.Resources["locTwoLineListText1Style"] as Style;
            Grid.SetRow(regionName,0);

            // Without a network every row reads unavailable, whatever its download state.
            if (NetworkInformation.IsNetworkAvailable == false)
            {
                value.Text = StringResource.GetString("IDS_UNAVAILABLE");
            }
            else
            {
                if (region.FullyDownloaded)
                {
                    value.Text = (region.UpgradeAvailable == true) ? StringResource.GetString("IDS_UPGRADE_AVAILABLE") : StringResource.GetString("IDS_DOWNLOADED");
                }
                else 
                {
                    // Scheduled downloads show progress; an unscheduled one with progress above
                    // zero shows as paused (0.5 gives the paused text plus 50%), and zero progress
                    // shows available.
                    if (region.CurrentlyScheduledForDownload)
                    {
                        value.Text = StringResource.GetString("IDS_DOWNLOADING").ToLower() + " " + (int)(region.PercentDownloaded * 100f) + "%";
                    }
                    else if (!region.CurrentlyScheduledForDownload && region.PercentDownloaded > 0)
                    {
                        value.Text = StringResource.GetString("IDS_PAUSED") + " " + (int)(region.PercentDownloaded * 100f) + "%";
                    }
                    else
                    {
                        value.Text = StringResource.GetString("IDS_AVAILABLE");
                    }
                }
            }

            value.Style = App.Current.Resources["locTwoLineListText2Style"] as Style;
            // Only fully downloaded regions use the highlight brush, even when an upgrade is
            // available.
            value.Foreground = region.FullyDownloaded ? App.Current.Resources["locSelectedTextBlueBrush"] as Brush : App.Current.Resources["locListOneLineFontBrush"] as Brush;
            Grid.SetRow(value, 1);

            itemGrid.Children.Add(regionName);
            itemGrid.Children.Add(value);
          

            return itemGrid;
        }
        private void OnOptionList_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {

            // Taps do nothing offline, matching the unavailable status shown in that case.
            if (NetworkInformation.IsNetworkAvailable == false)
            {
                return;
            }

            if (OptionList.Items.Count > 0 && OptionList.SelectedIndex >= 0)
            {
                int selectedIndex = OptionList.SelectedIndex;

                // Navigation goes through the frame's current page rather than through this page's
                // own NavigationService.
                Microsoft.Phone.Controls.PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame;
                Microsoft.Phone.Controls.PhoneApplicationPage page = frame.Content as Microsoft.Phone.Controls.PhoneApplicationPage;

                // The index is the row position, which the target page receives as the
                // selectedIndex query parameter.
                page.NavigationService.Navigate(new Uri(PageUri.MapDownloadPivotPage + "?selectedIndex=" + selectedIndex, UriKind.RelativeOrAbsolute));
            }

        }

        private async void OnSetupWiFiClicked(object sender, RoutedEventArgs e)
        {
            // The ms-settings-wifi: URI opens the system Wi-Fi settings screen.
            await Launcher.LaunchUriAsync(new System.Uri("ms-settings-wifi:"));
        }
    }
}
