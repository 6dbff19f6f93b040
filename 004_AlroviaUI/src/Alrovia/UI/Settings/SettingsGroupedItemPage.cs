/*
 * Shows one group of settings as a list of rows and reacts to taps and switch changes on them.
 * When the page is entered, the group is found among the children of the top-level settings by the
 * preference id in the current settings session. Each child then becomes a Grid whose Name holds
 * its numeric id. Switch rows save the preference through the view model and start or stop related
 * services. Other rows route taps to a profile editor, the map download page, the commute alert
 * flow or the next settings page. The lock screen row is tracked separately so its switch can be
 * synced with the system state on every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using Alrovia.UI.Application;
using System.Windows.Media;

namespace Alrovia.UI.Settings
{
    public partial class SettingsGroupedItemPage : AlroviaPhoneEntryPage
    {
        /// <summary>
        /// Id of the row that opens the map download page; compared in the tap handler's default
        /// branch before the generic settings navigation.
        /// </summary>
        private const int MapDownloadItemId = 2147483629;
        /// <summary>
        /// Id of the row that starts the commute alert flow, checked right after the map download
        /// id.
        /// </summary>
        private const int CommuteAlertItemId = 10005;

        /// <summary>
        /// Group whose children fill the list; null until InitializeItem finds a match, and the
        /// builder and lookup methods dereference it.
        /// </summary>
        SettingsItem _item = null;

        /// <summary>
        /// Held so CheckLockScreenItem can resync the switch after a return from the system lock
        /// screen settings; set only when a Lockscreen row is built.
        /// </summary>
        ToggleSwitch _lockscreenSwitch;

        /// <summary>
        /// Guards the loading popup so Loaded, which can fire again when the page is shown again,
        /// does not show it while the flag is true.
        /// </summary>
        bool _isShowedLoadingPopup;
        bool _isLockscreenPinTostart;

        public SettingsGroupedItemPage()
        {
            InitializeComponent();

            this.TitleTextBlock.Text = StringResource.GetString("IDS_SETTINGS_UPPER");

            this.Loaded += new RoutedEventHandler(OnPage_Loaded);

            // Captured once at construction; the popup in OnPage_Loaded and the cleanup in
            // CheckLockScreenItem both use this snapshot, not later session changes.
            _isLockscreenPinTostart = SettingsSession.Current.IsLockScreenPinToStart;
            _isShowedLoadingPopup = false;

        }

        private void OnPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds only while the list is empty, so a repeat Loaded does not replace rows that
            // already carry handlers and state.
            if (_item != null && this.OptionList.Items.Count<=0)
            {  
                this.HeaderTextBlock.Text = _item.DisplayName.ToLower();
                CreatePageContent();
            }

            if (_isLockscreenPinTostart && !_isShowedLoadingPopup)
            {
                ShowLoadingPopup(string.Empty, true);
                _isShowedLoadingPopup = true;
            }

        }

        private void CreatePageContent()
        {
            // Clearing first lets this run more than once, from both Loaded and entry completion,
            // without duplicating rows.
            this.OptionList.Items.Clear();          
            foreach (SettingsItem subItem in _item.Children)
            {
                // Hidden children are dropped only in the notification group; hidden items in
                // other groups still get rows.
                if (_item.Id == SettingConfig.GROUP_NOTIFICATION && subItem.IsHidden){
                    continue;
                }
                this.OptionList.Items.Add(CreateItem(subItem));          
            }          
        }
         
        private object CreateItem(SettingsItem item)
        {
            Grid grid = new Grid();
            // The id is stored as text in the Name; GetItemIdByIndex and the switch handlers parse
            // it back, so both sides must keep this format.
            grid.Name = item.Id.ToString();
            TextBlock contentTextBlock = new TextBlock();
            TextBlock descriptionTextBlock = new TextBlock();
           
            // Three auto-height rows: title in row 0, optional description in row 1, switch in row
            // 2.
            RowDefinition rdContent = new RowDefinition();
            rdContent.Height = GridLength.Auto;
            grid.RowDefinitions.Add(rdContent);
          
            RowDefinition rdDescription = new RowDefinition();
            rdDescription.Height = GridLength.Auto;
            grid.RowDefinitions.Add(rdDescription);
            RowDefinition rdToggle = new RowDefinition();
            rdToggle.Height = GridLength.Auto;
            grid.RowDefinitions.Add(rdToggle);
            contentTextBlock.Text = item.DisplayName;
            contentTextBlock.Style = System.Windows.Application.Current.Resources["locTwoLineListText1Style"] as Style;
            Grid.SetRow(contentTextBlock, 0);
            grid.Children.Add(contentTextBlock);          

            SettingsControlType type = SettingsViewModel.Current.GetControlTypeById(item.Id);
           
            string settingsItemDescription = GetItemDescription(item);
            
            if (!string.IsNullOrEmpty(settingsItemDescription))
            {
                descriptionTextBlock.Text = settingsItemDescription;
                descriptionTextBlock.Style = System.Windows.Application.Current.Resources["locTwoLineListText2Style"] as Style;
                descriptionTextBlock.Foreground = System.Windows.Application.Current.Resources["locListOneLineFontBrush"] as Brush;
                descriptionTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
                descriptionTextBlock.TextWrapping = TextWrapping.Wrap;
                // NaN leaves the height to layout so wrapped text can grow to several lines.
                descriptionTextBlock.Height = Double.NaN;
                if (type == SettingsControlType.ToggleButton)
                {
                    // Narrowed only for plain ToggleButton rows; Location and Lockscreen rows keep
                    // unconstrained descriptions.
                    descriptionTextBlock.Width = 300;
                }
                Grid.SetRow(descriptionTextBlock, 1);
                grid.Children.Add(descriptionTextBlock);
            }

            switch (type)
            {
                case SettingsControlType.ToggleButton:
                case SettingsControlType.Lockscreen:
                case SettingsControlType.Location:
                    // The preference holds the integer value of Switch.ON or OFF in text form, so
                    // this is a string comparison; Location and Lockscreen then replace it with
                    // live state.
                    bool isOn = item.Preference.CurrentValue.Equals(((int)Alrovia.Service.User.Switch.ON).ToString());
                    if (type == SettingsControlType.Location)
                    {
                        isOn = AlroviaApplication.Current.Settings.IsLocationEnabled;
                    }
                    else if (type == SettingsControlType.Lockscreen)
                    {
                        isOn = UIHelper.IsLockscreenOn();
                    }
                    // IsChecked is set inside CreateToggleButton before any handler is attached,
                    // so building a row never raises Checked, never saves and never starts
                    // services.
                    ToggleSwitch switcher = CreateToggleButton(item.Id.ToString(), isOn);
                    if (type == SettingsControlType.Lockscreen)
                    {
                        // The lock screen switch gets its own handlers because its state is read
                        // from the system, not saved as a preference here.
                        switcher.Checked += OnLockscreen_Checked;
                        switcher.Unchecked += OnOnLockscreen_UnChecked;
                        _lockscreenSwitch = switcher;                        
                    }
                    else
                    {
                        switcher.Checked += OnToggleButton_Checked;
                        switcher.Unchecked += OnToggleButton_UnChecked;
                    }
                    Grid.SetRow(switcher, 2);
                    grid.Children.Add(switcher);
                        
                    break;          
                default:
                    // Rows without a switch get tilt feedback because taps on them are acted on in
                    // OnOptionList_Tap.
                    TiltEffect.SetIsTiltEnabled(contentTextBlock, true);
                    TiltEffect.SetIsTiltEnabled(descriptionTextBlock, true);
                    break;
            }
            return grid;
        }

        private ToggleSwitch CreateToggleButton(string name, bool isChecked)
        {
            ToggleSwitch toggleSwitch = new ToggleSwitch();
            toggleSwitch.Name = name;
            toggleSwitch.Style = System.Windows.Application.Current.Resources["SettingsToggleSwitchStyle"] as Style;
            toggleSwitch.Width = 480;
            toggleSwitch.IsChecked = isChecked;
            toggleSwitch.Content = isChecked ? StringResource.GetString("IDS_ON") : StringResource.GetString("IDS_OFF");
            // Negative top and bottom margins pull the switch toward the text above it and tighten
            // the row.
            toggleSwitch.Margin = new Thickness(14, -25, 0, -30);
            return toggleSwitch;
        }

        /// <summary>
        /// On a user toggle: relabels the switch, finds the child item by the id in the switch
        /// Name, and stores Switch.ON. It then saves through the view model and applies side
        /// effects for the push, location and audible speed warning ids. The save comes first, so
        /// the preference is stored even if a later service call throws.
        /// </summary>
        private void OnToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleSwitch toggleSwitch = sender as ToggleSwitch;
            toggleSwitch.Content = StringResource.GetString("IDS_ON");
            SettingsItem settingsItem = this.GetSettingsItemById(int.Parse(toggleSwitch.Name)) as SettingsItem;
            settingsItem.Preference.CurrentValue = Convert.ToInt32(Alrovia.Service.User.Switch.ON).ToString();
            settingsItem.Preference.CurrentDisplayName = StringResource.GetString("IDS_ON");
            SettingsViewModel.Current.SaveSetting(settingsItem);
            switch (settingsItem.Id)
            {
                case SettingConfig.PUSH_NOTIFICATION: Alrovia.Service.Misc.PushNotificationServices.TurnOnPushNotification(); break;
                case SettingConfig.LOCATION:
                    AlroviaApplication.Current.Settings.IsLocationEnabled = true;
                    this.StartLocationService();
                    break;
                case SettingConfig.AUDIBLE_SPEED_WARNING: KontagentLib.Kontagent.CustomEvent("Audible_Speed_Warning_On", "Settings", 1); break;
                default: break;
            }
        }

        /// <summary>
        /// Mirror of OnToggleButton_Checked with Switch.OFF: push notifications are turned off, the
        /// location flag is cleared and the default location provider is stopped.
        /// </summary>
        private void OnToggleButton_UnChecked(object sender, RoutedEventArgs e)
        {
            ToggleSwitch toggleSwitch = sender as ToggleSwitch;
            toggleSwitch.Content = StringResource.GetString("IDS_OFF");
            SettingsItem settingsItem = this.GetSettingsItemById(int.Parse(toggleSwitch.Name)) as SettingsItem;
            settingsItem.Preference.CurrentValue = Convert.ToInt32(Alrovia.Service.User.Switch.OFF).ToString();
            settingsItem.Preference.CurrentDisplayName = StringResource.GetString("IDS_OFF");
            SettingsViewModel.Current.SaveSetting(settingsItem);
            switch (settingsItem.Id)
            {
                case SettingConfig.PUSH_NOTIFICATION: Alrovia.Service.Misc.PushNotificationServices.TurnOffPushNotification(); break;
                case SettingConfig.LOCATION:
                    AlroviaApplication.Current.Settings.IsLocationEnabled = false;
                    Alrovia.Foundation.Locationing.LocationProvider.Default.Stop();
                    break;
                case SettingConfig.AUDIBLE_SPEED_WARNING: KontagentLib.Kontagent.CustomEvent("Audible_Speed_Warning_Off", "Settings", 1); break;
                default: break;
            }
        }

        /// <summary>
        /// Turning off does not change the provider directly. While the lock screen is still on,
        /// the user is sent to the system lock screen settings, and CheckLockScreenItem resyncs the
        /// switch when the page is entered again.
        /// </summary>
        private async void OnOnLockscreen_UnChecked(object sender, RoutedEventArgs e)
        {
            ToggleSwitch toggleSwitch = sender as Microsoft.Phone.Controls.ToggleSwitch;
            toggleSwitch.Content = StringResource.GetString("IDS_OFF");

            if (UIHelper.IsLockscreenOn())
            {
                bool result = await UIHelper.GoToLockScreenSettings();
            }
        }
        /// <summary>
        /// If the lock screen is not on yet, this tries to set it with the bundled default image;
        /// the awaited result decides between the ON label and reverting the switch.
        /// </summary>
        async void OnLockscreen_Checked(object sender, RoutedEventArgs e)
        {
            ToggleSwitch toggleSwitch = sender as Microsoft.Phone.Controls.ToggleSwitch;
            bool isOn;
           
            isOn = UIHelper.IsLockscreenOn();
            if (!isOn)
            {
                bool replaced = await UIHelper.LockHelper("DefaultLockScreen.jpg", true);

                isOn = replaced;
            }

            if (isOn)
            {
                toggleSwitch.Content = StringResource.GetString("IDS_ON");
            }
            else
            {
                // Unhooked while reverting, so setting IsChecked to false does not raise the
                // unchecked handler and open the system settings.
                toggleSwitch.Unchecked -= OnOnLockscreen_UnChecked;
                toggleSwitch.IsChecked = false;
                toggleSwitch.Unchecked += OnOnLockscreen_UnChecked;
            }

        }


        /// <summary>
        /// First throws InvalidOperationException when no child has the id, so callers rely on the
        /// id coming from a row built from _item.Children.
        /// </summary>
        private SettingsItem GetSettingsItemById(int itemId)
        {
            SettingsItem settingsItem = _item.Children.Where(item => item.Id == itemId).First() as SettingsItem;
            return settingsItem;
        }

        /// <summary>
        /// Starts from the item's own Description and overrides it for specific ids: the current
        /// choice for volume and distance unit, a mapped language name, or profile fields of the
        /// current user.
        /// </summary>
        private string GetItemDescription(SettingsItem item)
        {
            string description = item.Description;  
            switch (item.Id)
            {
                case SettingConfig.ADVANCED_VOLUME_CONTROL:
                case SettingConfig.DISTANCE_UNIT:
                    description = item.Preference.CurrentDisplayName;
                    break;
               
                case SettingConfig.LANGUAGE:
                    description = SettingsUtil.GetLanguageString(item.Preference.CurrentDisplayName);
                    break;
                case SettingConfig.USER_NAME:
                    description = Alrovia.Service.User.User.Current.UserInfo.UserName;
                    break; 
                case SettingConfig.REAL_NAME:
                    string firstName = Alrovia.Service.User.User.Current.UserInfo.FirstName;
                    string lastName = Alrovia.Service.User.User.Current.UserInfo.LastName;
                    
                    // When both names are empty the Description stays. With only one set,
                    // string.Join treats the null or empty part as empty, so the result keeps the
                    // space at one end.
                    if (!string.IsNullOrEmpty(firstName) || !string.IsNullOrEmpty(lastName))
                        description = string.Join(" ", firstName, lastName);
                   
                    break;
                case SettingConfig.EMAIL: description = Alrovia.Service.User.User.Current.UserInfo.Email; break;
                default:
                    break;
            }
            return description;
        }

        private void OnOptionList_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // SelectedIndex is reset to -1 after each handled tap, so taps that select no row are
            // ignored.
            if (this.OptionList.SelectedIndex >= 0)
            {
                // Set before any branch runs, so the shared view model refers to this group
                // whatever the tap leads to.
                SettingsViewModel.Current.CurrentSettings = _item;
                int itemId = GetItemIdByIndex();
                SettingsControlType type = SettingsViewModel.Current.GetControlTypeById(itemId);
                switch (type)
                {
                    // Switch rows do nothing on tap; their own switch handlers act on changes.
                    case SettingsControlType.ToggleButton:
                    case SettingsControlType.Location:
                    case SettingsControlType.Lockscreen:
                        break;
                    case SettingsControlType.UnClickable:
                        break;
                    case SettingsControlType.ProfileTextBox:
                        // Email opens for editing only when the view model allows it; other
                        // profile fields always open, with the id passed as the Type query value.
                        if (itemId != SettingConfig.EMAIL || SettingsViewModel.Current.IsEmailEditable)
                        {
                            NavigationService.Navigate(new Uri(PageUri.SettingsProfileItemPage + "?Type="+itemId, UriKind.Relative));
                        }
                        break;
                    default:
                        if (itemId == MapDownloadItemId)
                        {
                            NavigationService.Navigate(new Uri(PageUri.MapDownloadMainPage, UriKind.Relative));
                        }
                        else if (itemId == CommuteAlertItemId)
                        {
                            EnterCommuteAlertPage();
                        }
                        else
                        {
                            // A fresh session replaces any earlier one and carries only the tapped
                            // id into GoToNextPage.
                            SettingsSession.Current = new SettingsSession();
                            SettingsSession.Current.PreferenceId = itemId;
                            SettingsSession.Current.GoToNextPage();
                        }
                        break;
                }
                // Clearing the selection lets the same row be tapped again and keeps the index
                // check above meaningful.
                this.OptionList.SelectedIndex = -1;
            }           
        }

        private int GetItemIdByIndex()
        {
            // TryParse always assigns its out argument, so this starting value is overwritten, and
            // a Name that does not parse yields 0.
            int itemId = Int32.MinValue;
            Grid currentItem = this.OptionList.SelectedItem as Grid;
            Int32.TryParse(currentItem.Name, out itemId);
            return itemId;
        }

        private void EnterCommuteAlertPage()
        {
            // Without a subscription the user goes to the upsell page; the purchase session gets
            // this page's NavigationService to navigate with.
            if (SettingsViewModel.Current.SubscriptionInfo.NeedPurchase)
            {
                Purchase.PurchaseSession.Current = new Purchase.PurchaseSession();
                Purchase.PurchaseSession.Current.Type = Purchase.PurchaseType.NAVIGATION_PURCHASE;
                Purchase.PurchaseSession.Current.NavigationService = NavigationService;
                Purchase.PurchaseSession.Current.ShowUpsellPage();
            }
            else
            {
                Alrovia.Foundation.Primitives.POI home = Alrovia.Service.User.User.Current.Home;
                Alrovia.Foundation.Primitives.POI work = Alrovia.Service.User.User.Current.Work;
                // Both home and work must be set; otherwise a message asks for them and the flow
                // stops there.
                if (home == null || work == null)
                {
                    ShowMessagePopup(StringResource.GetString("IDS_SET_UP_HOME_AND_WORK"), string.Empty,null);
                }
                else
                {
                    SettingsViewModel.Current.EnterCommuteAlertPage();
                }
            }
            
        }

        private void InitializeItem()
        {
            IEnumerable<SettingsItem> tempResult;
            int subItemId = SettingsSession.Current.PreferenceId;

            foreach (SettingsItem item in SettingsViewModel.Current.SettingsItemList)
            {
                // Searches one level down: only children of top-level items are compared, and the
                // first group found wins.
                tempResult = item.Children.Where(p => ((SettingsItem)p).Id == subItemId);

                // When nothing matches, _item keeps its previous value, which may be null.
                if (tempResult.Count() > 0)
                {
                    _item = tempResult.First() as SettingsItem;
                    break;
                }
            }
        }

        private void CreatePageOnEntryCompleted()
        {
            this.HeaderTextBlock.Text = _item.DisplayName.ToLower();
            CreatePageContent();
        }

        /// <summary>
        /// Syncs the lock screen switch with the current lock screen state and, when the page was opened from the lock screen settings, hides the loading popup and drops that entry from the back stack.
        /// </summary>
        private void CheckLockScreenItem()
        {
            // The switch exists only after rows are built, so this relies on
            // OnEntryApplicationCompleted building the page first.
            if (_item != null && _item.Id == SettingConfig.LOCK_SCREEN && _lockscreenSwitch !=null)
            {
                bool result = UIHelper.IsLockscreenOn();
                _lockscreenSwitch.IsChecked = result;
                _lockscreenSwitch.Content = result ? StringResource.GetString("IDS_ON") : StringResource.GetString("IDS_OFF");
            }
            if (_isLockscreenPinTostart)
            {
                HideLoadingPopup();
                // Marks the popup as handled so a later Loaded does not show it again.
                _isShowedLoadingPopup = true;

                if (NavigationService.BackStack.Count() > 0)
                {
                    var enumerator = NavigationService.BackStack.GetEnumerator();

                    // Only the most recent back entry is checked, and RemoveBackEntry removes that
                    // same entry.
                    enumerator.MoveNext();
                    if (enumerator.Current != null && enumerator.Current.Source.OriginalString.Contains("MainPage.xaml?WallpaperSettings"))
                    {
                        NavigationService.RemoveBackEntry();

                    }

                }

            }
        }


        protected override void OnEntryApplicationCompleted(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Runs before the base call and before the item lookup.
            CheckPushNotificationService();

            base.OnEntryApplicationCompleted(e);

            // A new navigation always re-reads the group from the session; other navigation reuses
            // _item unless it was never found.
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.New || _item == null)
            {
                this.InitializeItem();
            }
            if (_item != null)
            {
                // Rebuilding on every entry refreshes descriptions and switch states changed on
                // other pages.
                this.CreatePageOnEntryCompleted();
            }
            // Runs last because it needs _lockscreenSwitch from the rebuilt rows.
            CheckLockScreenItem();
        }


        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // The save is started without awaiting, so it does not hold up back navigation.
            base.OnBackKeyPress(e);
            //save data when modify
            AlroviaApplication.Current.SaveToLocalAsync();
        }

    }
}
