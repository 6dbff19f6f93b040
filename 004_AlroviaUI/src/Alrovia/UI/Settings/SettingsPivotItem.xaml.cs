/*
 * Turns one SettingsItem node into a pivot page. Each child becomes a Grid row in OptionList, and
 * the row's Name is the child's Id, so a tapped row can be traced back to its item. The
 * constructor builds the header and sizes the list. The Loaded handler, or RefreshItem (which
 * first recomputes control types across the whole node), fills the list through CreateListItems.
 * That method chooses a builder per child: global login entrance, scout account, or a common row
 * holding either a toggle or a title with a description. List taps are routed first by control
 * type and then by Id to session objects, page navigation, a browser task or confirmation popups.
 * Toggles write ON or OFF back to the child's preference and save it. Navigation goes through the
 * static ParentPivotPage, which must be assigned before any tap that navigates.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Alrovia.Foundation.Network;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Feedback;
using Alrovia.UI.Login;
using Alrovia.UI.Purchase;
using GestureEventArgs = System.Windows.Input.GestureEventArgs;
using LoginType = Alrovia.UI.Login.LoginType;

namespace Alrovia.UI.Settings
{
    using Application = System.Windows.Application;

    public partial class SettingsPivotItem : PivotItem
    {
        #region Private member variables

        /// <summary>
        /// Offer Id compared with the current purchase in UpdateTitleAndDesc; an enabled
        /// subscription bought under this offer shows no cancel button.
        /// </summary>
        private const string _offerATTPPD2 = "ATTNavigatorPPD2";
        /// <summary>
        /// Setting Id that GoToNextPage handles like the skins item, by opening the URL that
        /// SettingsViewModel.GetBrowerUrl returns for the Id.
        /// </summary>
        private const int _browserLinkSettingId = 20205;
        /// <summary>
        /// Static, so every instance of this pivot item shares one page and the latest assignment
        /// applies to all of them. Each use casts it to Page to reach NavigationService, so a null
        /// value makes navigating taps throw.
        /// </summary>
        public static AlroviaPhonePage ParentPivotPage { get; set; }

        /// <summary>
        /// Node shown by this pivot. Only its direct Children become rows, and the Id lookups in
        /// GetSettingsItemById and GetItemByIndex search only those children.
        /// </summary>
        private SettingsItem _settingsNode = null;
        /// <summary>
        /// Counts header taps on the email profile pivot. It is never reset while this instance
        /// lives.
        /// </summary>
        private int _secretCount = 0;

        #endregion

        #region Public members and methods

        /// <summary>
        /// The setter swaps the node but rebuilds neither header nor rows; the new node shows up at
        /// the next CreateListItems call.
        /// </summary>
        public SettingsItem SettingsItem
        {
            get { return _settingsNode; }
            set { _settingsNode = value; }
        }

        public string CommuteAlertString { get; set; }

        /// <summary>
        /// settingsNode must not be null, because its DisplayName and Id are read straight away by
        /// CreateHeader.
        /// </summary>
        public SettingsPivotItem(SettingsItem settingsNode)
        {
            InitializeComponent();
            _settingsNode = settingsNode;

            CreateHeader(_settingsNode.DisplayName.ToLower());

            // The list fills the host content less 180 pixels of height; for example, an 800-high
            // host gives a 620-high list.
            this.OptionList.Height = System.Windows.Application.Current.Host.Content.ActualHeight - 180;
            this.OptionList.Width = System.Windows.Application.Current.Host.Content.ActualWidth;
            // Rows are built when the item loads, not here. Loaded can fire again when the item
            // re-enters the visual tree, which is why CreateListItems clears before it adds.
            this.Loaded += new RoutedEventHandler(SettingsPivotItem_Loaded);

        }

        private void SettingsPivotItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Same call, in the same order before the rows are rebuilt, as in RefreshItem.
            UIHelper.SetRouteStyleDefaultValueInHybridMapMode();

            CreateListItems();
        }

        private void CreateHeader(string category)
        {
            TextBlock headTitle = new TextBlock()
            {
                Text = category,
                Style = System.Windows.Application.Current.Resources["locPivotHeaderStyle"] as Style,
            };

            // Only the email profile pivot gets a tappable header, so the tap counter matters only
            // there.
            if (_settingsNode.Id == SettingsViewModel.EMAIL_PROFILE_ID)
            {
                headTitle.MouseLeftButtonUp += new MouseButtonEventHandler(GoToSecrectPage);
            }

            this.Header = headTitle;
        }

        private void GoToSecrectPage(Object sender, EventArgs args)
        {
            // Taps 1 to 4 only count. At the fifth tap, 5 > 4 and navigation happens, and because
            // the count is never reset, every later tap navigates again.
            _secretCount++;

            // If the count is greater than 4, then jump to secret page.
            if (_secretCount > 4)
            {
                (ParentPivotPage as Page).NavigationService.Navigate(new Uri(PageUri.SecretSettingsMainPage, UriKind.Relative));
            }
        }

        private void CreateListItems()
        {
            // Clearing first lets this run again after Loaded, RefreshItem or a finished
            // cancellation without duplicating rows.
            OptionList.Items.Clear();

            foreach (SettingsItem item in _settingsNode.Children)
            {
                // The update-subscription row is hidden while the subscription still needs a
                // purchase.
                if (item.Id == SettingsViewModel.GLOBLE_ID_UPDATE_SUBSCRIPTION && SettingsViewModel.Current.SubscriptionInfo.NeedPurchase)
                {
                    continue;
                }

                // The global login entrance Id is checked first, then the two scout account Ids;
                // every other child gets a common row.
                if (item.Id == (int)PreferenceId.GLOBAL_LOG_IN_ENTRANCE_EXIST)
                {
                    OptionList.Items.Add(this.CreateGlobalLoginEntranceItem(item));
                }
                else if (item.Id == SettingsViewModel.SCOUT_ACCOUNT_ID || item.Id == SettingsViewModel.LOGIN_WITH_SCOUT_EMAIL_ACCOUNT)
                {
                    OptionList.Items.Add(this.CreateScoutAccoutItem(item));
                }
                else
                {
                    Grid grid = this.CreateCommonListItem(item);
                    OptionList.Items.Add(grid);
                }
            }
        }

        /// <summary>
        /// Returns a grid named with the item Id. A one-row button showing DisplayName is added
        /// only for the scout app under a device-id login; in every case the grid also holds two
        /// empty text blocks.
        /// </summary>
        private Grid CreateScoutAccoutItem(SettingsItem item)
        {
            Grid grid = new Grid();
            // GetItemByIndex parses this name back into the Id when the row is selected.
            grid.Name = item.Id.ToString();

            // Create the text block and attach it to the content of this item

            TextBlock title = new TextBlock();
            TextBlock description = new TextBlock();

            if (AlroviaApplication.Current.IsScout && LoginSession.Current.LoginType == LoginType.LoginWithDeviceId)
            {
                RowDefinition textRow = new RowDefinition();
                textRow.Height = GridLength.Auto;
                grid.RowDefinitions.Add(textRow);

                Button myButton = new Button();
                myButton.Content = item.DisplayName;
                myButton.Margin = new Thickness(12, 10, 12, 0);
                myButton.HorizontalAlignment = HorizontalAlignment.Center;
                myButton.Height = 80;
                myButton.Width = 450;
                myButton.Background = new SolidColorBrush(Colors.Black);
                myButton.Foreground = new SolidColorBrush(Colors.White);
                myButton.FontSize = (double)Application.Current.Resources["FontSizeMediumLarge"];

                Grid.SetRow(myButton, 0);
                grid.Children.Add(myButton);
            }

            TiltEffect.SetIsTiltEnabled(title, true);
            TiltEffect.SetIsTiltEnabled(description, true);
            grid.Children.Add(title);
            grid.Children.Add(description);

            return grid;
        }

        /// <summary>
        /// Always returns a Grid. Content is added only under a Ptn login: a create-account link
        /// and a connecting word on the first line, then an existing-account link, then a trailing
        /// sentence. Without that login the named grid stays empty.
        /// </summary>
        private object CreateGlobalLoginEntranceItem(SettingsItem item)
        {
            Grid grid = new Grid();
            grid.Name = item.Id.ToString();

            // LoginSession.Current is null-checked before LoginType is read, so the grid simply
            // stays empty when there is no session.
            if (LoginSession.Current != null && LoginSession.Current.LoginType == LoginType.LoginWithPtn)
            {
                RowDefinition textRow = new RowDefinition();
                textRow.Height = GridLength.Auto;
                grid.RowDefinitions.Add(textRow);

                StackPanel globleLoginPanel = new StackPanel() { Margin = new Thickness(0, 40, 0, 0) };
                globleLoginPanel.Orientation = Orientation.Vertical;

                StackPanel firstLinePanel = new StackPanel();
                firstLinePanel.Orientation = Orientation.Horizontal;
                firstLinePanel.Margin = new Thickness(17, 10, 0, 0);

                TextBlock createScoutEmailAccount = new TextBlock();
                createScoutEmailAccount.Text = StringResource.GetString("IDS_CREATE_SCOUT_EMAIL_ACCOUNT");
                // Links are drawn blue only while a network is available, and grey otherwise;
                // their tap handlers also do nothing offline.
                createScoutEmailAccount.Foreground = NetworkInformation.IsNetworkAvailable ? Application.Current.Resources["locSelectedTextBlueBrush"] as Brush : Application.Current.Resources["locListOneLineFontBrush"] as Brush;
                createScoutEmailAccount.FontSize = (double)Application.Current.Resources["FontSizeSmall"];
                createScoutEmailAccount.FontFamily = Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily;
                createScoutEmailAccount.Margin = new Thickness(7, 0, 0, 0);
                // The tap is handled on the text itself, not through list selection.
                createScoutEmailAccount.Tap += new EventHandler<GestureEventArgs>(OnNewUser_Tap);

                firstLinePanel.Children.Add(createScoutEmailAccount);

                TextBlock loginWithExistingScoutEmailIDOr = new TextBlock();
                loginWithExistingScoutEmailIDOr.Text = StringResource.GetString("IDS_OR");
                loginWithExistingScoutEmailIDOr.Foreground = new SolidColorBrush(Colors.Black);
                loginWithExistingScoutEmailIDOr.Margin = new Thickness(3, 0, 0, 0);
                loginWithExistingScoutEmailIDOr.FontSize = (double)Application.Current.Resources["FontSizeSmall"];
                loginWithExistingScoutEmailIDOr.FontFamily = Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily;

                firstLinePanel.Children.Add(loginWithExistingScoutEmailIDOr);

                globleLoginPanel.Children.Add(firstLinePanel);
                
                TextBlock loginWithExistingScoutEmailAccountText = new TextBlock();
                loginWithExistingScoutEmailAccountText.Text = StringResource.GetString("IDS_LOGIN_WITH_EXISTING_SCOUT_EMAIL_ACCOUNT");
                loginWithExistingScoutEmailAccountText.Foreground = NetworkInformation.IsNetworkAvailable ? Application.Current.Resources["locSelectedTextBlueBrush"] as Brush : Application.Current.Resources["locListOneLineFontBrush"] as Brush;
                loginWithExistingScoutEmailAccountText.FontSize = (double)Application.Current.Resources["FontSizeSmall"];
                loginWithExistingScoutEmailAccountText.FontFamily = Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily;
                loginWithExistingScoutEmailAccountText.Margin = new Thickness(24, 20, 0, 0);
                // This link passes LoginWithExistingScoutEmailAccountOnly, while the list-tap
                // route in GoToNextPage passes LoginWithExistingScoutEmailAccountOrPtnAccount.
                loginWithExistingScoutEmailAccountText.Tap += new EventHandler<GestureEventArgs>(OnExistingUser_Tap);

                globleLoginPanel.Children.Add(loginWithExistingScoutEmailAccountText);

                TextBlock toStoreAndSync = new TextBlock();
                toStoreAndSync.Text = StringResource.GetString("IDS_TO_STORE_AND_SYNC");
                toStoreAndSync.FontSize = (double)Application.Current.Resources["FontSizeSmall"];
                toStoreAndSync.FontFamily = Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily;
                toStoreAndSync.Margin = new Thickness(21, 10, 0, 0);
                toStoreAndSync.Foreground = new SolidColorBrush(Colors.Black);
                globleLoginPanel.Children.Add(toStoreAndSync);

                Grid.SetRow(globleLoginPanel, 0);
                grid.Children.Add(globleLoginPanel);
            }

            return grid;
        }

        /// <summary>
        /// Builds a two-row grid with the title in row 0. Row 1 holds either a toggle switch or a
        /// description, chosen from the control type that SettingsViewModel reports for the Id.
        /// </summary>
        private Grid CreateCommonListItem(SettingsItem item)
        {
            Grid grid = CreateGrid(item.Id.ToString());

            // Create the text block and attach it to the content of this item
            TextBlock title = new TextBlock();
            title.Text = item.DisplayName;
            title.Style = Application.Current.Resources["locTwoLineListText1Style"] as Style;

            TextBlock description = new TextBlock();
            // NaN lets the description size to its content, so wrapping follows the available
            // width.
            description.Width = Double.NaN;
            description.TextWrapping = TextWrapping.Wrap;

            Grid.SetRow(title, 0);
            grid.Children.Add(title);

            // The type is looked up fresh from SettingsViewModel here, not read from
            // item.ControlType.
            SettingsControlType controlType = SettingsViewModel.Current.GetControlTypeById(item.Id);
            if (controlType == SettingsControlType.ToggleButton)
            {
                AddToggleButton(item, grid);
            }
            else
            {
                this.UpdateTitleAndDesc(item, title, description, grid);
            }

            return grid;
        }

        /// <summary>
        /// Styles the description, then fills title and description according to the item Id. The
        /// description is placed in row 1 only if it ends up with text, so an item with neither
        /// value nor description shows just its title.
        /// </summary>
        private void UpdateTitleAndDesc(SettingsItem item, TextBlock title, TextBlock description, Grid attachedGrid)
        {
            description.Style = Application.Current.Resources["locTwoLineListText2Style"] as Style;
            description.Foreground = Application.Current.Resources["locListOneLineFontBrush"] as Brush;

            if (SettingsViewModel.SUBSCRIPTION_SETTING_ID == item.Id)
            {
                SubscriptionInformation subInfo = SettingsViewModel.Current.SubscriptionInfo;

                // For example, ENABLED with no purchase needed gives the info text and a cancel
                // button. CANCELLED gives the info text only. Any other status, or a needed
                // purchase, turns the row into an upgrade prompt.
                if ((subInfo.Status == SubscriptionStatus.ENABLED || subInfo.Status == SubscriptionStatus.CANCELLED) && !subInfo.NeedPurchase)
                {
                    description.Text = SettingsViewModel.Current.GetSubscriptionInfoString();

                    // give cancel buttom a control, otherwise it will be pressed when tap on carriar description
                    RowDefinition rowDef = new RowDefinition();
                    rowDef.Height = GridLength.Auto;
                    // Adds a third auto-height row so the cancel button at row 2 sits below the
                    // description in row 1.
                    attachedGrid.RowDefinitions.Add(rowDef);
                    // The cancel button appears only for an enabled subscription not bought under
                    // the ATT offer Id above.
                    if (subInfo.CurrentPurchase.Purchased.Id != _offerATTPPD2 && subInfo.Status == SubscriptionStatus.ENABLED)
                    {
                        TextBlock cancelBtn = new TextBlock { Text = StringResource.GetString("IDS_CANCEL_SUBSCRIPTION").ToLower(),
                            Style = Application.Current.Resources["locTwoLineListText2Style"] as Style,
                            Foreground = NetworkInformation.IsNetworkAvailable ? Application.Current.Resources["locSelectedTextBlueBrush"] as Brush : Application.Current.Resources["locListOneLineFontBrush"] as Brush,
                            Margin = new Thickness(24, 0, 0, 0)
                        };

                        Button cancelButton = new Button
                        {
                            Content = cancelBtn,
                            Style = Application.Current.Resources["TiltWrapperButtonStyle"] as Style,
                            HorizontalAlignment = HorizontalAlignment.Left,
                        };

                        // The tap goes to the button, which opens the confirmation popup; the list
                        // tap for this Id does nothing in GoToNextPage.
                        cancelButton.Tap += new EventHandler<GestureEventArgs>(OnCancelSubscription_Tap);
                        TiltEffect.SetIsTiltEnabled(cancelButton, true);
                        Grid.SetRow(cancelButton, 2);
                        attachedGrid.Children.Add(cancelButton);
                    }
                }
                else
                {
                    // Both the title and the description are replaced with upgrade text.
                    title.Text = StringResource.GetString("IDS_UPGRADE_SUBSCRIPTION");
                    description.Text = StringResource.GetString("IDS_UPGRADE_SUBSCRIPTION_DESC");

                    description.TextWrapping = TextWrapping.Wrap;
                    // Tapping the description starts a navigation purchase through GoToPurchase.
                    description.Tap += new EventHandler<GestureEventArgs>(GoToPurchase);
                }
            }
            else if (SettingsViewModel.GLOBLE_ID_ALERTS == item.Id)
            {
                description.Text = item.DisplayValue;
            }
            else if (SettingsViewModel.EMAIL_ID == item.Id)
            {
                // Only an editable email is drawn blue with tilt; OnOptionList_Tap likewise opens
                // the email editor only when it is editable.
                if (SettingsViewModel.Current.IsEmailEditable)
                {
                    description.Foreground = Application.Current.Resources["locSelectedTextBlueBrush"] as Brush;
                    TiltEffect.SetIsTiltEnabled(title, true);
                    TiltEffect.SetIsTiltEnabled(description, true);
                }

                description.Text = item.DisplayValue;
            }
            else
            {
                string displayValue = item.DisplayValue;
                string description_string = item.Description;

                // DisplayValue takes precedence over Description. For example, a non-empty value
                // is shown in blue, while an empty value falls back to Description in the default
                // grey brush.
                if (!string.IsNullOrEmpty(displayValue))
                {
                    description.Text = displayValue;
                    description.Foreground = Application.Current.Resources["locSelectedTextBlueBrush"] as Brush;
                }
                else if (!string.IsNullOrEmpty(description_string))
                {
                    description.Text = description_string;
                }

                TiltEffect.SetIsTiltEnabled(title, true);
                TiltEffect.SetIsTiltEnabled(description, true);
            }

            // add description if it has value
            if (!string.IsNullOrEmpty(description.Text))
            {
                // NaN height lets the description grow to fit the wrapped text.
                description.Height = Double.NaN;
                Grid.SetRow(description, 1);
                attachedGrid.Children.Add(description);
            }
        }

        /// <summary>
        /// Adds a ToggleSwitch in row 1, named with the item Id so the handlers can find the item
        /// again. It starts checked when the preference's CurrentValue equals the integer value of
        /// Switch.ON written as a string.
        /// </summary>
        private void AddToggleButton(SettingsItem item, Grid attachedGrid)
        {
            ToggleSwitch toggle = new ToggleSwitch();
            toggle.Name = item.Id.ToString();
            toggle.Style = Application.Current.Resources["SettingsToggleSwitchStyle"] as Style;
            toggle.Width = 480;
            bool isChecked = item.Preference.CurrentValue.Equals(Convert.ToInt32(Switch.ON).ToString());
            toggle.IsChecked = isChecked;
            toggle.Content = isChecked ? StringResource.GetString("IDS_ON") : StringResource.GetString("IDS_OFF");
            // Negative vertical margins pull the switch up toward the title and shrink the row it
            // takes.
            toggle.Margin = new Thickness(14, -30, 0, -30);
            Grid.SetRow(toggle, 1);
            attachedGrid.Children.Add(toggle);

            // The handlers are attached through the dispatcher queue, so they start listening only
            // after the current work ends; state set while the row is built is not saved back.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                toggle.Checked += new EventHandler<RoutedEventArgs>(OnToggleButton_Checked);
                toggle.Unchecked += new EventHandler<RoutedEventArgs>(OnToggleButton_UnChecked);
            });
        }

        /// <summary>
        /// Creates a named grid with two auto-height rows, one for the title and one for the
        /// description or toggle.
        /// </summary>
        private Grid CreateGrid(string gridName)
        {
            Grid grid = new Grid();
            grid.Name = gridName;

            RowDefinition textRow = new RowDefinition();
            textRow.Height = GridLength.Auto;
            grid.RowDefinitions.Add(textRow);

            RowDefinition descriptionRow = new RowDefinition();
            descriptionRow.Height = GridLength.Auto;
            grid.RowDefinitions.Add(descriptionRow);

            return grid;
        }

        /// <summary>
        /// Replaces any current PurchaseSession with a new navigation purchase driven by the parent
        /// page's NavigationService, then shows the upsell page.
        /// </summary>
        private void GoToPurchase(Object sender, GestureEventArgs e)
        {
            PurchaseSession.Current = new PurchaseSession();
            PurchaseSession.Current.Type = PurchaseType.NAVIGATION_PURCHASE;
            PurchaseSession.Current.NavigationService = (ParentPivotPage as Page).NavigationService;
            PurchaseSession.Current.ShowUpsellPage();
        }

        /// <summary>
        /// Sets the label to on, stores Switch.ON in the same string form that AddToggleButton
        /// compares against, and saves the item through SettingsViewModel.
        /// </summary>
        private void OnToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleSwitch toggle = sender as ToggleSwitch;
            toggle.Content = StringResource.GetString("IDS_ON");

            // The switch name is always set from an Id in AddToggleButton, so Int32.Parse gets a
            // numeric string.
            SettingsItem settingItem = GetSettingsItemById(Int32.Parse(toggle.Name));
            settingItem.Preference.CurrentValue = Convert.ToInt32(Switch.ON).ToString();
            settingItem.Preference.CurrentDisplayName = StringResource.GetString("IDS_ON");
            SettingsViewModel.Current.SaveSetting(settingItem);
        }

        /// <summary>
        /// Mirror of the checked handler: stores Switch.OFF with the off label and saves.
        /// </summary>
        private void OnToggleButton_UnChecked(object sender, RoutedEventArgs e)
        {
            ToggleSwitch toggle = sender as ToggleSwitch;
            toggle.Content = StringResource.GetString("IDS_OFF");

            SettingsItem settingItem = GetSettingsItemById(Int32.Parse(toggle.Name));
            settingItem.Preference.CurrentValue = Convert.ToInt32(Switch.OFF).ToString();
            settingItem.Preference.CurrentDisplayName = StringResource.GetString("IDS_OFF");
            SettingsViewModel.Current.SaveSetting(settingItem);
        }

        /// <summary>
        /// Searches only the direct children. First throws InvalidOperationException when no child
        /// has the Id.
        /// </summary>
        private SettingsItem GetSettingsItemById(int itemId)
        {
            var item = _settingsNode.Children.First(SettingsItem => SettingsItem.Id == itemId);
            return item;
        }

        /// <summary>
        /// Acts only when a row is selected. It records this node as the current settings, finds
        /// the item behind the selected grid, and routes by control type.
        /// </summary>
        private void OnOptionList_Tap(object sender, GestureEventArgs e)
        {

            if (OptionList.SelectedIndex >= 0)
            {
                // Set before any route is taken, so pages opened next read this node.
                SettingsViewModel.Current.CurrentSettings = _settingsNode;

                var selectedItem = GetItemByIndex();

                int preferenceId = selectedItem.Id;

                SettingsControlType controlType = SettingsViewModel.Current.GetControlTypeById(preferenceId);

                switch (controlType)
                {
                    // Toggle rows react through their own Checked and Unchecked handlers, so a
                    // list tap adds nothing.
                    case SettingsControlType.ToggleButton:
                    case SettingsControlType.UnClickable: // the tap event for end time of today's commute 
                    {
                        break;
                    }

                    case SettingsControlType.GroupLabel:
                    {
                        SettingsSession.Current = new SettingsSession();
                        SettingsSession.Current.PreferenceId = preferenceId;
                        SettingsSession.Current.GoToGroupItemPage();

                        break;
                    }

                    case SettingsControlType.ProfileTextBox:
                    {
                        // Other profile fields always open the editor, with the Id passed as the
                        // Type query value. The email field opens it only when editable.
                        if (preferenceId != SettingsViewModel.EMAIL_ID || SettingsViewModel.Current.IsEmailEditable)
                        {
                            (ParentPivotPage as Page).NavigationService.Navigate(new Uri(PageUri.SettingsProfileItemPage + "?Type=" + preferenceId.ToString(), UriKind.Relative));
                        }

                        break;
                    }

                    default:
                    {
                        GoToNextPage(selectedItem);
                        break;
                    }
                }

                // Clearing the selection lets the same row be tapped again and raise a new
                // selection.
                OptionList.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Routes a tapped item by Id to the matching page, task or dialog. Ids without their own
        /// case go through a new SettingsSession.
        /// </summary>
        private void GoToNextPage(SettingsItem selectedItem)
        {
            switch (selectedItem.Id)
            {
                case PreferenceId.HOME_ADDRESS:
                {
                    // true selects home entry and false selects work entry for the same
                    // EnterHomeAndWork flow.
                    SettingsViewModel.Current.EnterHomeAndWork(true);
                    break;
                }

                case PreferenceId.WORK_ADDRESS:
                {
                    SettingsViewModel.Current.EnterHomeAndWork(false);
                    break;
                }

                case SettingsViewModel.CHANGE_ACCOUNT_ID:
                {
                    ChangeAccount();
                    break;
                }

                case SettingsViewModel.SCOUT_ACCOUNT_ID:
                {
                    SettingsViewModel.Current.GoToGlobalLoginPage(EntranceType.CreateScoutEmailAccount);
                    break;
                }

                case SettingsViewModel.LOGIN_WITH_SCOUT_EMAIL_ACCOUNT:
                {
                    SettingsViewModel.Current.GoToGlobalLoginPage(EntranceType.LoginWithExistingScoutEmailAccountOrPtnAccount);
                    break;
                }

                case SettingsViewModel.SUBSCRIPTION_SETTING_ID:
                {
                    // The subscription row acts only through its own cancel button or description
                    // taps.
                    break;
                }

                case PreferenceId.SKINS_FOR_DRIVER_AND_ZOOM_LEVELS:
                case _browserLinkSettingId:
                {
                    var uri = SettingsViewModel.GetBrowerUrl(selectedItem.Id);
                    // Opens the system browser outside the app at the URL built for this Id; new
                    // Uri throws if that string is not an absolute URI.
                    WebBrowserTask task = new WebBrowserTask();
                    task.Uri = new Uri(uri);
                    task.Show();
                    break;
                }

                case PreferenceId.CAR_ICON:
                {
                    (ParentPivotPage as Page).NavigationService.Navigate(new Uri(PageUri.SettingsCarIconPage, UriKind.Relative));
                    break;
                }

                case PreferenceId.SUPPORT_AND_INFORMATION:
                {
                    (ParentPivotPage as Page).NavigationService.Navigate(new Uri(PageUri.SupportInfoPage, UriKind.Relative));
                    break;
                }

                case PreferenceId.ABOUT:
                {
                    (ParentPivotPage as Page).NavigationService.Navigate(new Uri(PageUri.AboutPage, UriKind.Relative));
                    break;
                }

                case PreferenceId.SEND_FEEDBACK:
                {
                    // Each feedback request starts a new session of type "generic".
                    FeedbackSession.Current = new FeedbackSession();
                    FeedbackSession.Current.feedbackType = "generic";
                    FeedbackSession.Current.ShowFeedbackPage();
                    break;
                }

                case PreferenceId.DIAGNOSTIC_TOOLS:
                {
                    (ParentPivotPage as Page).NavigationService.Navigate(new Uri(PageUri.DiagnosticToolsPage, UriKind.Relative));
                    break;
                }

                default:
                {
                    // A new SettingsSession replaces the previous one before moving to the item's
                    // next page.
                    SettingsSession.Current = new SettingsSession();
                    SettingsSession.Current.PreferenceId = selectedItem.Id;
                    SettingsSession.Current.GoToNextPage();
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the item from the selected grid's Name rather than from the index. If the name does
        /// not parse, TryParse overwrites the int.MinValue start with 0, and First then throws
        /// unless some child has Id 0.
        /// </summary>
        private SettingsItem GetItemByIndex()
        {
            int itemId = int.MinValue;
            Grid currentGrid = OptionList.SelectedItem as Grid;
            int.TryParse(currentGrid.Name, out itemId);

            var item = _settingsNode.Children.First(SettingsItem => SettingsItem.Id == itemId);

            return item;
        }

        /// <summary>
        /// Runs only when the left, OK button closes the popup. It shows a loading popup on the
        /// frame's current page, awaits the cancellation, hides the popup, reports success or
        /// failure, and then rebuilds the rows.
        /// </summary>
        private async void CancelSubscriptionHandler(object sender, DismissedEventArgs e)
        {
            if (e.Result == CustomMessageBoxResult.LeftButton)
            {
                // The page is taken from the root frame here rather than from ParentPivotPage.
                var frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
                AlroviaPhonePage parentAlroviaPage = frame.Content as AlroviaPhonePage;
                parentAlroviaPage.ShowLoadingPopup("", true);

                // The purchase Id comes from User.Current, while the row itself was built from
                // SettingsViewModel.Current.SubscriptionInfo.
                string purchaseId = User.Current.SubscriptionInfo.CurrentPurchase.Purchased.Id;
                string userId = AlroviaService.UserProfile.UserId;
                AsyncOperationResult result = await SettingsViewModel.Current.CancelSubscriptionAsync(purchaseId, userId);
                parentAlroviaPage.HideLoadingPopup();

                string message = result.IsSuccessful ? StringResource.GetString("IDS_CANCEL_SUBSCRIPTION_SUCCESS") : StringResource.GetString("IDS_CANCEL_SUBSCRIPTION_FAILED");
                parentAlroviaPage.ShowMessagePopup(message, "", null);
                // Rebuilding recreates every row from the subscription info as it now stands.
                this.CreateListItems();
            }
        }

        /// <summary>
        /// Ignored offline, which matches the grey link color. Otherwise it asks for confirmation,
        /// naming the user's phone in US display format, and leaves the work to
        /// CancelSubscriptionHandler.
        /// </summary>
        private void OnCancelSubscription_Tap(Object sender, GestureEventArgs e)
        {
            if (!NetworkInformation.IsNetworkAvailable)
            {
                return;
            }

            var param = new CustomMessagePopupParams();
            param.LeftButtonContent = StringResource.GetString("IDS_OK");
            param.IsLeftButtonEnabled = true;
            param.RightButtonContent = StringResource.GetString("IDS_CANCEL");
            param.IsRightButtonEnabled = true;

            CustomMessageBoxEx customMsgBox =
                SettingsUtil.CreateMessageBox(string.Format(StringResource.GetString("IDS_MESSAGE_SETTING_CONFIRM_CANCEL_SUBSCRIPTION"), PhoneNumberFormatter.ToUSADisplayFormat(User.Current.UserInfo.Phone)) + "?", string.Empty, param);

            customMsgBox.Dismissed += new EventHandler<DismissedEventArgs>(CancelSubscriptionHandler);
            customMsgBox.Show();
        }

        /// <summary>
        /// Offline taps do nothing. Otherwise it asks for confirmation with a scout warning, or a
        /// warning formatted with the app name. OK clears the user data and closes the app; Cancel
        /// changes nothing.
        /// </summary>
        private void ChangeAccount()
        {
            if (!NetworkInformation.IsNetworkAvailable)
            {
                return;
            }

            string appName = AlroviaApplication.Current.ApplicationName;

            var param = new CustomMessagePopupParams();
            param.IsLeftButtonEnabled = true;
            param.LeftButtonContent = StringResource.GetString("IDS_OK");
            param.IsRightButtonEnabled = true;
            param.RightButtonContent = StringResource.GetString("IDS_CANCEL");

            string msgContent = string.Empty;
            if (AlroviaApplication.Current.IsScout)
            {
                msgContent = StringResource.GetString("IDS_CHANGE_ACCOUNT_WARNING_SCOUT");
            }
            else
            {
                msgContent = string.Format(StringResource.GetString("IDS_CHANGE_ACCOUNT_WARNING"), appName);
            }

            CustomMessageBoxEx customMsgbox = SettingsUtil.CreateMessageBox(msgContent, string.Empty, param);

            customMsgbox.Dismissed += new EventHandler<DismissedEventArgs>((object source, DismissedEventArgs args) =>
            {
                if (args.Result == CustomMessageBoxResult.LeftButton)
                {
                    // User data is cleared before Terminate, because nothing runs in this handler
                    // after termination.
                    SettingsViewModel.Current.ClearUserData();
                    System.Windows.Application.Current.Terminate();
                }
            });

            customMsgbox.Show();
        }

        /// <summary>
        /// Ignored offline; otherwise opens the global login page to create a scout email account.
        /// </summary>
        private void OnNewUser_Tap(Object sender, GestureEventArgs e)
        {
            if (!NetworkInformation.IsNetworkAvailable)
            {
                return;
            }

            SettingsViewModel.Current.GoToGlobalLoginPage(EntranceType.CreateScoutEmailAccount);
        }
        
        /// <summary>
        /// Ignored offline; otherwise opens the global login page for existing scout email accounts
        /// only.
        /// </summary>
        private void OnExistingUser_Tap(Object sender, GestureEventArgs e)
        {
            if (!NetworkInformation.IsNetworkAvailable)
            {
                return;
            }

            SettingsViewModel.Current.GoToGlobalLoginPage(EntranceType.LoginWithExistingScoutEmailAccountOnly);
        }

        /// <summary>
        /// Public refresh path. It follows the Loaded steps, but first recomputes control types and
        /// the map type value across the whole node tree.
        /// </summary>
        public void RefreshItem()
        {
            UIHelper.SetRouteStyleDefaultValueInHybridMapMode();

            UpdateItemControlType(_settingsNode);

            CreateListItems();
        }

        /// <summary>
        /// Walks the node and every descendant depth first; a null node is skipped.
        /// </summary>
        private void UpdateItemControlType(SettingsItem settingItem)
        {
            if (settingItem != null)
            {
                // map type setting special handle for hybrid map
                settingItem.ControlType = SettingsViewModel.Current.GetControlTypeById(settingItem.Id);

                if (settingItem.Id == PreferenceId.MAP_TYPE)
                {
                    // The default of 1 does not survive: Int32.TryParse sets oldValue to 0 when
                    // CurrentValue does not parse.
                    Int32 oldValue = 1;

                    Int32.TryParse(settingItem.Preference.CurrentValue, out oldValue);

                    // When HybridMapAvailable returns true, the stored value equals Hybrid and
                    // Values is not empty, the map type is set to the first entry's value and
                    // name.
                    if (UIHelper.HybridMapAvailable() && settingItem.Preference.Values.Count > 0 && oldValue == (int)MapTypeSetting.Hybrid)
                    {
                        settingItem.Preference.CurrentValue = settingItem.Preference.Values[0].Value;
                        settingItem.Preference.CurrentDisplayName = settingItem.Preference.Values[0].Name;
                    }
                }

                // A null or empty Children list ends the recursion at this node.
                if (settingItem.Children != null && settingItem.Children.Count > 0)
                {
                    foreach (SettingsItem item in settingItem.Children)
                    {
                        UpdateItemControlType(item);
                    }
                }
            }
        }
        #endregion
    }
}
