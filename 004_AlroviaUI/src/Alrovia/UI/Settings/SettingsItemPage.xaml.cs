/*
 * Builds one settings page from a SettingsItem and writes the user's choices back when the page is
 * left. InitializeItem resolves the item from SettingsSession when content loads. On Loaded, each
 * visible child becomes one grid row holding radio buttons, a ListPicker or check boxes. On back
 * or external navigation the same visible-child walk reads those controls by position and saves
 * changed values through SettingsViewModel. Choosing a language starts an async change whose
 * result popup either restarts at the home page or restores the backed-up value.
 */
namespace Alrovia.UI.Settings
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Alrovia.Foundation.IO;
    using Alrovia.Foundation.Network;
    using Alrovia.Service;
    using Alrovia.Service.User;
    using Alrovia.UI.Application;
    using Alrovia.UI.Controls;

    public partial class SettingsItemPage : AlroviaPhonePage
    {
        /// <summary>
        /// Preference ids matched against SettingsItem.Id to choose special handling; route style
        /// is identified separately by Id 0.
        /// </summary>
        private const int NavigationGuidanceId = 3;
        private const int AudioSettingsId = 4;
        private const int LanguageId = 9;
        private const int RouteAvoidId = 15;
        private const int MapColorId = 23;
        private const int SyncSettingsId = 133;
        private const int RouteSettingsId = 10004;
        /// <summary>
        /// Id given to the language result popup so OnMessagePopupHiddenCompleted can tell it apart
        /// from other popups.
        /// </summary>
        private const int ChangeLanguagePopupId = 12;

        private SettingsItem _item = null;
        private SettingsFromType _fromType;
        private LanguageChnageEvent _languageChangeHandler;
        /// <summary>
        /// Set by DoAction when a language change starts; OnBackKeyPress cancels back navigation
        /// while it is true, and OnLoadContent resets it.
        /// </summary>
        private bool _isChangingLanguage = false;
        /// <summary>
        /// Result of the last ChangeLanguage run, read when its popup closes to choose between
        /// going home and rolling back.
        /// </summary>
        private bool _isChangeLanguageSuccess = false;
        /// <summary>
        /// The route style item (Id 0), kept so the picker's SelectionChanged handler can map the
        /// picked index back to a preference value.
        /// </summary>
        private SettingsItem _routeStyleItem;
        /// <summary>
        /// Locale computed in DoAction, used later to remove its resource version file if the
        /// change fails.
        /// </summary>
        private string _newLocale;
        public SettingsItemPage()
        {
            InitializeComponent();

            TitleTextBlock.Text = StringResource.GetString("IDS_SETTINGS_UPPER");

            Loaded += OnPage_Loaded;

            // The source is captured once here; SetTitleContent reads this copy, while
            // OnBackKeyPress and InitializeItem read the session directly.
            _fromType = SettingsSession.Current.FromType;
            // Only ChangeLanguage is subscribed, and DoAction invokes the backing field directly
            // when the language preference changes.
            OnChangeLanguage += ChangeLanguage;
        }

        public delegate void LanguageChnageEvent(string localString);

        public event LanguageChnageEvent OnChangeLanguage
        {
            // Lock-free add: read the current delegate, combine, and publish only if the field
            // still holds what was read; if another thread changed it in between, CompareExchange
            // returns the newer value and the loop retries on that.
            add
            {
                LanguageChnageEvent tempHandler = _languageChangeHandler;
                LanguageChnageEvent compareHandler;
                do
                {
                    compareHandler = tempHandler;
                    LanguageChnageEvent newHandler = (LanguageChnageEvent)Delegate.Combine(compareHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange(ref _languageChangeHandler, newHandler, compareHandler);
                } while (tempHandler != compareHandler);
            }
            // Mirror of add using Delegate.Remove, with the same retry on a concurrent change.
            remove
            {
                LanguageChnageEvent tempHandler = _languageChangeHandler;
                LanguageChnageEvent compareHandler;
                do
                {
                    compareHandler = tempHandler;
                    LanguageChnageEvent newHandler = (LanguageChnageEvent)Delegate.Remove(compareHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange(ref _languageChangeHandler, newHandler, compareHandler);
                } while (tempHandler != compareHandler);
            }
        }

        private void OnPage_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Building only when the grid is empty keeps a second Loaded event, such as on
            // returning to the page, from adding the controls twice.
            if (_item != null && ContentGrid.Children.Count == 0)
            {
                HeaderTextBlock.Text = _item.DisplayName.ToLower();

                CreatePageContent();
            }
        }

        /// <summary>
        /// Row numbers count visible children only: for children visible, hidden, visible the rows
        /// are 0 and 1. SavePreferences repeats this walk, so row j must stay the position of that
        /// control in ContentGrid.Children.
        /// </summary>
        private void CreatePageContent()
        {
            SetTitleContent();
            // A leaf item has no children and is shown as its own single control in row 0.
            if (_item.Children.Count <= 0)
            {
                CreateSinglePageContent(_item, 0);
                return;
            }

            for (int i = 0, j = 0; i < _item.Children.Count; i++)
            {
                if (!_item.Children[i].IsHidden)
                {
                    CreateSinglePageContent(_item.Children[i], j++);
                }
            }
        }

        /// <summary>
        /// Only pages opened from navigation get the route-settings title, and only the audio and
        /// route items replace the header text set on Loaded.
        /// </summary>
        private void SetTitleContent()
        {
            if (_fromType == SettingsFromType.Navigation)
            {
                TitleTextBlock.Text = StringResource.GetString("IDS_ROUTE_SETTING_UPPER");
                if (AudioSettingsId == _item.Id)
                {
                    HeaderTextBlock.Text = StringResource.GetString("IDS_VOICE_LOWER");
                }
                else if (RouteSettingsId == _item.Id)
                {
                    HeaderTextBlock.Text = StringResource.GetString("IDS_ROUTE_LOWER");
                }
            }
        }

        /// <summary>
        /// Each creator adds its control to ContentGrid and returns it. For any other control type
        /// the fresh StackPanel is returned without being added.
        /// </summary>
        private FrameworkElement CreateSinglePageContent(SettingsItem item)
        {
            FrameworkElement panel = new StackPanel();
            switch (item.ControlType)
            {
                case SettingsControlType.RadioButton:
                    panel = CreateRaidoButton(item);
                    break;
                case SettingsControlType.DropDown:
                    panel = CreateDropDown(item);
                    break;
                case SettingsControlType.CheckBox:
                    panel = CreateCheckBox(item);
                    break;
            }

            return panel;
        }

        /// <summary>
        /// Route avoid stores its selection in merged form, other items as a comma list; with "1,3"
        /// the boxes for values "1" and "3" start checked.
        /// </summary>
        private FrameworkElement CreateCheckBox(SettingsItem item)
        {
            List<string> values = item.Id == RouteAvoidId ?
                item.Preference.CurrentValue.FromMergedValue() :
                item.Preference.CurrentValue.Split(',').ToList();
            StackPanel stackPanel = new StackPanel();
            // One box per preference value, in the same order as Values, which lets
            // SavePreferenceItem map box i back to Values[i].
            foreach (PreferenceValue value in item.Preference.Values)
            {
                CheckBox checkBox = new CheckBox();

                checkBox.Content = value.Name;
                checkBox.Template = Application.Current.Resources["CheckBoxControlTemplateCustom"] as ControlTemplate;
                checkBox.Style = Application.Current.Resources["SettingsCheckBoxStyle"] as Style;
                if (values.Contains(value.Value))
                {
                    checkBox.IsChecked = true;
                }

                // Route avoid boxes get their enabled state from the view model, so
                // RouteStyle_SelectionChanged can grey them out.
                if (RouteAvoidId == item.Id)
                {
                    SetBindingToCheckBox(checkBox, value.Value);
                }

                stackPanel.Children.Add(checkBox);
            }
            this.ContentGrid.Children.Add(stackPanel);
            return stackPanel;
        }

        private FrameworkElement CreateDropDown(SettingsItem item)
        {
            ListPicker picker = new ListPicker();
            picker.BorderBrush = Application.Current.Resources["locListOneLineFontBrush"] as Brush;
            picker.Foreground = Application.Current.Resources["locPhoneBackgroundBrush"] as Brush;
            picker.Header = new TextBlock { Text = item.DisplayName, Foreground = Application.Current.Resources["locPhoneBackgroundBrush"] as Brush };
            // Picker items are added one per value in order, so before any removal picker index i
            // equals value index i.
            int count = item.Preference.Values.Count;
            for (int i = 0; i < count; i++)
            {
                ListPickerItem pickerItem = new ListPickerItem();
                pickerItem.Style = Application.Current.Resources["ListPickerItemStyle"] as Style;
                pickerItem.Content = item.Preference.Values[i].Name;
                picker.Items.Add(pickerItem);
                if (item.Preference.Values[i].Value.Equals(item.Preference.CurrentValue))
                {
                    picker.SelectedIndex = i;
                }

                // Without a network, the two navigation guidance options compared here are shown
                // grey and cannot be picked; other options stay usable.
                if (!NetworkInformation.IsNetworkAvailable &&
                    NavigationGuidanceId == item.Id &&
                    (item.Preference.Values[i].Value == Convert.ToInt32(NavigationGuidance.OneRoute).ToString() ||
                    item.Preference.Values[i].Value == Convert.ToInt32(NavigationGuidance.Offline).ToString()))
                {
                    pickerItem.IsEnabled = false;
                    pickerItem.IsHitTestVisible = false;
                    //not use Disabled brush because not very much apparent
                    pickerItem.Foreground = new SolidColorBrush(Colors.Gray);
                }
            }

            //RouteStyle
            if (item.Id == 0)
            {
                // The route style picker is the only one wired to SelectionChanged;
                // AdjustPickerControlItem may then drop its hybrid entry.
                _routeStyleItem = item;
                picker.SelectionChanged += new SelectionChangedEventHandler(RouteStyle_SelectionChanged);
                AdjustPickerControlItem(picker, item);
            }

            this.ContentGrid.Children.Add(picker);
            return picker;
        }

        /// <summary>
        /// Language names go through SettingsUtil.GetLanguageString for display; other items show
        /// the stored name.
        /// </summary>
        private FrameworkElement CreateRaidoButton(SettingsItem item)
        {
            StackPanel stackPanel = new StackPanel();

            foreach (PreferenceValue value in item.Preference.Values)
            {
                RadioButton radioButton = new RadioButton();
                radioButton.Content = LanguageId == item.Id ? SettingsUtil.GetLanguageString(value.Name) : value.Name;
                radioButton.Style = Application.Current.Resources["SettingsRadioButtonStyle"] as Style;
                // The button whose value equals the current value starts checked.
                radioButton.IsChecked = item.Preference.CurrentValue.Equals(value.Value);
                stackPanel.Children.Add(radioButton);
            }
            this.ContentGrid.Children.Add(stackPanel);
            return stackPanel;
        }

        /// <summary>
        /// When the hybrid map is available, the Sat3D route style is hidden. The loop leaves i
        /// equal to Values.Count when no value parses to Sat3D, so nothing is removed then. Picker
        /// indices after the removed entry are one lower than their value indices, which
        /// GetValueIndex undoes.
        /// </summary>
        private void AdjustPickerControlItem(ListPicker picker, SettingsItem item)
        {
            if (item != null && item.Id == 0 && picker != null && UIHelper.HybridMapAvailable())
            {
                int i = 0;
                //1:find the position of hybrid mode
                for(i = 0; i < item.Preference.Values.Count; i++)
                {
                    int value = 0;
                    // An unparsable value leaves 0 and is simply not treated as Sat3D.
                    Int32.TryParse(item.Preference.Values[i].Value, out value);
                    if(value == Convert.ToInt32(RouteStyle.Sat3D))
                    {
                        break;
                    }
                }
                //2:remove the item of hybrid mode
                if (i != item.Preference.Values.Count && i < picker.Items.Count)
                {
                    picker.Items.RemoveAt(i);
                }                
            }
        }

        private void SetBindingToCheckBox(CheckBox box, string value)
        {
            // The traffic option has its own enable flag so it can be turned off for free users
            // while other avoid options stay enabled.
            string bindName = (value == Convert.ToInt32(RouteAvoid.Traffic).ToString()) ? "IsAvoidTrafficEnable" : "IsAvoidEnable";
            // One-way binding: the view model drives IsEnabled and the check box never writes
            // back.
            SettingsViewModel.Current.SetBindingToControl(box, CheckBox.IsEnabledProperty, bindName, BindingMode.OneWay);
        }

        /// <summary>
        /// Recomputes which avoid options may be used after a new route style is picked.
        /// </summary>
        private void RouteStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListPicker picker = sender as ListPicker;
            string value = _routeStyleItem.Preference.Values[GetValueIndex(picker, _routeStyleItem)].Value;
            int style = Convert.ToInt32(value);
            // Offline, both avoid flags are turned off whatever style was chosen.
            if (!NetworkInformation.IsNetworkAvailable)
            {
                SettingsViewModel.Current.IsAvoidEnable = false;
                SettingsViewModel.Current.IsAvoidTrafficEnable = false;
                return;
            }

            // Walking disables every avoid option; any other style enables them, and traffic
            // avoidance also needs a paying user.
            bool isAvoidEnable = style == Convert.ToInt32(RouteStyle.Walking) ? false : true;
            SettingsViewModel.Current.IsAvoidEnable = isAvoidEnable;
            SettingsViewModel.Current.IsAvoidTrafficEnable = IsFreeUser() ? false : isAvoidEnable;
        }

        /// <summary>
        /// Turns a picker index into a value index. Only the route style picker with hybrid map
        /// available differs: if Sat3D sits at value index 1 and the user picks picker index 1, the
        /// loop reaches i = 1, finds Sat3D, and returns 2. Picking 0 checks only i = 0 and returns
        /// 0.
        /// </summary>
        private int GetValueIndex(ListPicker picker, SettingsItem item)
        {
            int index = picker.SelectedIndex;
            if (item.Id == 0 && UIHelper.HybridMapAvailable())
            {
                for (int i = 0; i <= index && i < item.Preference.Values.Count; i++)
                {
                    int value = 0;
                    Int32.TryParse(item.Preference.Values[i].Value, out value);
                    if (value == Convert.ToInt32(RouteStyle.Sat3D))
                    {
                        index++;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// True only when one of the two application flags is set and the subscription still needs
        /// a purchase.
        /// </summary>
        private bool IsFreeUser()
        {
            return (AlroviaApplication.Current.IsATTNav || AlroviaApplication.Current.IsYND) &&
                User.Current.SubscriptionInfo.NeedPurchase;
        }

        private void CreateSinglePageContent(SettingsItem item, int row)
        {
            // Done before the picker is built, so a Sat3D current value that the picker will not
            // show is replaced first.
            SetRouteStyleDefaultValueInHybridMapMode(item);

            // Each item gets its own auto-height row, added in the same order as the controls.
            RowDefinition row1 = new RowDefinition();
            row1.Height = GridLength.Auto;
            this.ContentGrid.RowDefinitions.Add(row1);

            FrameworkElement panel = CreateSinglePageContent(item);
            Grid.SetRow(panel, row);
        }

        /// <summary>
        /// Used for route settings opened from navigation. Values are updated in memory and
        /// DoAction runs, but isNeedSave is false, so SaveSetting is not called here.
        /// </summary>
        private void SaveRoutePlanningSettings()
        {
            SettingsViewModel.Current.RouteSettingsItem = _item;
            if (SettingsViewModel.Current.RouteSettingsItem != null)
            {
                
                for (int i = 0, j = 0; i < SettingsViewModel.Current.RouteSettingsItem.Children.Count; i++)
                {
                    if (!SettingsViewModel.Current.RouteSettingsItem.Children[i].IsHidden)
                    {
                        SavePreferenceItem(SettingsViewModel.Current.RouteSettingsItem.Children[i], j++, false);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the children exactly as CreatePageContent did, so index j finds the control made
        /// for that child.
        /// </summary>
        private void SavePreferences()
        {
            if (_item.Children.Count <= 0)
            {
                SavePreferenceItem(_item, 0);
                return;
            }

            for (int i = 0, j = 0; i < _item.Children.Count; i++)
            {
                if (!_item.Children[i].IsHidden)
                {
                    SavePreferenceItem(_item.Children[i], j++);
                }
            }
        }

        /// <summary>
        /// Reads the control at ContentGrid.Children[index] and compares it with the current value.
        /// An unchanged value returns early, which also skips SaveSetting and DoAction. When
        /// isNeedSave is false only the in-memory item changes.
        /// </summary>
        private void SavePreferenceItem(SettingsItem item, int index, bool isNeedSave = true)
        {
            switch (item.ControlType)
            {
                case SettingsControlType.RadioButton:
                    StackPanel panel = ContentGrid.Children[index] as StackPanel;
                    for (int i = 0; i < panel.Children.Count; i++)
                    {
                        RadioButton button = panel.Children[i] as RadioButton;
                        if (button.IsChecked == true)
                        {
                            // This return leaves the whole method, not just the loop.
                            if (item.Preference.Values[i].Value.Equals(item.Preference.CurrentValue))
                            {
                                return;
                            }

                            string newValue = item.Preference.Values[i].Value;
                            // SaveValue backs up the old value first, so a failed language change
                            // can restore it.
                            SaveValue(item, newValue);
                        }
                    }
                    break;
                case SettingsControlType.DropDown:
                    ListPicker picker = ContentGrid.Children[index] as ListPicker;
                    // The picker index is converted because the hybrid entry may have been removed
                    // from the route style picker.
                    int valueIndex = GetValueIndex(picker, item);
                    if (item.Preference.Values[valueIndex].Value.Equals(item.Preference.CurrentValue))
                    {
                        return;
                    }

                    SaveValue(item, item.Preference.Values[valueIndex].Value);
                    break;
                case SettingsControlType.CheckBox:
                    StackPanel checkBoxPanel = ContentGrid.Children[index] as StackPanel;
                    List<string> checkedValue = new List<string>();
                    // Box i matches Values[i] because CreateCheckBox added one box per value in
                    // order; checked values are gathered in that order.
                    for (int i = 0; i < checkBoxPanel.Children.Count; i++)
                    {
                        CheckBox checkBox = checkBoxPanel.Children[i] as CheckBox;
                        if (checkBox.IsChecked == true)
                        {
                            checkedValue.Add(item.Preference.Values[i].Value);
                        }
                    }

                    // Saved in the same format CreateCheckBox parses, so a plain string compare
                    // finds unchanged selections. Unlike the other types, this path writes
                    // CurrentValue directly without a backup.
                    string newContent = item.Id == RouteAvoidId ?
                        checkedValue.ToMergedValue() :
                        string.Join(",", checkedValue);
                    if (item.Preference.CurrentValue == newContent)
                    {
                        return;
                    }
                    item.Preference.CurrentValue = newContent;
                    break;
            }

            if(isNeedSave)
            {
                SettingsViewModel.Current.SaveSetting(item);
            }

            DoAction(item);
        }

        /// <summary>
        /// Runs side effects after a value has changed: a language change starts the async
        /// ChangeLanguage flow, and a map colour change is applied at once.
        /// </summary>
        private void DoAction(SettingsItem item)
        {
            
            if (item.Id == LanguageId)
            {
                // Set before the handler runs, so back navigation is blocked while the change is
                // in progress.
                _isChangingLanguage = true;
                _newLocale = SettingsUtil.GetLocalString(item.Preference.CurrentDisplayName);
                _languageChangeHandler(_newLocale);
            }
            else if (item.Id == MapColorId)
            {
                SettingsViewModel.Current.ChangeMapColor(item.Preference.CurrentValue);
            }
        }

        private async void ChangeLanguage(string localString)
        {
            // The same loading popup is shown again before the one retry after a
            // NetworkAbortError; a second failure of any kind is reported as a failed save.
            ShowLoadingPopup(StringResource.GetString("IDS_CHANGE_LANGUAGE"), true);
            string message = string.Empty;
            //before change language, we have to copy preload audio to isostore first
            await AlroviaApplication.Current.CopyPreloadStaticAudioTask;

            AsyncOperationResult result = await SettingsViewModel.Current.ChangeLanguageAsync(localString);
            if (result.Error is NetworkAbortError)
            {
                ShowLoadingPopup(StringResource.GetString("IDS_CHANGE_LANGUAGE"), true);
                result = await SettingsViewModel.Current.ChangeLanguageAsync(localString);
            }
            if (result.IsSuccessful)
            {
                // Language resources are fetched only after the server change succeeds.
                await SettingsViewModel.Current.GetResLanguageChangedAsync();
                message = StringResource.GetString("IDS_MESSAGE_SETTING_SAVE_SUCCESSFULLY");
            }
            else
            {
                message = StringResource.GetString("IDS_MESSAGE_SETTING_SAVE_FAIL");
            }
            // Stored before the popup is shown; OnMessagePopupHiddenCompleted reads it when the
            // user dismisses the popup.
            _isChangeLanguageSuccess = result.IsSuccessful;
            HideLoadingPopup();

            CustomMessagePopupParams popupParams = new CustomMessagePopupParams
            {
                ID = ChangeLanguagePopupId,
                LeftButtonContent = StringResource.GetString("IDS_OK"),
                IsLeftButtonEnabled = true            
            };    
           
            this.ShowMessagePopup(message, string.Empty, popupParams);
        }

        /// <summary>
        /// Sets the value and its display name together. First throws if no preference value equals
        /// value, so callers must pass a listed value.
        /// </summary>
        private void SaveValue(SettingsItem node, string value)
        {
            BackupItem(node);
            node.Preference.CurrentValue = value;
            IEnumerable<string> query = from item in node.Preference.Values
                                        where value.Equals(item.Value)
                                        select item.Name;
            string name = query.First();
            // A null or empty name is stored as an empty display name.
            node.Preference.CurrentDisplayName = string.IsNullOrEmpty(name) ? string.Empty : name;
        }
        private void BackupItem(SettingsItem node)
        {
            SettingsViewModel.Current.BackupItem(node);
        }

        /// <summary>
        /// Runs before Loaded builds the controls, so _item is resolved first; it also clears any
        /// leftover language-change flag.
        /// </summary>
        public override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            this._isChangingLanguage = false;
            this.InitializeItem();
        }

        /// <summary>
        /// When CurrentValue is Sat3D, it is replaced with AutoFast and saved through SaveValue, so
        /// a backup is taken. TryParse sets value to 0 when CurrentValue does not parse, replacing
        /// the AutoFast start value.
        /// </summary>
        private void SetRouteStyleDefaultValueInHybridMapMode(SettingsItem item)
        {
            if (item != null && item.Id == 0 && UIHelper.HybridMapAvailable())
            {
                int value = (int)RouteStyle.AutoFast;
                Int32.TryParse(item.Preference.CurrentValue, out value);
                if(value == Convert.ToInt32(RouteStyle.Sat3D))
                {
                    //in congfig file the default value is hybridmap and not exist in the list but it has been selected as current value by Launching file
                    //so we need to set value to AUto-Fast manaully
                    SaveValue(item, ((int)RouteStyle.AutoFast).ToString());
                }
            }
        }
        /// <summary>
        /// Finds the item to show from the session's preference id. Route and audio settings have
        /// their own view model items. Other ids are searched among the children of every top-level
        /// node, and the matching parent becomes CurrentSettings. A source of None searches only
        /// the current node.
        /// </summary>
        private void InitializeItem()
        {
            int pid = SettingsSession.Current.PreferenceId;
            if (SettingsSession.Current.FromType != SettingsFromType.None)
            {
                if (pid == RouteSettingsId)
                {
                    this._item = SettingsViewModel.Current.RouteSettingsItem;
                    return;
                }
                else if (pid == AudioSettingsId)
                {
                    this._item = SettingsViewModel.Current.AudioSettingsItem;
                    return;
                }
                else
                {
                    foreach (SettingsItem node in SettingsViewModel.Current.SettingsItemList)
                    {
                        IEnumerable<SettingsItem> temp =
                            from item in node.Children
                            where pid == item.Id
                            select item;
                        // Stops at the first top-level node with a matching child; if none
                        // matches, _item keeps its previous value.
                        if (temp.Count() > 0)
                        {
                            SettingsViewModel.Current.CurrentSettings = node;
                            this._item = temp.First();
                            break;
                        }
                    }
                }
            }
            else
            {
                SettingsItem node = SettingsViewModel.Current.CurrentSettings;
                IEnumerable<SettingsItem> temp =
                    from item in node.Children
                    where pid == item.Id
                    select item;
                // First throws when the current node has no child with this id.
                this._item = temp.First();
            }
        }
        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx messageBox = sender as CustomMessageBoxEx;
            switch (messageBox.ID)
            {                
                // On success the view model is dropped and the back stack cleared, so the app
                // restarts at home with the new strings. On failure the backed-up value is written
                // back, the new locale's resource version file is removed, and the page returns.
                case ChangeLanguagePopupId:
                    if (this._isChangeLanguageSuccess)
                    {
                        SettingsViewModel.Current.ChangeStringResource();
                        SettingsViewModel.Current.SettingsItemList.Clear();
                        SettingsViewModel.Current = null;
                        //remove all back entry then navigate                        
                        this.RemoveAllBackEntry();
                        this.NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.Relative));                      
                    }
                    else
                    {
                        SaveValue(SettingsViewModel.Current.BackupItemNode, SettingsViewModel.Current.BackupValue);
                        SettingsViewModel.Current.SaveSetting(SettingsViewModel.Current.BackupItemNode);
                        User.Current.RemoveResourceVersionFile(_newLocale);
                        this.NavigationService.GoBack();
                    }
                    break;
                default:
                    base.OnMessagePopupHiddenCompleted(sender, e);
                    break;
            }
        }
        /// <summary>
        /// Route settings from navigation are kept in memory only; all other pages save through
        /// SavePreferences. Only the sync settings item pushes changes to the server.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (SettingsSession.Current.FromType == SettingsFromType.Navigation &&
                SettingsSession.Current.PreferenceId == RouteSettingsId)
            {
                this.SaveRoutePlanningSettings();
            }
            else
            {
                this.SavePreferences();
                if (SettingsViewModel.Current.IsSettingsDataChanged && SyncSettingsId == _item.Id)
                {
                    ClientLog.GetInstance().AddLog("Settings changed, sync with server!");
                    SettingsViewModel.Current.SaveSettingsToServer();
                }
            }

            // While a language change runs, back is cancelled; the result popup then decides where
            // to navigate.
            e.Cancel = _isChangingLanguage;
        }

        /// <summary>
        /// Saves when this navigation was not started by the app itself, such as the app being
        /// left. The language page is skipped so no language change starts then.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (!e.IsNavigationInitiator && _item.Id != LanguageId)
            {
                SavePreferences();
            }
            base.OnNavigatedFrom(e);
        }
    }
}
