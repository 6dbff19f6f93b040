/*
 * Edits one user-profile settings item, or each visible child of it, through labeled text boxes
 * bound two-way to the view model. OnLoadContent picks the item from the "Type" query value, and
 * the Loaded handler builds one StackPanel per visible entry in ContentPanel. Submitting validates
 * each entry and saves the changed ones, then goes back only if every entry passed validation.
 * While the text differs from the stored user info, the back key is intercepted and a confirmation
 * popup offers to save or discard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using KontagentLib;
using System.ComponentModel;
using Microsoft.Phone.Shell;
using Alrovia.Service.User;

namespace Alrovia.UI.Settings
{
    public partial class SettingsProfileItemPage : AlroviaPhonePage
    {
        #region consts
        /// <summary>
        /// Applied to items 25 and 26, whose stored values are the user's first and last name.
        /// </summary>
        private const int FIRSTNAME_MAX_LENGTH = 64;        
        #endregion

        private SettingsItem _item;
        /// <summary>
        /// True while the save confirmation popup is open, so a second back press doesn't open
        /// another one.
        /// </summary>
        private bool _isShowMessageBox;
        /// <summary>
        /// Each InputValidate call overwrites this flag, so Submit combines the per-entry results
        /// itself.
        /// </summary>
        private bool _isInputValid;

        public SettingsProfileItemPage()
        {
            InitializeComponent();

            ApplicationBarIconButton btnSubmit = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/submit.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_SUBMIT")
            };
            btnSubmit.Click += new EventHandler(OnSubmitButton_Click);
            this.ApplicationBar.Buttons.Add(btnSubmit);
            _isInputValid = true;
            this.Loaded += new RoutedEventHandler(OnPage_Loaded);
        }

        private void OnPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (AlroviaApplication.Current.IsScout)
            {
                TitleTextBlock.Text = StringResource.GetString("IDS_ACCOUNT_DETAIL");
            }
            else
            {
                TitleTextBlock.Text = StringResource.GetString("IDS_SETTINGS_UPPER");
            }

            HeaderTextBlock.Text= _item.DisplayName.ToLower();

            CreatePageContent();
        }

        /// <summary>
        /// Children flagged not to display get no panel, and j counts only the panels built, so
        /// panel k belongs to the k-th visible child. Submit, SavePreferenceItem and IsTextChanged
        /// rely on this order.
        /// </summary>
        private void CreatePageContent()
        {
            if (_item.Children.Count <= 0)
            {
                CreateSinglePageContent(_item );
                return;
            }

            for (int i = 0, j = 0; i < _item.Children.Count; i++)
            {
                if (_item.Children[i].Preference.IsDontDisplayInUI)
                {
                    continue;
                }

                CreateSinglePageContent(_item.Children[i], j++);
            }
        }

        /// <summary>
        /// Each panel holds the label at index 0 and the text box at index 1, and other methods
        /// find the text box by that position. The text box is named after the item Id.
        /// </summary>
        private FrameworkElement CreateSinglePageContent(SettingsItem item)
        {
            StackPanel preferenceItem = new StackPanel();           
            TextBlock textBlock = new TextBlock()
            {
                Text = item.DisplayName,
                Margin = new Thickness(12, 0, 0, 0),
                Foreground = System.Windows.Application.Current.Resources["locPhoneBackgroundBrush"] as Brush,
            };
            PhoneTextBox textBox = new PhoneTextBox() 
            { 
                Name = item.Id.ToString(),
                Text = item.Preference.CurrentValue,
                Background = System.Windows.Application.Current.Resources["locSecondaryBackGroundBrush"] as Brush,
            };

            preferenceItem.Children.Add(textBlock);
            preferenceItem.Children.Add(textBox);

            // The two-way binding keeps the view model property mapped from the item Id in step
            // with the typed text.
            SettingsViewModel.Current.SetBindingToControl(textBox, TextBox.TextProperty,
                SettingsViewModel.Current.GetPropertyNameByItemId(item.Id),
                System.Windows.Data.BindingMode.TwoWay);
            
            // Item 24 is checked as an email in InputValidate and read from UserInfo.Email, so it
            // gets the email keyboard.
            if (item.Id == 24)
            {
                InputScope scope = new InputScope();
                InputScopeName nameValue = new InputScopeName();
                nameValue.NameValue = InputScopeNameValue.EmailNameOrAddress;
                scope.Names.Add(nameValue);
                textBox.InputScope = scope;
            }

            if (item.Id == 25 || item.Id == 26)
            {
                textBox.MaxLength = FIRSTNAME_MAX_LENGTH;
            }            

            ContentPanel.Children.Add(preferenceItem);           

            return preferenceItem;
        }

        /// <summary>
        /// Used for items with children: it adds an auto-height grid row and places the new panel
        /// in it, so the k-th visible child lands in row k. The single-item path adds no rows.
        /// </summary>
        private void CreateSinglePageContent(SettingsItem item, int row)
        {
            RowDefinition rowDefinition = new RowDefinition();
            rowDefinition.Height = GridLength.Auto;
            ContentPanel.RowDefinitions.Add(rowDefinition);

            FrameworkElement preferenceItem = CreateSinglePageContent(item);

            Grid.SetRow(preferenceItem, row);
        }

        private void OnSubmitButton_Click(object sender, EventArgs e)
        {
            Submit();
        }      

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Submit();
            }
        }

        private void Submit()
        {
            // A childless item has exactly one panel, at index 0.
            if (_item.Children.Count <= 0)
            {
                SavePreferenceItem(_item, 0);
            }
            else
            {
                int panelIndex = 0;
                bool isAllValid = true;
                for (int i = 0; i < _item.Children.Count; i++)
                {
                    if (_item.Children[i].Preference.IsDontDisplayInUI)
                    {
                        continue;
                    }

                    SavePreferenceItem(_item.Children[i], panelIndex++);
                    // The result is accumulated because each SavePreferenceItem call overwrites
                    // _isInputValid, and otherwise only the last entry would count. For children
                    // 25, 24 with a bad email, and 26, the flag reads true after 26 but isAllValid
                    // stays false, so the page stays open. The valid entries are still saved.
                    isAllValid = isAllValid && _isInputValid;
                }

                _isInputValid = isAllValid;
            } 
                
            if(_isInputValid)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Only item 24 can fail. Empty text or a valid email passes; anything else sets the flag
        /// to false and queues an error popup on the dispatcher.
        /// </summary>
        private bool InputValidate(int itemId, string textValue)
        {
            if (24 == itemId)
            {                
                if (string.IsNullOrEmpty(textValue) || UIHelper.IsValidEmail(textValue))
                {
                    _isInputValid = true;
                }
                else
                {
                    _isInputValid = false;
                    Deployment.Current.Dispatcher.BeginInvoke(() => 
                    {
                        this.ShowMessagePopup(StringResource.GetString("IDS_ENTER_EMAIL"), StringResource.GetString("IDS_INVALID_EMAIL"));
                    });
                }
            }
            else
            {
                _isInputValid = true;
            }

            return _isInputValid;
        }

        /// <summary>
        /// Records a custom event for saves of the name items, the email item and item 120; other
        /// Ids log nothing.
        /// </summary>
        private void AddKontagentLog(int itemId)
        {
            if (25 == itemId || 
                26 == itemId)
            {
                Kontagent.CustomEvent("Name_Create_Acct_Finished", "MyProfile", 1);
            }
            else if(24 == itemId)
            {
                Kontagent.CustomEvent("Email_Create_Acct_Finished", "MyProfile", 1);
            
            }
            else if(120 == itemId)
            {
                Kontagent.CustomEvent("User_Name_Create_Acct_Finished", "MyProfile", 1);
            }
        }


        /// <summary>
        /// index is the panel position, not the child index. Validation runs first and sets
        /// _isInputValid even when the text is unchanged and nothing is saved.
        /// </summary>
        private void SavePreferenceItem(SettingsItem item, int index)
        {
            StackPanel textViewTitleItem = ContentPanel.Children[index] as StackPanel;
            PhoneTextBox textBox = textViewTitleItem.Children[1] as PhoneTextBox;

            if (InputValidate(item.Id, textBox.Text ) )
            {
                // Text equal to the stored user info needs no save and no event.
                if (textBox.Text == GetUserInfoByPrefId(item.Id))
                {
                    return;
                }

                item.Preference.CurrentValue = textBox.Text;
             
                SettingsViewModel.Current.SaveUserInfo(item);

                AddKontagentLog(item.Id);
            }
        }

        /// <summary>
        /// Walks the visible children in the same order as CreatePageContent. The first entry whose
        /// text differs from the stored user info makes the result true.
        /// </summary>
        private bool IsTextChanged()
        {
            if (_item.Children.Count <= 0)
            {
                StackPanel preferenceItem = ContentPanel.Children[0] as StackPanel;
                PhoneTextBox textBox = preferenceItem.Children[1] as PhoneTextBox;

                return textBox.Text != GetUserInfoByPrefId(_item.Id);
            }
            else
            {
                int panelIndex = 0;
                for (int i = 0; i < _item.Children.Count; i++)
                {
                    if (_item.Children[i].Preference.IsDontDisplayInUI)
                    {
                        continue;
                    }

                    StackPanel preferenceItem = ContentPanel.Children[panelIndex++] as StackPanel;
                    PhoneTextBox textBox = preferenceItem.Children[1] as PhoneTextBox;

                    if (textBox.Text != GetUserInfoByPrefId(_item.Children[i].Id))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Ids without a case return an empty string, so for those items any non-empty text counts
        /// as changed and gets saved.
        /// </summary>
        private string GetUserInfoByPrefId(int prefId)
        {
            switch (prefId)
            {
                case 25:
                    return Alrovia.Service.User.User.Current.UserInfo.FirstName;
                case 26:
                    return Alrovia.Service.User.User.Current.UserInfo.LastName;
                case 120:
                    return Alrovia.Service.User.User.Current.UserInfo.UserName;
                case 24:
                    return Alrovia.Service.User.User.Current.UserInfo.Email;
                case 29:
                    return Alrovia.Service.User.User.Current.UserInfo.CSRID;
                default:
                    return string.Empty;
            }
        }

        private void ShowSaveMessageBox()
        {
            CustomMessagePopupParams popupParams = new CustomMessagePopupParams()
            {
                ID = 17,
                LeftButtonContent = StringResource.GetString("IDS_OK"),
                IsLeftButtonEnabled = true,
                RightButtonContent = StringResource.GetString("IDS_CANCEL"),
                IsRightButtonEnabled = true
            };

            this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_SETTING_CONFIRM_SAVE_CHANGES"), string.Empty, popupParams);

            _isShowMessageBox = true;
        }

        private void RecoverUserInfo()
        {
            SettingsViewModel.Current.UpdateUserInfo();
        }

        /// <summary>
        /// Popup 17 is the save confirmation. The left button submits, which goes back only if the
        /// input is valid; the right button calls UpdateUserInfo and goes back without saving. The
        /// open flag clears whenever any popup is hidden.
        /// </summary>
        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx box = sender as CustomMessageBoxEx;
            if (box.ID == 17)
            {
                if (e.Result == CustomMessageBoxResult.LeftButton)
                {
                    Submit();
                }
                else if (e.Result == CustomMessageBoxResult.RightButton)
                {
                    RecoverUserInfo();
                    NavigationService.GoBack();
                }
            }

            _isShowMessageBox = false;
        }

        public override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            string type;
            // The Type value must be the Id of a direct child of CurrentSettings. Non-numeric text
            // makes Convert.ToInt32 throw, and First throws when no child matches. _item has to be
            // set before OnPage_Loaded reads it.
            if (NavigationContext.QueryString.TryGetValue("Type", out type))
            {
                SettingsItem root = SettingsViewModel.Current.CurrentSettings;
                IEnumerable<SettingsItem> itemTmp = from item in root.Children where item.Id == Convert.ToInt32(type) select item;

                _item = itemTmp.First();
            }

            _isShowMessageBox = false;

            base.OnLoadContent(e);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Cancels the navigation and opens the confirmation later on the dispatcher; while it
            // is open, the back key proceeds normally.
            if (IsTextChanged() && !_isShowMessageBox)
            {
                e.Cancel = true;
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    ShowSaveMessageBox();
                });
            }

            base.OnBackKeyPress(e);
        }
    }
}
