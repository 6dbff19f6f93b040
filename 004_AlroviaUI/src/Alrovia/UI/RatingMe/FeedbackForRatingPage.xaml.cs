/*
 * Builds a feedback form at runtime once the view model has loaded a question, then gathers a star
 * rating, ticked options, a free-text comment and an optional contact email and submits them.
 * OnLoadContent awaits LoadFeedbackContent, and CreatePageContent fills ContentGrid in a fixed
 * order. The checkbox and star handlers write straight into the view model's Options and
 * StarLevel, while _checkedOptionCount tracks how many options are ticked. The submit button
 * requires at least one option or a comment and checks the email when the contact toggle is on;
 * SaveFeedback then copies the text fields into the view model before Sumbit sends it. Popups are
 * told apart by integer IDs, and OnMessagePopupHiddenCompleted continues the flow based on which
 * popup closed and which button was pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.Generic;
using System.ComponentModel;
using Alrovia.Service;
using Alrovia.Service.Help;
using Alrovia.Service.User;
using Alrovia.Foundation.Network;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using KontagentLib;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace Alrovia.UI.RatingMe
{
    public partial class FeedbackForRatingPage : AlroviaPhonePage
    {
        /// <summary>
        /// These static bitmaps are shared by every page instance; each star Image switches its
        /// Source between them.
        /// </summary>
        private static BitmapImage StarFocusedImage = new BitmapImage(new Uri("/Assets/Images/star-focused.png", UriKind.Relative));
        private static BitmapImage StarUnfocusedImage = new BitmapImage(new Uri("/Assets/Images/star.png", UriKind.Relative));
        /// <summary>
        /// This offset is added to a star's index to form its control Name, so the star at index 2
        /// is named "102". StarImageTap gets the index back with modulo 100.
        /// </summary>
        private const int StarName = 100;
        private const int StarCount = 5;
        /// <summary>
        /// SaveFeedback puts this separator between the comment and the star level, so the comment
        /// "Slow" with 4 stars is saved as "Slow Stars: 4".
        /// </summary>
        private const string STARTS = " Stars: ";

        /// <summary>
        /// OnMessagePopupHiddenCompleted switches on these popup IDs to decide what happens after
        /// each popup closes.
        /// </summary>
        private const int RateMeSubmitSuccessPopupId = 6;
        private const int RateMeEmailOptionSkipPopupId = 28;
        private const int RateMeEmailInvalidPopupId = 29;

        private FeedbackForRatingViewModel _viewModel;
        private PhoneTextBox _commentsTextbox;
        private PhoneTextBox _emailTextBox;
        private ToggleSwitch _toggle;
        /// <summary>
        /// True while the contact toggle is on; the submit handler uses it to decide whether the
        /// email must be present and valid.
        /// </summary>
        private bool _isSetEmail = false;
        /// <summary>
        /// Keeps the typed email while the toggle is off so that turning it on again restores it;
        /// the first time the toggle is turned on, it is filled from the current user's email.
        /// </summary>
        private string _emailText = "";
        /// <summary>
        /// Counts the ticked option checkboxes, including the first option that AddOptionElements
        /// pre-checks. Submit requires this to be above zero unless a comment is entered.
        /// </summary>
        private int _checkedOptionCount;

        private StackPanel _starPanel;

        public FeedbackForRatingPage()
            : base()
        {           
            InitializeComponent();
            AppTitle.Text = AlroviaApplication.Current.ApplicationName.ToUpper();
            PageTitle.Text = StringResource.GetString("IDS_FEEDBACK_LOWER");
            ApplicationBarIconButton buttonSubmit = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/submit.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_SUBMIT")
            };
            buttonSubmit.Click += new EventHandler(this.OnAppBarFeedBackSubmitClick);
            this.ApplicationBar.Buttons.Add(buttonSubmit);
            // The view model starts empty; its question and options are fetched later in
            // OnLoadContent.
            this._viewModel = new FeedbackForRatingViewModel();        
            this._isSetEmail = false;
        }

        public async override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            // Content is fetched and built only when no labelled question is loaded yet, so a
            // later call with a question already present does not reload or rebuild the controls.
            if (this._viewModel.Question == null || string.IsNullOrEmpty(this._viewModel.Question.Label))
            {
                ShowLoadingPopup();
                await this._viewModel.LoadFeedbackContent();
                HideLoadingPopup();
                // CreatePageContent checks the question again, so a load that yields no labelled
                // question leaves ContentGrid empty, and the submit handler then navigates home.
                CreatePageContent();
            }
        }

        private void CreatePageContent()
        {
            if (this._viewModel.Question != null && !string.IsNullOrEmpty(_viewModel.Question.Label))
            {
                // Children are appended in this order: question, stars, options, comments, then
                // the email section.
                this.ContentGrid.Children.Clear();
                AddQuestionElement();
                AddRatingStarElement();
                AddOptionElements();
                AddCommentsElement();
                AddEmailElement();
            }
        }

        private void AddQuestionElement()
        {
            TextBlock textBlockQuestion = new TextBlock();
            textBlockQuestion.Text = this._viewModel.Question.Label;
            textBlockQuestion.Style = this.Resources["FeedBackTextBlockStyle"] as Style;
            this.ContentGrid.Children.Add(textBlockQuestion);
        }

        private void AddOptionElements()
        {
            List<FeedbackItem> options = this._viewModel.Options;
            if (options != null && options.Count > 0)
            {
                // The first option starts ticked and the counter is raised to match. IsChecked is
                // assigned below before the Checked handler is attached, so that handler does not
                // count it.
                this._viewModel.Options[0].Value = "true";
                this._checkedOptionCount++;
                for (int i = 0; i < options.Count; i++)
                {
                    FeedbackItem option = options[i];
                    CheckBox checkBox = new CheckBox();
                    // The option's index is stored as the Name so the Checked and Unchecked
                    // handlers can parse it back and find the matching FeedbackItem.
                    checkBox.Name = i.ToString();
                    checkBox.Content = option.Label;
                    checkBox.Template = System.Windows.Application.Current.Resources["CheckBoxControlTemplateCustom"] as ControlTemplate;
                    checkBox.Style = this.Resources["CheckBoxStyle"] as Style;
                    // Option state is kept as the strings "true" and "false"; only an exact "true"
                    // shows as ticked.
                    checkBox.IsChecked = option.Value == "true";
                    checkBox.Checked += new RoutedEventHandler(this.OnCheckBoxChecked);
                    checkBox.Unchecked += new RoutedEventHandler(this.OnCheckBoxUnchecked);
                    this.ContentGrid.Children.Add(checkBox);
                }
            }
        }

        private void OnCheckBoxUnchecked(object sender, RoutedEventArgs e)
        {
            CheckBox sentBox = sender as CheckBox;
            // Parsing works because AddOptionElements names each checkbox with its numeric index
            // in Options.
            int index = int.Parse(sentBox.Name);

            this._viewModel.Options[index].Value = "false";
            // Keeps the counter equal to the number of ticked boxes, which the submit check reads.
            this._checkedOptionCount--;
        }

        private void OnCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            CheckBox sentBox = sender as CheckBox;
            int index = int.Parse(sentBox.Name);

            this._viewModel.Options[index].Value = "true";
            this._checkedOptionCount++;
        }

        private void AddCommentsElement()
        {
            this._commentsTextbox = new PhoneTextBox();
            this._commentsTextbox.SelectionChanged += new RoutedEventHandler(this.OnCommentsTextboxSelectionChanged);
            this._commentsTextbox.Style = System.Windows.Application.Current.Resources["PhoneTextBoxStyle"] as Style;
            this._commentsTextbox.HintStyle = System.Windows.Application.Current.Resources["FeedBackTextBoxHintStyle"] as Style;
            this._commentsTextbox.Height = 96;
            this._commentsTextbox.Margin = new Thickness(24, 20, 24, 0);
            this._commentsTextbox.Hint = StringResource.GetString("IDS_TELL_US_MORE");
            this._commentsTextbox.Background = System.Windows.Application.Current.Resources["locBackgroundGrayBrush"] as System.Windows.Media.Brush;
            this._commentsTextbox.BorderThickness = new Thickness(1);
            this._commentsTextbox.MouseLeave += new System.Windows.Input.MouseEventHandler(this.OnCommentsTextboxMouseLeave);
            this._commentsTextbox.KeyDown += new System.Windows.Input.KeyEventHandler(this.OnCommentsTextboxKeyDown);
            this.ContentGrid.Children.Add(this._commentsTextbox);
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            // Only successful results are handled here. The success popup's OK button sends the
            // user home through OnMessagePopupHiddenCompleted.
            if (e.IsSuccessful)
            {
                HideLoadingPopup();
                ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_FEEDBACK_RESULTINFO"), string.Empty, new CustomMessagePopupParams()
                {
                    ID = RateMeSubmitSuccessPopupId,
                    LeftButtonContent = StringResource.GetString("IDS_OK"),
                    IsLeftButtonEnabled = true
                });
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            string errorMessage = StringResource.GetString("IDS_MESSAGE_FEEDBACK_SUBMIT_FAIL");
            // The failure message is shown without popup parameters.
            this.ShowMessagePopup(errorMessage, "", null);
        }
      
        private void AddRatingStarElement()
        {
            this._starPanel = new StackPanel();
            this._starPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            this._starPanel.Margin = new Thickness(24, 22, 24, 6);
            for (int i = 0; i < StarCount; i++)
            {
                Image starImage = new Image();
                // The five stars are named "100" to "104".
                starImage.Name = (StarName + i).ToString();
                starImage.Margin = new Thickness(0, 0, 5, 0);
                // All stars start unfocused, and StarLevel is not changed until a star is tapped.
                starImage.Source = StarUnfocusedImage;
                starImage.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(this.StarImageTap);

                this._starPanel.Children.Add(starImage);
            }

            this.ContentGrid.Children.Add(this._starPanel);
        }

        private void StarImageTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            Image sentImage = sender as Image;
            // For example, "103" % 100 gives 3, which means the fourth star and a level of 4.
            int number = int.Parse(sentImage.Name) % StarName;
            // Images are redrawn only when the tapped level differs from the stored one; tapping
            // the current level leaves them unchanged.
            if (number + 1 != this._viewModel.StarLevel)
            {
                for (int index = 0; index < this._starPanel.Children.Count; index++)
                {
                    // Stars up to and including the tapped one are focused. Tapping index 2 fills
                    // three stars and clears the last two.
                    if (index <= number)
                    {
                        (this._starPanel.Children[index] as Image).Source = StarFocusedImage;
                    }
                    else
                    {
                        (this._starPanel.Children[index] as Image).Source = StarUnfocusedImage;
                    }
                }
            }
            // StarLevel is stored as 1 to 5, one more than the zero-based index.
            this._viewModel.StarLevel = number + 1;
        }

        private void AddEmailElement()
        {
            this._toggle = new ToggleSwitch();
            this._toggle.Margin = new Thickness(13, 0, 13, 0);
            this._toggle.Style = System.Windows.Application.Current.Resources["ToggleSwitchStyle"] as Style;
            this._toggle.Header = StringResource.GetString("IDS_CAN_WE_CONTACT_YOU");
            // The toggle starts off with the email box read-only; OnToggleButtonChecked makes the
            // box editable.
            this._toggle.IsChecked = false;
            this._toggle.Content = StringResource.GetString("IDS_OFF");
            this._toggle.Checked += new EventHandler<RoutedEventArgs>(this.OnToggleButtonChecked);
            this._toggle.Unchecked += new EventHandler<RoutedEventArgs>(this.OnToggleButtonUnChecked);
            this._emailTextBox = new PhoneTextBox();
            this._emailTextBox.SelectionChanged += new RoutedEventHandler(this.OnEmailTextBoxSelectionChanged);
            this._emailTextBox.GotFocus += new RoutedEventHandler(this.OnEmailTextBoxGotFocus);
            this._emailTextBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.OnEmailTextBoxKeyDown);
            this._emailTextBox.Height = 48;
            // The negative top margin pulls the email box up closer to the toggle above it.
            this._emailTextBox.Margin = new Thickness(24, -24, 24, 24);
            this._emailTextBox.Style = System.Windows.Application.Current.Resources["PhoneTextBoxStyle"] as Style;
            this._emailTextBox.Background = System.Windows.Application.Current.Resources["locBackgroundGrayBrush"] as System.Windows.Media.Brush;
            this._emailTextBox.Hint = StringResource.GetString("IDS_ENTER_YOUR_EMAIL");
            this._emailTextBox.BorderThickness = new Thickness(1);
            this._emailTextBox.IsReadOnly = true;
            StackPanel panel = new StackPanel();
            panel.Children.Add(this._toggle);
            panel.Children.Add(this._emailTextBox);
            this.ContentGrid.Children.Add(panel);
        }

        private void OnEmailTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // The hint is shown only when the box is empty and contact is switched off.
            if (this._emailTextBox.Text == string.Empty && this._toggle.IsChecked == false)
            {
                this._emailTextBox.ActualHintVisibility = Visibility.Visible;
            }
        }

        private void OnEmailTextBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Pressing Enter moves focus to the page, which takes it off the email box.
                this.Focus();
            }
        }

        private void OnEmailTextBoxSelectionChanged(object sender, RoutedEventArgs e)
        {
            // While contact is on and the box is empty, the hint is hidden so the box looks ready
            // for typing.
            if (this._emailTextBox.Text == string.Empty && this._toggle.IsChecked == true)
            {
                this._emailTextBox.ActualHintVisibility = Visibility.Collapsed;
            }
        }

        private void OnToggleButtonChecked(object sender, RoutedEventArgs e)
        {
            // Scrolls down by 100 so the email box is in view when it opens.
            this.ContentScroller.ScrollToVerticalOffset(100);
            ToggleSwitch toggleSwitch = sender as ToggleSwitch;
            toggleSwitch.Content = StringResource.GetString("IDS_ON");
            this._isSetEmail = true;
            // A previously typed email is restored. Otherwise the current user's email is used the
            // first time.
            if (!string.IsNullOrEmpty(this._emailText))
            {
                this._emailTextBox.Text = this._emailText;
            }
            else
            {
                this._emailText = User.Current.UserInfo.Email;
            }

            this._emailTextBox.IsReadOnly = false;
            // Text is set from _emailText in both branches, so the box always shows the restored
            // or the default email.
            this._emailTextBox.Text = this._emailText;
            // Places the caret at the end of the prefilled email.
            this._emailTextBox.SelectionStart = this._emailText.Length;
            this._emailTextBox.Focus();
            Kontagent.CustomEvent("Rate_Me_Email_Option_Added", "Feedback", 1);
        }

        private void OnToggleButtonUnChecked(object sender, RoutedEventArgs e)
        {
            ToggleSwitch toggleSwitch = sender as ToggleSwitch;
            toggleSwitch.Content = StringResource.GetString("IDS_OFF");
            this._isSetEmail = false;
            // Saves the typed email before clearing the box so that turning the toggle on again
            // restores it.
            this._emailText = this._emailTextBox.Text;
            this._emailTextBox.Text = string.Empty;
            this._emailTextBox.IsReadOnly = true;
        }

        private void OnCommentsTextboxKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.Focus();
            }
        }

        private void OnCommentsTextboxMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Moving the pointer off the comments box also moves focus to the page.
            this.Focus();
        }

        private void OnCommentsTextboxSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Hides the hint when the comments box is empty and its selection changes.
            if (this._commentsTextbox.Text == string.Empty)
            {
                this._commentsTextbox.ActualHintVisibility = Visibility.Collapsed;
            }
        }

        private void OnAppBarFeedBackSubmitClick(object sender, EventArgs e)
        {
            // Focus moves to the page and layout is updated before any field is read.
            this.Focus();
            this.UpdateLayout();
            // An empty grid means the form was never built, so the user is sent home instead of
            // being asked to validate anything.
            if (this.ContentGrid.Children.Count == 0)
            {
                this.NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.Relative));
                return;
            }
            // Submitting needs at least one ticked option or a non-empty comment; a star rating by
            // itself is not enough.
            if (_checkedOptionCount > 0 || !string.IsNullOrEmpty(this._commentsTextbox.Text))
            {
                // With contact on and no email, a popup offers Skip, which submits without an
                // email, or OK, which returns focus to the box.
                if (_isSetEmail && string.IsNullOrEmpty(this._emailTextBox.Text))
                {
                    this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_FILL_EMAIL"), string.Empty, new CustomMessagePopupParams()
                    {
                        ID = RateMeEmailOptionSkipPopupId,
                        LeftButtonContent = StringResource.GetString("IDS_SKIP"),
                        IsLeftButtonEnabled = true,
                        RightButtonContent = StringResource.GetString("IDS_OK"),
                        IsRightButtonEnabled = true,
                    });
                }
                else if (_isSetEmail && !UIHelper.IsValidEmail(this._emailTextBox.Text))
                {
                    // A non-empty email that fails UIHelper.IsValidEmail shows a popup whose OK
                    // returns focus to the box.
                    this.ShowMessagePopup(StringResource.GetString("IDS_ENTER_EMAIL"), StringResource.GetString("IDS_INVALID_EMAIL"), new CustomMessagePopupParams()
                    {
                        ID = RateMeEmailInvalidPopupId,
                        LeftButtonContent = StringResource.GetString("IDS_OK"),
                        IsLeftButtonEnabled = true
                    });
                }
                else
                {
                    this.SubmitRateMeFeedback();
                }
            }
            else
            {
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_SELECT_FEEDBACKOPTION"), "", null);
            }
            
            // This event is logged on every click that gets past the empty-grid check, whichever
            // branch was taken.
            Kontagent.CustomEvent("Rate_Me_Submit_Clicked", "Feedback", 1);
        }

        private void SaveFeedback()
        {
            // The comment is overwritten with the box text and then gets the star suffix. If no
            // star was tapped, StarLevel keeps whatever value the view model already had.
            this._viewModel.Comments.Value = this._commentsTextbox.Text; 
            this._viewModel.Comments.Value += STARTS + this._viewModel.StarLevel;
            // When contact is off, the box has been cleared or was never filled, so an empty email
            // is copied.
            this._viewModel.EmailText = this._emailTextBox.Text;
        }

        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx customMessageBox = sender as CustomMessageBoxEx;
            switch (customMessageBox.ID)
            {
                case RateMeSubmitSuccessPopupId:
                    if (e.Result == CustomMessageBoxResult.LeftButton)
                    {
                        this.NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.Relative));
                    }
                    break;
                case RateMeEmailOptionSkipPopupId:
                    if (e.Result == CustomMessageBoxResult.LeftButton)
                    {
                        // Skip sends the feedback with an empty email, bypassing the email checks
                        // in the submit handler.
                        this._emailTextBox.Text = string.Empty;
                        this.SubmitRateMeFeedback();
                    }
                    else
                    {
                        this._emailTextBox.Focus();
                    }
                    break;
                case RateMeEmailInvalidPopupId:
                    if (e.Result == CustomMessageBoxResult.LeftButton)
                    {
                        this._emailTextBox.Focus();
                    }

                    break;
            }

            // The base handler runs after the page's own handling for every popup ID.
            base.OnMessagePopupHiddenCompleted(sender, e);
        }

        private void SubmitRateMeFeedback()
        {
            // The view model must hold the text before Sumbit reads it.
            this.SaveFeedback();

            this.Sumbit();

            // Sumbit is async void, so this runs as soon as Sumbit reaches its first await,
            // without waiting for the submission to finish, or right after the offline message.
            FriendlyRateMe.Default.HandleRateMeFeedback();
        }

        private async void Sumbit()
        {
            // Without a network, an error is shown and nothing is sent.
            if (NetworkInformation.IsNetworkAvailable)
            {
                this.ShowLoadingPopup(StringResource.GetString("IDS_SUBMITTING"), true);
                var result = await this._viewModel.SubmitFeedBack();
                this.HideLoadingPopup();
                // The submission result is passed to the base page's AsyncOperationCompleted.
                this.AsyncOperationCompleted(result);
            }
            else
            {
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_SERVICECONNECT_ERROR"), "", null);
            }
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // On Back, every option in the view model is set to "false" before the analytics event
            // and the base back handling.
            if (this._viewModel.Options != null && this._viewModel.Options.Count > 0)
            {
                for (int i = 0; i < this._viewModel.Options.Count; i++)
                {
                    this._viewModel.Options[i].Value = "false";
                }
            }

            Kontagent.CustomEvent("Rate_Me_Back_Key_Clicked", "Feedback", 1);

            base.OnBackKeyPress(e);
        }
    }
}
