/*
 * Builds a feedback form at runtime from a template that the view model loads, choosing the item
 * list by the type string in FeedbackSession.Current and giving each item its own grid row, so
 * ContentGrid.Children[i] is the control for _feedbackItemList[i]. The app-bar submit button reads
 * checkboxes, radio buttons and the comment box back into the items' Value strings through that
 * shared index. It then decides whether the input is enough and, if so, sends the whole list
 * through the view model. Results are shown as popups, and confirming the success popup with its
 * left button navigates back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.Service;
using Alrovia.Service.Help;
using System.Collections.Generic;
using Alrovia.Foundation.Network;

namespace Alrovia.UI.Feedback
{
    public partial class FeedbackPage : AlroviaPhonePage
    {
        #region Private members
        /// <summary>
        /// Holds the three template lists (generic, POI detail and POI list), which
        /// LoadFeedbackTemplate fills, and performs the submission.
        /// </summary>
        private FeedbackViewModel _viewModel;
        /// <summary>
        /// Points at the most recently created text area; submit reads the comment from here, and
        /// null means the template had no text area.
        /// </summary>
        private PhoneTextBox _commentsTextbox = null;
        /// <summary>
        /// The list shown on the page; its order is the row order and child order that submit
        /// relies on. It starts empty, so a submit before loading finishes iterates over nothing.
        /// </summary>
        private List<FeedbackItem> _feedbackItemList;

        #endregion

        #region Constructors
        public FeedbackPage()
        {
            InitializeComponent();

            PageTitle.Text = StringResource.GetString("IDS_FEEDBACK_LOWER");

            ApplicationBarIconButton SubmitButton = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/submit.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_SUBMIT")
            };
            SubmitButton.Click += OnAppBarFeedBackSubmit_Click;
            ApplicationBar.Buttons.Add(SubmitButton);

            _viewModel = new FeedbackViewModel();
            AppTitle.Text = AlroviaApplication.Current.ApplicationName.ToUpper();
            _feedbackItemList = new List<FeedbackItem>();
        }

        #endregion

        #region Override base methods
        public async override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnLoadContent(e);

            // The form is built only when at least one template list is empty; if all three
            // already hold items, nothing is loaded or added to the grid.
            if (_viewModel.GenericFeedbackItems.Count == 0 || _viewModel.POIDetailFeedbackItems.Count == 0 || _viewModel.POIListFeedbackItems.Count == 0)
            {
                ShowLoadingPopup("", true);
                await _viewModel.LoadFeedbackTemplate();
                HideLoadingPopup();
                // A feedbackType other than the three known strings leaves _feedbackItemList
                // unchanged, which is empty on first load, so no rows are created.
                if (FeedbackSession.Current.feedbackType == "generic")
                {
                    _feedbackItemList = _viewModel.GenericFeedbackItems;
                    _viewModel.InsertTxbInfoForGeneralFeedback();
                }
                else if (FeedbackSession.Current.feedbackType == "poidetail")
                {
                    _feedbackItemList = _viewModel.POIDetailFeedbackItems;
                }
                else if (FeedbackSession.Current.feedbackType == "poilist")
                {
                    _feedbackItemList = _viewModel.POIListFeedbackItems;
                }

                CreatFeedbackContent(FeedbackSession.Current.feedbackType);
            }
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            // Only a successful result records analytics and shows the confirmation; an
            // unsuccessful one produces no popup in this method.
            if (e.IsSuccessful)
            {
                if (FeedbackSession.Current.feedbackType == "poidetail")
                {
                    KontagentLib.Kontagent.CustomEvent("Feedback_Sent", "POIInfo", 1);
                }
                else if (AlroviaApplication.Current.IsScout)
                {
                    if (FeedbackSession.Current.feedbackType == "generic")
                    {
                        KontagentLib.Kontagent.CustomEvent("Feedback_Confirmed", "MyProfile", 1);
                    }
                }
                HideLoadingPopup();
                // OnMessagePopupHiddenCompleted checks this ID to navigate back once the user
                // presses OK.
                ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_FEEDBACK_RESULTINFO"), "",
                    new CustomMessagePopupParams
                    {
                        ID = (int)PopupResultCodes.FEEDBACKSUBMITSUCCESSFUL,
                        LeftButtonContent = StringResource.GetString("IDS_OK"),
                        IsLeftButtonEnabled = true
                    });
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            string str = StringResource.GetString("IDS_MESSAGE_FEEDBACK_SUBMIT_FAIL");

            ShowMessagePopup(str, "");
        }
        #endregion

        #region Private methods

        private void CreatFeedbackContent(string feedbackType)
        {
            // Adds one Auto-height row per item, with row i holding the element for item i, and
            // adds children in the same order; submit depends on this pairing.
            for (int i = 0; i < _feedbackItemList.Count; i++)
            {
                RowDefinition rowDefinition = new RowDefinition();
                rowDefinition.Height = GridLength.Auto;
                ContentGrid.RowDefinitions.Add(rowDefinition);

                FrameworkElement element = CreateFeedbackFrameworkElement(_feedbackItemList[i], feedbackType);
                ContentGrid.Children.Add(element);
                Grid.SetRow(element, i);
            }
        }

        private FrameworkElement CreateFeedbackFrameworkElement(FeedbackItem item, string type)
        {
            // Type strings are matched exactly. Any unrecognised type becomes an empty StackPanel,
            // so it still takes a row and a child slot and the indexes stay aligned.
            switch (item.Type)
            {
                case "label":
                    TextBlock textBlock = new TextBlock();

                    // For list and detail feedback, the label works as a template: the text before
                    // its first '%' is kept, the search keyword follows in semibold, and then the
                    // label's last character in normal weight. For example, the label "No results
                    // for %?" with keyword "cafe" shows "No results for ", then "cafe", then "?".
                    // Everything between the '%' and the last character is dropped.
                    if (type == "poilist" || type == "poidetail")
                    {
                        string tmp = item.Label;
                        TextBlock tmpTextBlock = new TextBlock();
                        tmpTextBlock.Text = tmp.Substring(0, tmp.IndexOf('%'));

                        Run run1 = new Run();
                        run1.FontFamily = System.Windows.Application.Current.Resources["PhoneFontFamilySemiBold"] as System.Windows.Media.FontFamily;
                        run1.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeLarge"];
                        run1.Text = FeedbackSession.Current.SearchKeyword;
                        tmpTextBlock.Inlines.Add(run1);

                        Run run2 = new Run();
                        run2.FontFamily = System.Windows.Application.Current.Resources["PhoneFontFamilyNormal"] as System.Windows.Media.FontFamily;
                        run2.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeLarge"];
                        run2.Text = item.Label.Substring(item.Label.Length - 1);
                        tmpTextBlock.Inlines.Add(run2);

                        textBlock = tmpTextBlock;
                    }
                    else
                    {
                        textBlock.Text = item.Label;
                    }

                    // The style goes on whichever TextBlock was chosen, including the composed
                    // replacement built above.
                    textBlock.Style = Resources["FeedBackTitleStyle"] as Style;
                    return textBlock;

                case "textarea":
                    // Each text area overwrites the field, so submit reads the comment from the
                    // last one created.
                    _commentsTextbox = new PhoneTextBox();
                    _commentsTextbox.SelectionChanged += OnCommentsTextbox_SelectionChanged;
                    _commentsTextbox.Style = System.Windows.Application.Current.Resources["PhoneTextBoxStyle"] as Style;
                    _commentsTextbox.HintStyle = System.Windows.Application.Current.Resources["FeedBackTextBoxHintStyle"] as Style;
                    _commentsTextbox.Height = 96;
                    _commentsTextbox.Margin = new Thickness(24, 11, 24, 0);
                    _commentsTextbox.Hint = StringResource.GetString("IDS_YOURCOMMENT");
                    _commentsTextbox.Background = System.Windows.Application.Current.Resources["locBackgroundGrayBrush"] as System.Windows.Media.Brush;
                    _commentsTextbox.BorderThickness = new Thickness(1);
                    _commentsTextbox.MouseLeave += OnCommentsTextbox_MouseLeave;
                    _commentsTextbox.KeyDown += OnCommentsTextbox_KeyDown;
                    return _commentsTextbox;
                case "lineSeparator":
                    return new Border()
                    {
                        Style = Resources["BorderStyle"] as Style
                    };
                case "checkbox":
                    CheckBox checkbox = new CheckBox
                    {
                        Content = item.Label,
                        Template = System.Windows.Application.Current.Resources["CheckBoxControlTemplateCustom"] as ControlTemplate,
                        Style = Resources["CheckBoxStyle"] as Style,
                        IsChecked = item.Value == "true" ? true : false
                    };

                    return checkbox;
                case "textblock":
                    TextBlock textBlockControl = new TextBlock();
                    textBlockControl.Text = item.Label;
                    textBlockControl.Style = Resources["FeedBackTextBlockStyle"] as Style;
                    return textBlockControl;

                case "radiobox":
                    RadioButton radiobox = new RadioButton
                    {
                        Content = item.Label,
                        Margin = new Thickness(12, 0, 0, -10),
                        Style = System.Windows.Application.Current.Resources["SettingsRadioButtonStyle"] as Style,
                        IsChecked = item.Value == "true" ? true : false
                    };

                    return radiobox;
                default:
                    return new StackPanel();
            }
        }

        private void OnCommentsTextbox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter ends editing by moving focus from the comment box to the page.
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                this.Focus();
            }
        }

        private void OnCommentsTextbox_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Focus();
        }
        private void OnCommentsTextbox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // When the selection changes while the box is empty, the hint is collapsed.
            if (_commentsTextbox.Text == string.Empty)
                _commentsTextbox.ActualHintVisibility = System.Windows.Visibility.Collapsed;
        }
        private void OnAppBarFeedBackSubmit_Click(object sender, EventArgs e)
        {
            // flagGenericFlag means some selection is enough to submit on its own.
            // flagPoiTypeOption means a checked radio label matched an entry in
            // NeedComFeedbackOption, which then requires a comment. POITypeOption keeps that entry
            // for the message.
            bool flagGenericFlag = false;
            bool flagPoiTypeOption = false;
            string POITypeOption = string.Empty;
            for (int i = 0; i < _feedbackItemList.Count; i++)
            {
                if ("checkbox" == _feedbackItemList[i].Type)
                {
                    // Child i is the control built for item i, because CreatFeedbackContent adds
                    // the children in list order.
                    CheckBox tmp = (CheckBox)ContentGrid.Children[i] as CheckBox;

                    bool? result = tmp.IsChecked;

                    if (result == true)
                    {
                        _feedbackItemList[i].Value = "true";
                        flagGenericFlag = true;
                    }
                    else
                    {
                        _feedbackItemList[i].Value = "false";
                    }
                }
                else if ("textarea" == _feedbackItemList[i].Type)
                {
                    PhoneTextBox tmp = ContentGrid.Children[i] as PhoneTextBox;

                    _feedbackItemList[i].Value = _commentsTextbox.Text;
                }
                else if ("radiobox" == _feedbackItemList[i].Type)
                {
                    RadioButton tmp = (RadioButton)ContentGrid.Children[i] as RadioButton;
                    // A semicolon-separated list of option labels, compared case-insensitively
                    // with the label of each checked radio button.
                    string tmPOITypeOption = AlroviaService.NeedComFeedbackOption;
                    bool? result = tmp.IsChecked;

                    if (result == true)
                    {
                        _feedbackItemList[i].Value = "true";
                        if (!string.IsNullOrEmpty(tmPOITypeOption))
                        {
                            // Example: with "A;B" and a checked label "b", entry "A" sets
                            // flagGenericFlag, then "B" matches, which clears flagGenericFlag and
                            // sets flagPoiTypeOption with POITypeOption "B". With no match,
                            // flagGenericFlag ends true. A later checked checkbox or non-matching
                            // radio sets flagGenericFlag again.
                            string[] tmPOITypeOptionList = tmPOITypeOption.Split(';');
                            foreach (string POIType in tmPOITypeOptionList)
                            {
                                if (_feedbackItemList[i].Label.ToLower() == POIType.ToLower())
                                {
                                    flagGenericFlag = false;
                                    flagPoiTypeOption = true;
                                    POITypeOption = POIType;
                                    break;
                                }
                                else
                                {
                                    flagGenericFlag = true;
                                }
                            }
                        }
                        else
                        {
                            flagGenericFlag = true;
                        }
                    }
                    else
                    {
                        _feedbackItemList[i].Value = "false";
                    }
                }

            }

            // Submits when a selection set flagGenericFlag or the comment box has text. A matching
            // option with an empty comment gets a message naming that option; with nothing
            // selected, the user is asked to choose an option.
            if (flagGenericFlag || (_commentsTextbox != null && _commentsTextbox.Text != string.Empty))
            {
                SumbitGenericFeedback();
            }
            else
            {
                if (flagPoiTypeOption)
                {
                    // The matched configuration entry, not the radio label, is formatted into the
                    // message.
                    ShowMessagePopup(string.Format(StringResource.GetString("IDS_MESSAGE_NEEDFEEDBACKCOMMENT"), POITypeOption), "");
                }
                else
                {
                    ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_SELECT_FEEDBACKOPTION"), "");
                }
            }

        }

        public override void OnMessagePopupHiddenCompleted(object sender, Microsoft.Phone.Controls.DismissedEventArgs e)
        {
            CustomMessageBoxEx dlg = sender as CustomMessageBoxEx;
            if (dlg != null)
            {
                // The left button on a FEEDBACKSUBMIT popup submits, and the left button on the
                // success popup goes back a page; every result still reaches the base handler
                // afterwards.
                if (e.Result == CustomMessageBoxResult.LeftButton && dlg.ID == (int)PopupResultCodes.FEEDBACKSUBMIT)
                {
                    SumbitGenericFeedback();
                }
                else if (e.Result == CustomMessageBoxResult.LeftButton && dlg.ID == (int)PopupResultCodes.FEEDBACKSUBMITSUCCESSFUL)
                {
                    this.NavigationService.GoBack();
                }
            }
            base.OnMessagePopupHiddenCompleted(sender, e);
        }

        private async void SumbitGenericFeedback()
        {
            // Without a network, no request is made and the loading popup is never shown.
            if (!NetworkInformation.IsNetworkAvailable)
            {
                ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_SERVICECONNECT_ERROR"), "");
                return;
            }
            ShowLoadingPopup(StringResource.GetString("IDS_SUBMITTING"), true);

            // Sends the whole item list with the Value strings the submit handler wrote; the first
            // argument is passed as null.
            Alrovia.Service.AsyncOperationResult asyncOperationResult = await _viewModel.SubmitFeedBack(null, _feedbackItemList);

            HideLoadingPopup();
            // The loading popup is hidden first, then the result goes to the base page's
            // AsyncOperationCompleted.
            AsyncOperationCompleted(asyncOperationResult);
        }
        
        #endregion

    }
}
