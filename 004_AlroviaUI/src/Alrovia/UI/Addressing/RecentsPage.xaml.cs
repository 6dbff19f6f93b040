/*
 * Drives a phone page that lists recent places, filters them from a search box, and opens a
 * per-item context menu after a press-and-hold. Touch events on a list item position the menu and
 * start a one-second timer; when the timer fires a hold animation runs, and when that finishes the
 * menu slides in. Any movement or early release cancels the sequence through CancelShowDialog.
 * Menu buttons and app bar buttons hand their work to the RecentsViewModel. The view model's
 * SelectedIndex, set when a press starts, is the shared state that tells later handlers which item
 * they act on.
 */
using KontagentLib;
using Microsoft.Devices;
using Microsoft.Phone.Shell;
using System.Device.Location;
using Alrovia.Foundation.Network;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace Alrovia.UI.Addressing
{
    public partial class RecentsPage : AlroviaPhoneEntryPage
    {
        #region UI members
        /// <summary>
        /// Delay in milliseconds between the start of a press on an item and the start of the hold
        /// animation.
        /// </summary>
        private const double TAP_AND_HOLD_INTERVAL_IN_MS = 1000;
        /// <summary>
        /// Starting value of the menu height, to which the height of each visible menu button is
        /// added.
        /// </summary>
        private const double CONTEXT_MENU_ADDITIONAL_HEIGHT = 15;
        /// <summary>
        /// Extra space required below the menu before it may open downward; if the menu plus this
        /// would pass the bottom edge at 800, it opens above the item instead.
        /// </summary>
        private const double CONTEXT_MENU_ITEM_HEIGHT = 72;
        /// <summary>
        /// Lowest top margin allowed for the menu when it is moved above the pressed item.
        /// </summary>
        private const double INPUT_PANEL_TOP = 340;

        /// <summary>
        /// Created in the constructor and also set as the DataContext, so bindings and code-behind
        /// share one instance.
        /// </summary>
        private RecentsViewModel _viewModel;

        /// <summary>
        /// True while a user-started sync is running; OnBackKeyPress copies it into e.Cancel so
        /// back is blocked during a sync. It is cleared in OnServiceSucceed, OnServiceErrorOccurred
        /// and OnBackKeyPress.
        /// </summary>
        private bool _isRecSynchronizing;


        /// <summary>
        /// when text-box get focus, the context menu panel will disappear
        /// so need to stack the text for these situations:
        /// when re-focus, if the new text equals to the stacked one, 
        /// don't reload the ui in case the context menu disappear
        /// </summary>
        private string _oldRecentText;
        /// <summary>
        /// the timer for tap and hold gesture in 1s
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _tapAndHoldTimer;
        /// <summary>
        /// the timer for judging whether user press the context menu in. 
        /// most tap and click can be completed in 50ms
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _userConfirmTimer;
        /// <summary>
        /// is tap and hold animation or gesture completed
        /// </summary>
        private bool _isTapAndHoldAnimationCompleted;
        #endregion

        #region init
        public RecentsPage()
            : base()
        {
            // Must run first because every later line reads named elements that
            // InitializeComponent creates.
            this.InitializeComponent();

            // binding data to ui
            this.DataContext = _viewModel = new RecentsViewModel();

            _isRecSynchronizing = false;

            this.FindPhoneTxb.Hint = StringResource.GetString("IDS_FIND");
            this.RecentPlaceTxb.Text = StringResource.GetString("IDS_RECENT_PLACES");

            this.driveToItemBtn.Text = StringResource.GetString("IDS_DRIVE_TO");
            this.addItemBtn.Text = StringResource.GetString("IDS_SAVE_AS_FAVORITE");
            this.shareItemBtn.Text = StringResource.GetString("IDS_SHARE");
            this.deleteItemButton.Text = StringResource.GetString("IDS_DELETE");
            this.pinItemBtn.Text = StringResource.GetString("IDS_PIN_TO_START");

            // add application bar items
            this.ApplicationBar.IsVisible = true;

            // The two app bar buttons are built in code so their labels come from StringResource
            // like the rest of the page text.
            ApplicationBarIconButton syncRecentPlacesBarIcon = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/sync.png", UriKind.Relative));
            syncRecentPlacesBarIcon.Text = StringResource.GetString("IDS_SYNCHRONIZE");
            syncRecentPlacesBarIcon.Click += OnSyncRecentPlacesClick;
            ApplicationBarIconButton deleteResetBarIcon = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/delete.rest.png", UriKind.Relative));
            deleteResetBarIcon.Text = StringResource.GetString("IDS_DELETE");
            deleteResetBarIcon.Click += OnDeleteResetClick;

            this.ApplicationBar.Buttons.Add(syncRecentPlacesBarIcon);
            this.ApplicationBar.Buttons.Add(deleteResetBarIcon);

            // Creates the timers and hooks the hold animation; the item touch handlers rely on
            // _tapAndHoldTimer existing, so this must run before any press can occur.
            SetupContextMenu();
            this._oldRecentText = string.Empty;
            this._isTapAndHoldAnimationCompleted = false;
        }

        private void OnContextMenuOverlayGridManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // A manipulation that ends on the full-screen overlay means the user touched outside
            // the menu, so the menu closes.
            this.CancelShowDialog();
        }
        #endregion

        /// <summary>
        /// Resets every piece of the hold-and-menu sequence at once: list selection, mask, hold
        /// animation, menu and overlay visibility, and the pending hold timer. It clears only the
        /// list box selection, not the view model's SelectedIndex, so menu handlers that call it
        /// first can still read which item was pressed.
        /// </summary>
        private void CancelShowDialog(bool enableAppBar = true)
        {
            this.lbxRntPlaces.SelectedIndex = -1;

            this.SetMaskPanelVisible(false);

            this.TapAndHoldAnimation.Stop();

            this.contextMenuPanelGrid.Visibility = Visibility.Collapsed;
            this.contextMenuOverlayGrid.Visibility = Visibility.Collapsed;

            _tapAndHoldTimer.Stop();
        }

        private void SetMaskPanelVisible(bool isVisible)
        {
            if (isVisible)
            {
                this.MaskPanel.Visibility = Visibility.Visible;
            }
            else
            {
                this.MaskPanel.Visibility = Visibility.Collapsed;
            }
        }

        private void SetupContextMenu()
        {
            this.driveToItemBtn.Visibility = Visibility.Visible;

            this.contextMenuPanelGrid.Visibility = Visibility.Collapsed;
            this.contextMenuOverlayGrid.Visibility = Visibility.Collapsed;
            // The overlay is made 800 by 800 so it covers the page and catches touches anywhere
            // outside the menu.
            this.contextMenuOverlayGrid.Height = 800;
            this.contextMenuOverlayGrid.Width = 800;

            _tapAndHoldTimer = new System.Windows.Threading.DispatcherTimer();
            _tapAndHoldTimer.Interval = TimeSpan.FromMilliseconds(TAP_AND_HOLD_INTERVAL_IN_MS);
            _tapAndHoldTimer.Tick += OnTapAndHoldTimerTick;

            this.TapAndHoldAnimation.Completed += OnTapAndHoldAnimationCompleted;

            _userConfirmTimer = new System.Windows.Threading.DispatcherTimer();
            // This timer only stops itself when it ticks.
            _userConfirmTimer.Interval = TimeSpan.FromMilliseconds(50);
            _userConfirmTimer.Tick += OnUserConfirmTimerTick;
        }

        private bool IsLandscape()
        {
            return (double)10000 <= 1;
        }
        #region UI handlers
        #region Menu control

        private void OnDriveToItemBtnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.CancelShowDialog();
            _viewModel.DriveTo();
            Kontagent.CustomEvent("Drive_Clicked", "Recents");
        }

        private void OnShareItemBtnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.CancelShowDialog();
            _viewModel.ShareAddress();
            Kontagent.CustomEvent("Share_Clicked", "Recents");
        }

        private void OnDeleteItemButtonMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.CancelShowDialog();
            _viewModel.DeleteRecentItem(this);
        }

        private void OnAddItemBtnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.CancelShowDialog();
            // If the pressed item's POI is already a favorite, the button acts as remove: a delete
            // confirmation box is shown and HandleRemoveFromFavorite runs when it reports back.
            // Otherwise an edit box in add mode is shown and HandleAddFavorite receives its
            // result.
            if (User.Current.Favorites.IsFavorite(_viewModel.GetCurrentRecentItem(_viewModel.SelectedIndex).Content as Alrovia.Foundation.Primitives.POI))
            {
                ACItemDelConfirmationMessageBox confirmationMessageBox = new ACItemDelConfirmationMessageBox(_viewModel.GetCurrentRecentItem(_viewModel.SelectedIndex), ACItemDelConfirmationMessageBox.Mode.deleteFavorite);
                confirmationMessageBox.Notifier += this.HandleRemoveFromFavorite;
                this.ShowInactivePopup(confirmationMessageBox);
                return;
            }
            // Looks up the item by position in RecentPlacesList using the SelectedIndex stored
            // when the press began.
            var item = ((IEnumerable<SyncableItem>)_viewModel.RecentPlacesList).ElementAt(_viewModel.SelectedIndex);
            ACItemEditMessageBox addFavoriteMessageBox = new ACItemEditMessageBox(item, ACItemEditMessageBox.Mode.enum_add);
            addFavoriteMessageBox.UpdateObeserver += this.HandleAddFavorite;
            this.ShowInactivePopup(addFavoriteMessageBox);
        }

        private void HandleRemoveFromFavorite(object sender, EventArgs e)
        {
            UIHelper.RemoveFavorite(_viewModel.GetCurrentRecentItem(_viewModel.SelectedIndex).Content as Alrovia.Foundation.Primitives.POI);
        }

        private void HandleAddFavorite(object sender, EventArgs e)
        {
            // Adds only when the box reports add mode and was not cancelled; if the POI already
            // exists a toast is shown and nothing is added, so a second save of the same place
            // does not create a duplicate.
            if (e is ACItemEditMessageBox.EditFavoriteArgs)
            {
                ACItemEditMessageBox.EditFavoriteArgs args = e as ACItemEditMessageBox.EditFavoriteArgs;
                // call the core model to add a new favorite
                if (args != null && args.Mode == ACItemEditMessageBox.Mode.enum_add && !args.IsCancel)
                {
                    if (_viewModel.CheckFavoriteExist(args.CurrentFavorite.Content as Alrovia.Foundation.Primitives.POI))
                    {
                        ShowToastPrompt(StringResource.GetString("IDS_MESSAGE_AC_FAVORITE_EXIST"));
                        return;
                    }

                    User.Current.Favorites.AddFavorite(args.CurrentFavorite.Content as Alrovia.Foundation.Primitives.POI);
                }
            }
        }
        private void OnPintoStartItemButtonMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.CancelShowDialog();           
            Kontagent.CustomEvent("Pin_to_Start_Clicked", "Recents");
            _viewModel.PinToStart();
        }

        #endregion

        private void OnRecentEditBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            PhoneTextBox textBox = sender as PhoneTextBox;
            if (null != textBox)
            {
                // Skips the reload when the text is unchanged, for example when the box regains
                // focus with the same text, so the list and any open menu are not rebuilt for
                // nothing.
                if (_viewModel.OldUserInputText == textBox.Text)
                {
                    // it should not update data
                    return;
                }

                _viewModel.OldUserInputText = textBox.Text;
                // Filters the recent places by the new text; the same call with an empty string is
                // used after a delete-all to show the full list.
                _viewModel.UpdateRecentPlaces(_viewModel.OldUserInputText);
            }
        }

        private void OnDataItemManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            var item = sender as StackPanel;
            // set selected index (for delete, context menu)
            if (null != item.DataContext)
            {
                // Stores the item's Id as the view model's SelectedIndex; the menu buttons, the
                // add and remove favorite handlers and the delete action all read this value
                // later.
                this._viewModel.SelectedIndex = (item.DataContext as RecentPlaceItem).Id;
                // The menu labels are refreshed per item: the favorite button text comes from the
                // view model, Pin is hidden when pinning is not allowed, and Share is hidden
                // without a network.
                this.addItemBtn.Text = _viewModel.GetFavoriteText();
                this.pinItemBtn.Visibility = Visibility.Visible;
                if (!_viewModel.JudgePintoStartEnable())
                {
                    this.pinItemBtn.Visibility = Visibility.Collapsed;
                }
                this.shareItemBtn.Visibility = NetworkInformation.IsNetworkAvailable ? Visibility.Visible : Visibility.Collapsed;
            }

            // Reset so that a release before the new hold animation finishes cancels the menu in
            // OnDataItemManipulationCompleted.
            _isTapAndHoldAnimationCompleted = false;

            // update context menu panel location
            // update tap and hold mask location
            double contextMenuHeight = CONTEXT_MENU_ADDITIONAL_HEIGHT;
            // Sums the heights of the visible TextBlock buttons only, so hidden Pin or Share
            // buttons do not count toward the menu height.
            foreach (var child in this.menuPanel.Children)
            {
                if ((child is TextBlock) && (child.Visibility == Visibility.Visible))
                {
                    contextMenuHeight += (child as TextBlock).Height;
                }
            }

            // Converts the item's top-left corner to page coordinates and moves to the item's
            // bottom edge, less 12, to get the row where the hold grid and menu start.
            double baseY = item.TransformToVisual(this).Transform(new Point(0, 0)).Y;
            baseY += item.RenderSize.Height;
            // #911 Recently list shows gap when the first item pressed and held
            baseY -= 12;

            Thickness margin = tapAndHoldGrid.Margin;
            margin.Top = baseY;
            tapAndHoldGrid.Margin = margin;

            margin = contextMenuPanelGrid.Margin;
            // The menu sits directly under the hold grid, so its top is the base row plus the hold
            // grid's height.
            margin.Top = baseY + tapAndHoldGrid.ActualHeight;
            contextMenuPanelGrid.Margin = margin;

            double contextMenuAdditionalHeight = IsLandscape() ? 12 : CONTEXT_MENU_ITEM_HEIGHT;
            // Example: item top 600 and height 80 give baseY 668; with a hold grid 20 high the
            // menu top is 688. With four visible buttons 60 high, the menu height is 15 + 240 =
            // 255, and 688 + 255 + 72 = 1015 is over 800, so the menu is moved above the item. Its
            // top becomes 668 - 80 + 20 = 608, and the slide animation key frame is set to -255.
            if (margin.Top + contextMenuHeight + contextMenuAdditionalHeight > 800)
            {
                // overlap 
                this.TranslateDialogAnimationKF2.Value = (-contextMenuHeight);

                margin = tapAndHoldGrid.Margin;
                margin.Top = baseY - item.RenderSize.Height;
                tapAndHoldGrid.Margin = margin;

                margin = contextMenuPanelGrid.Margin;
                margin.Top = baseY - item.RenderSize.Height + tapAndHoldGrid.ActualHeight;
                contextMenuPanelGrid.Margin = margin;

                double inputPanelTop = INPUT_PANEL_TOP;
                // When the menu is moved above the item its top is never set lower than 340, so a
                // press near the top of the list cannot push it above that line.
                if (margin.Top < inputPanelTop)
                {
                    margin.Top = inputPanelTop;
                    contextMenuPanelGrid.Margin = margin;
                }
            }
            else
            {
                // With room below, the slide key frame is zeroed so a value left from an earlier
                // upward menu is not reused.
                this.TranslateDialogAnimationKF2.Value = 0;
            }
            // Starts the one-second wait; OnTapAndHoldTimerTick runs only if no movement or
            // release stops the timer first.
            _tapAndHoldTimer.Start();
        }

        private void OnDataItemManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            /*
             * ? sometimes, the DeltaManipulation.Translation.Y will not be 0
             * */
            Point translation = e.DeltaManipulation.Translation;
            // Any non-zero movement on either axis counts as a scroll or drag and cancels the
            // pending menu.
            if (Math.Abs(translation.X) != 0 ||
                Math.Abs(e.DeltaManipulation.Translation.Y) != 0)
            {
                this.CancelShowDialog();
            }
        }

        private void OnDataItemManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            _tapAndHoldTimer.Stop();
            // A release before the hold animation completes cancels everything; after it completes
            // the menu stays open for a button tap.
            if (!_isTapAndHoldAnimationCompleted)
            {
                this.CancelShowDialog();
            }
        }

        private void OnTapAndHoldAnimationCompleted(object sender, EventArgs e)
        {
            _isTapAndHoldAnimationCompleted = true;
            // Marks the hold as complete before starting the menu animation, so a later release no
            // longer cancels the menu.
            this.ShowDialogAnimation.Begin();
        }

        private void OnTapAndHoldTimerTick(object sender, EventArgs e)
        {
            // Stopped on its first tick so the hold sequence starts only once per press.
            _tapAndHoldTimer.Stop();

            tapAndHoldGrid.Visibility = Visibility.Visible;
            this.TapAndHoldAnimation.Begin();
            this.SetMaskPanelVisible(true);
        }

        private void OnUserConfirmTimerTick(object sender, EventArgs e)
        {
            _userConfirmTimer.Stop();
        }

        private async void OnSyncRecentPlacesClick(object sender, EventArgs e)
        {
            // Set before the await so a back press during the sync is blocked.
            _isRecSynchronizing = true;
            Kontagent.CustomEvent("Sync_Clicked", "Recents");

            this.ShowLoadingPopup(StringResource.GetString("IDS_SYNCHRONISING"));

            // Closes any open item menu before the list is reloaded.
            this.CancelShowDialog();
            // Passing true requests a sync-mode load; the page shows the loading popup until the
            // await returns and then hands the result to AsyncOperationCompleted.
            var result = await _viewModel.LoadRecentAsync(true);
            this.HideLoadingPopup();

            this.AsyncOperationCompleted(result);
        }

        private void OnDeleteResetClick(object sender, EventArgs e)
        {
            this.CancelShowDialog();

            // An empty list gets a plain notice instead of the confirmation dialog.
            if (0 >= this._viewModel.RecentPlacesList.Count)
            {
                //if the list is empty, don't show the confirm dialog again.
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_DELETE_NOTHING"));
                return;
            }
            // The popup ID marks this dialog so OnMessagePopupHiddenCompleted can tell it apart
            // from other popups and delete only on OK.
            this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_CONFIRM_DELETE_ALL_RECENTS"), StringResource.GetString("IDS_DELETE_ALL_RECENTS"), new CustomMessagePopupParams()
                {
                    ID = (int)PopupMessageType.DELETE_ALL_RECENT_PLACES,
                    LeftButtonContent = StringResource.GetString("IDS_OK"),
                    IsLeftButtonEnabled = true,
                    RightButtonContent = StringResource.GetString("IDS_CANCEL"),
                    IsRightButtonEnabled = true
                });
        }

        /// <summary>
        /// On the item of the recent list tapped, navigate to the detail page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRecentPlacesTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ListBox lbx = sender as ListBox;
            if (null != lbx)
            {
                RecentPlaceItem recentPlaceItem = lbx.SelectedItem as RecentPlaceItem;
                if (recentPlaceItem != null)
                {
                    // When an address selection mediator is active, the tapped POI is handed back
                    // through it and selection is reported complete instead of opening the detail
                    // page.
                    if (AddressSelectMediator.Current != null)
                    {
                        // directly exit
                        Alrovia.Foundation.Primitives.POI tempFavorite = _viewModel.GetCurrentRecentItem(recentPlaceItem.Id).Content as Alrovia.Foundation.Primitives.POI;

                        AddressSelectMediator.Current.AddressSelected = tempFavorite;

                        AddressSelectMediator.Current.NotifySelectCompleted();
                    }
                    else
                    {
                        // Without a mediator the detail page opens, the stored item is marked
                        // read, and the row's brush is switched to the read style.
                        _viewModel.NavigationDetailPage(recentPlaceItem.Id);

                        // set the item has read
                        _viewModel.GetCurrentRecentItem(recentPlaceItem.Id).HasRead = true;
                        recentPlaceItem.MarkViewedBrush = _viewModel.MakeMarkeBrush(true);

                        Kontagent.CustomEvent("POI_Clicked", "Recents");
                    }
                }

                // re-fix the error on the emulator ,
                // can be reproducted on real device as follow:
                // 1, go to Recents page
                // 2, click the top item of Recent item within the platform-fix menu appear
                // 3, Tap the platform-fix menu by lower as soon as 
                lbx.SelectedItem = null;
            }
        }
        #endregion
        /// <summary>
        /// 
        /// When page navigation entry completed, @InitControls is not enough,
        /// try to write your own work at here instead of constructor
        /// 
        /// </summary>
        /// <param name="e"></param>
        protected async override void OnEntryApplicationCompleted(NavigationEventArgs e)
        {
            // With no recents held by the current user the list is fetched through
            // LoadRecentAsync(false); otherwise the view model loads from the existing data.
            if (0 == User.Current.Recents.Count)
            {
                var result = await _viewModel.LoadRecentAsync(false);
                this.AsyncOperationCompleted(result);
            }
            else
            {
                _viewModel.LoadData();
            }

            // Hides the loading popup that OnLoadContent shows when the page starts loading.
            this.HideLoadingPopup();

            this.CheckPushNotificationService();

            base.OnEntryApplicationCompleted(e);
        }

        #region IAlroviaServicePageEntryApplicationBase implementation
        /// <summary>
        /// Shows the loading popup before base loading starts; OnEntryApplicationCompleted hides it
        /// after the data is in place.
        /// </summary>
        public override void OnLoadContent(NavigationEventArgs e)
        {
            this.ShowLoadingPopup();
            base.OnLoadContent(e);
        }

        public override void OnServiceSucceed(object sender, Alrovia.Service.AsyncOperationResult e)
        {
            _isRecSynchronizing = false;
            if (e.IsSuccessful)
            {
                // The list is reloaded only on success; a failed result leaves the current list on
                // screen.
                _viewModel.LoadData();
            }
        }

        public override void OnServiceErrorOccurred(object sender, Alrovia.Service.AsyncOperationResult e)
        {
            _isRecSynchronizing = false;
            string msg = string.Empty;
            // The message text is preferred; when it is empty the error Id is used, and when both
            // are empty the popup text stays empty.
            if (e.Error.Message.Length > 0  )
            {
                msg = e.Error.Message;
            }
            else if (e.Error.Id.Length > 0)
            {
                msg = e.Error.Id;
            }

            // ignore the abort error
            if (e.Error is NetworkAbortError)
            {
                
                return;
            }

            this.ShowMessagePopup(msg);
        }
        #endregion

        protected async override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // During a sync the back press is cancelled; the flag is then cleared, so the next
            // back press goes through.
            e.Cancel = _isRecSynchronizing;

            Kontagent.CustomEvent("Back_Clicked","Recents");

            // back kay handling
            if (Visibility.Visible == this.MaskPanel.Visibility)
            {
                // hide the menu panel
                this.CancelShowDialog();
                e.Cancel = true;
            }

            this.HideLoadingPopup();     
            _isRecSynchronizing = false;

            base.OnBackKeyPress(e);

            // A cancelled back press stops here, so the mediator and the list are left as they
            // are.
            if (e.Cancel)
            {
                return;
            }

            // remove the select current mediator
            AddressSelectMediator.Last();

            // even enter the page, refresh it
            var result = await _viewModel.LoadRecentAsync(false);
        }

        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx customMessageBox = sender as CustomMessageBoxEx;
            // Acts only when the closed popup is the delete-all dialog and the left (OK) button
            // was chosen; any other popup or Cancel falls through to the base handler.
            if ((null != customMessageBox) &&
                (CustomMessageBoxResult.LeftButton == e.Result) &&
                ((int)PopupMessageType.DELETE_ALL_RECENT_PLACES == customMessageBox.ID))
            {
                _viewModel.DeleteAllRecentsItems();
               // After clearing the list the filter is reset to empty text so the view shows the
               // now-empty full list.
               _viewModel.UpdateRecentPlaces(string.Empty);

               Kontagent.CustomEvent("Delete_Clicked", "Recents");
            }

            base.OnMessagePopupHiddenCompleted(sender, e);
        }
    }
}
