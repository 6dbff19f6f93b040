/*
 * Runs a phone page that lists the user's saved favorite places, filters them by typed text, and
 * offers sync, add and delete-all from the application bar. A list tap either returns the place to
 * an address-picking flow or opens its detail page. Touching and holding an item for one second
 * opens a context menu placed under or above that item. The page object owns presentation, and
 * FavoritesViewModel does the data work through SelectedIndex, which selection and manipulation
 * handlers set before the menu actions read it. Loading, syncing and service callbacks share
 * _isFavSynchronizing, which also governs whether the back key may leave the page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Alrovia.Foundation;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Profile;
using Microsoft.Phone.Shell;
using KontagentLib;
using System.ComponentModel;
using System;
using System.Linq;

namespace Alrovia.UI.Addressing
{
    public partial class FavoritesPage : AlroviaPhoneEntryPage
    {
        /// <summary>
        /// Created once in the constructor and also used as the DataContext, so bindings and these
        /// handlers always act on the same instance.
        /// </summary>
        private FavoritesViewModel _viewModel;
        /// <summary>
        /// Fires one second after a press starts; created in SetupContextMenu, which the
        /// constructor must call before any manipulation event can use it.
        /// </summary>
        private DispatcherTimer _mTapAndHoldTimer = null;
        // Used to store whether the user hold the data item for some time.
        private bool _mTapAndHoldAnimationCompleted = false;
        /// <summary>
        /// Set to true when a manual sync starts; cleared by either service callback or by a back
        /// press; while true, OnBackKeyPress starts with the navigation cancelled.
        /// </summary>
        private bool _isFavSynchronizing = false;

        /// <summary>
        /// Creates a new instance of the FavoritesPage class.
        /// </summary>
        public FavoritesPage()
        {
            // Must run first because every control named below is created by the XAML load.
            InitializeComponent();
            _viewModel = new FavoritesViewModel();
            DataContext = _viewModel;
            _isFavSynchronizing = false;

            this.tbxFavName.Hint = StringResource.GetString("IDS_TYPEFAVORITES");

            this.ListTitleTxb.Text = StringResource.GetString("IDS_FAVORITES_LOWCASE");

            driveToItemBtn.Text = StringResource.GetString("IDS_DRIVE_TO");
            callItemBtn.Text = StringResource.GetString("IDS_CALL");
            editItemBtn.Text = StringResource.GetString("IDS_EDIT");
            this.deleteItemButton.Text = StringResource.GetString("IDS_REMOVE_FAVORITES");
            this.shareItemBtn.Text = StringResource.GetString("IDS_SHARE");
            this.pinItemBtn.Text = StringResource.GetString("IDS_PIN_TO_START");

            // The buttons are added in this order, so the bar shows sync, add, then delete-all.
            ApplicationBar.IsVisible = true;
            //Sync
            ApplicationBarIconButton infoButton = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/sync.png", UriKind.Relative));
            infoButton.Text = StringResource.GetString("IDS_SYNCHRONIZE");
            infoButton.Click += new EventHandler(OnSyncFavoriteButtonClick);
            //Add Favorite
            ApplicationBarIconButton openButton = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/add.png", UriKind.Relative));
            openButton.Text = StringResource.GetString("IDS_ADD");
            openButton.Click += new EventHandler(OnAddFavoriteButtonClick);
            //Delete Favorite
            ApplicationBarIconButton deleteButton = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/delete.rest.png", UriKind.Relative));
            deleteButton.Text = StringResource.GetString("IDS_DELETE");
            deleteButton.Click += new EventHandler(OnDeleteResetClick);

            ApplicationBar.Buttons.Add(infoButton);
            ApplicationBar.Buttons.Add(openButton);
            ApplicationBar.Buttons.Add(deleteButton);

            // Runs last so the hold timer and animation handler exist before any list item can be
            // pressed.
            SetupContextMenu();
        }

        #region OnClickEvent

        private void LbxFavSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Two modes: when an AddressSelectMediator is active the tapped favorite is handed
            // back to that flow, otherwise the detail page opens.
            ListBox item = sender as ListBox;
            if (null != item)
            {
                FavoritesViewModel.FavoriteItem favItem = item.SelectedItem as FavoritesViewModel.FavoriteItem;
                if (favItem != null)
                {
                    // selet favorite.
                    _viewModel.SelectedIndex = favItem.Id;
                    // A live mediator means another screen asked the user to pick an address, so
                    // the result is stored and that flow is told to finish instead of navigating.
                    if (AddressSelectMediator.Current != null) // address chose envirorment.
                    {
                        AddressSelectMediator.Current.AddressSelected = _viewModel.GetCurrentItem(favItem.Id);
                        AddressSelectMediator.Current.NotifySelectCompleted();
                    }
                    else
                    {
                        // navigation to detail page.
                        _viewModel.NavigationToDetailPage(favItem.Id);
                        // Records an analytics custom event; the same call pattern marks each user
                        // action on this page.
                        Kontagent.CustomEvent("POI_Clicked", "Favorites", 1);
                    }
                }
                // Clearing the selection lets the same item be tapped again; the SelectionChanged
                // this raises finds no FavoriteItem and does nothing.
                item.SelectedItem = null;
            }
        }

        private void SetupContextMenu()
        {
            // Restores the default menu entries; DataItemManipulationStarted later hides those
            // that don't apply to the pressed item.
            driveToItemBtn.Visibility = shareItemBtn.Visibility = callItemBtn.Visibility = editItemBtn.Visibility = System.Windows.Visibility.Visible;

            this.ContextMenuPanelGrid.Visibility = System.Windows.Visibility.Collapsed;
            this.ContextMenuOverlayGrid.Visibility = System.Windows.Visibility.Collapsed;
            // The overlay is sized to 800 by 800 so it spans the page in either orientation and
            // can catch the tap that closes the menu.
            this.ContextMenuOverlayGrid.Height = 800;
            this.ContextMenuOverlayGrid.Width = 800;

            _mTapAndHoldTimer = new DispatcherTimer();
            // A one-second interval sets how long a press must last before the hold feedback
            // appears.
            _mTapAndHoldTimer.Interval = new TimeSpan(0, 0, 1);
            _mTapAndHoldTimer.Tick += new EventHandler(MTapAndHoldTimerTick);

            TapAndHoldAnimation.Completed += new EventHandler(TapAndHoldAnimationCompleted);
        }

        private void TapAndHoldAnimationCompleted(object sender, EventArgs e)
        {
            // Marks the hold as finished so that lifting the finger in
            // DataItemManipulationCompleted leaves the menu open.
            _mTapAndHoldAnimationCompleted = true;
            ShowDialogAnimation.Begin();
        }

        private void MTapAndHoldTimerTick(object sender, EventArgs e)
        {
            // Stopped at once so the tick fires only one time per press.
            _mTapAndHoldTimer.Stop();
            TapAndHoldGrid.Visibility = Visibility.Visible;
            TapAndHoldAnimation.Begin();
            // The mask stays visible while the menu is open, and OnBackKeyPress checks it to
            // decide whether back closes the menu.
            SetMaskPanelVisible(true);
        }

        private void DataItemManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            StackPanel panel = sender as StackPanel;
            // Stores the item Id as the current selection, which every menu action and
            // OnEditItemButtonClick later read.
            _viewModel.SelectedIndex = (int)(panel.DataContext as FavoritesViewModel.FavoriteItem).Id;

            if (panel.DataContext != null)
            {
                editItemBtn.Visibility = System.Windows.Visibility.Visible;
                // Drive, share and call appear only when FocusOnFav is true; edit is shown for
                // every item.
                driveToItemBtn.Visibility =
                shareItemBtn.Visibility =
                callItemBtn.Visibility = _viewModel.FocusOnFav() ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                if (_viewModel.FocusOnFav())
                {
                    string realPhoneNumber = _viewModel.ExtractPhoneNumber(_viewModel.SelectedIndex);
                    // Call stays visible only when a number can be extracted, and its label then
                    // carries the number in US display format.
                    if (realPhoneNumber.Length > 0)
                    {
                        callItemBtn.Visibility = System.Windows.Visibility.Visible;
                        callItemBtn.Text = StringResource.GetString("IDS_CALL") + " " + PhoneNumberFormatter.ToUSADisplayFormat(realPhoneNumber);
                    }
                    else
                    {
                        callItemBtn.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    pinItemBtn.Visibility = System.Windows.Visibility.Visible;
                    // Pin to start is shown first, then hidden when the view model reports pinning
                    // is not allowed for this item.
                    if (!_viewModel.JudgePintoStartEnable())
                    {
                        pinItemBtn.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    // Sharing needs the network, so the entry is hidden while offline.
                    shareItemBtn.Visibility = NetworkInformation.IsNetworkAvailable ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }

            // Reset for each new press so a previous completed hold cannot keep the menu open.
            _mTapAndHoldAnimationCompleted = false;

            // Set the position of tap and hold grid and menu panel grid
            double tapAndHoldGridHeight = 15;

            // Starting from 15, the menu height adds each visible TextBlock height, so collapsed
            // entries don't count; for example three 60-high entries give 195.
            foreach (UIElement child in menuPanel.Children)
            {
                if (child is TextBlock &&
                    child.Visibility == System.Windows.Visibility.Visible)
                {
                    tapAndHoldGridHeight +=
                        ((child as TextBlock) as TextBlock).Height;
                }
            }

            // Finds the pressed item's top in page coordinates so the hold grid can be placed at
            // that item's lower edge.
            double tapAndHoldGridTop =
                (panel.TransformToVisual(this)).Transform(
                    new Point(0.0, 0.0)).Y;

            tapAndHoldGridTop += panel.RenderSize.Height;
            // Example: an item at 500 with height 100 puts the hold grid at 500 + 100 - 12 = 588.
            tapAndHoldGridTop -= 12;

            Thickness margin = TapAndHoldGrid.Margin;
            margin.Top = tapAndHoldGridTop;
            TapAndHoldGrid.Margin = margin;

            margin = ContextMenuPanelGrid.Margin;
            // The menu sits just below the hold grid, e.g. 588 + 20 = 608 for a 20-high hold grid.
            margin.Top = tapAndHoldGridTop + TapAndHoldGrid.ActualHeight;
            ContextMenuPanelGrid.Margin = margin;

            // IsLandscape returns false, so the 72 bottom offset is the one used here.
            double bottomMenuHeight = IsLandscape() ? 12 : 72;
            // Checks whether the menu would run past 800; with 608 + 195 + 72 = 875 it does, so
            // the menu opens above its usual place instead.
            if (margin.Top + tapAndHoldGridHeight + bottomMenuHeight > 800)
            {
                // The dialog animation key frame lifts the menu by its own height, here -195; in
                // the non-overflow branch it is reset to 0 so an earlier press doesn't leave the
                // shift in place.
                this.TranslateDialogAnimationKF2.Value = -tapAndHoldGridHeight;

                // Moving up by the item height places the hold grid near the item's top edge, e.g.
                // 588 - 100 = 488 and a menu top of 508.
                tapAndHoldGridTop -= panel.RenderSize.Height;
                TapAndHoldGrid.Margin = new Thickness(TapAndHoldGrid.Margin.Left, tapAndHoldGridTop, TapAndHoldGrid.Margin.Right, TapAndHoldGrid.Margin.Bottom);
                ContextMenuPanelGrid.Margin = new Thickness(
                    ContextMenuPanelGrid.Margin.Left, tapAndHoldGridTop + TapAndHoldGrid.ActualHeight, ContextMenuPanelGrid.Margin.Right, ContextMenuPanelGrid.Margin.Bottom);
                double contextMenuFormTop = 340;
                // The menu top is never put above 340; a computed top of 300 would be raised to
                // 340, while 508 stays as it is.
                if (ContextMenuPanelGrid.Margin.Top < contextMenuFormTop)
                {
                    margin.Top = contextMenuFormTop;
                    ContextMenuPanelGrid.Margin = margin;
                }
            }
            else
            {
                this.TranslateDialogAnimationKF2.Value = 0.0;
            }
            // The timer starts only after positioning, so the hold grid appears already in place
            // when the tick fires.
            _mTapAndHoldTimer.Start();
        }

        public bool IsLandscape()
        {
            return false;
        }

        private void DataItemManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            Point point = e.DeltaManipulation.Translation;
            // Any move at all, in either axis, counts as a scroll or drag rather than a hold and
            // closes the pending menu.
            if (Math.Abs(point.X) != 0 || Math.Abs(e.DeltaManipulation.Translation.Y) != 0)
            {
                this.CancelShowDialog();
            }
        }

        private void DataItemManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Stopping here keeps a release before one second from showing the hold feedback.
            _mTapAndHoldTimer.Stop();
            // If the hold animation had not finished, the press was too short and all menu state
            // is torn down; after a full hold the menu stays open.
            if (!_mTapAndHoldAnimationCompleted)
            {
                CancelShowDialog();
            }
        }

        /// <summary>
        /// A tap on the overlay outside the menu closes it.
        /// </summary>
        private void ContextMenuOverlayGridManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            CancelShowDialog();
        }

        /// <summary>
        /// Reverses everything the hold sequence sets up, and is safe to call when nothing is
        /// shown, which is why each action handler calls it first.
        /// </summary>
        private void CancelShowDialog()
        {
            SetMaskPanelVisible(false);
            TapAndHoldAnimation.Stop();
            ContextMenuPanelGrid.Visibility = System.Windows.Visibility.Collapsed;
            ContextMenuOverlayGrid.Visibility = System.Windows.Visibility.Collapsed;
            _mTapAndHoldTimer.Stop();
        }

        /// <summary>
        /// Sets the MaskPanel's visibility.
        /// </summary>
        /// <param name="isVisible">
        /// True if the MaskPanel's shown, else false.
        /// </param>
        private void SetMaskPanelVisible(bool isVisible)
        {
            if (isVisible)
            {
                MaskPanel.Visibility = Visibility.Visible;
            }
            else
            {
                MaskPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets the sync flag before awaiting so a back press during the load is cancelled; the
        /// loading popup is hidden and the result passed on only after the await returns.
        /// </summary>
        async private void OnSyncFavoriteButtonClick(object sender, EventArgs e)
        {
            _isFavSynchronizing = true;
            KontagentLib.Kontagent.CustomEvent("Sync_Clicked", "Favorites", 1);
            CancelShowDialog();
            ShowLoadingPopup(StringResource.GetString("IDS_SYNCHRONISING"), true);
            CancelShowDialog();
            // Passing true asks LoadFavoriteAsync to synchronize, while the false calls elsewhere
            // load without it.
            var operationResult = await _viewModel.LoadFavoriteAsync(true);
            HideLoadingPopup();
            AsyncOperationCompleted(operationResult);
        }

        private void OnAddFavoriteButtonClick(object sender, EventArgs e)
        {
            CancelShowDialog();
            // A fresh mediator replaces any existing one, so this add flow starts with no pages or
            // earlier selection.
            AddressSelectMediator.Current = new AddressSelectMediator();
            PageInfo pageInfo = new PageInfo();
            pageInfo.PageUri = PageUri.AddrSelectPage;
            pageInfo.FromType = FromPageType.Favorites;
            // Set page title
            pageInfo.Title = StringResource.GetString("IDS_FAVORITES_LOWCASE").ToUpper();
            pageInfo.SecondTitle = StringResource.GetString("IDS_ADD_FAVORITE").ToLower();

            
            // Removing before adding keeps at most one subscription, so a selection cannot trigger
            // two add dialogs.
            AddressSelectMediator.Current.POISelectCompleted -= OnAddressSelectComplete;
            AddressSelectMediator.Current.POISelectCompleted += OnAddressSelectComplete;
            AddressSelectMediator.Current.AppendPage(pageInfo);
            // AppendPage queues the address selection page and Next navigates to it.
            AddressSelectMediator.Next();

        }

        public void OnAddressSelectComplete(object sender, EventArgs e)
        {
            if (null != AddressSelectMediator.Current)
            {
                // The chosen address is wrapped and turned into a favorite by the view model, then
                // shown in add mode so the user can name it before saving.
                SyncableItem item = new SyncableItem() { Content = AddressSelectMediator.Current.AddressSelected };
                SyncableItem currentfavorite = _viewModel.ConstructFavoriteByAddress(item);
                ACItemEditMessageBox editMessageBox = new ACItemEditMessageBox(currentfavorite, ACItemEditMessageBox.Mode.enum_add);
                editMessageBox.UpdateObeserver += new EventHandler(HandleAddFavorite);
                // The dialog goes on whichever page the frame displays now, which after the
                // selection navigation need not be this one; no page means no dialog.
                AlroviaPhonePage frontpage = GetTopPage();
                if (frontpage != null)
                {
                    frontpage.ShowInactivePopup(editMessageBox);
                }
                POISelectedArgs arg = e as POISelectedArgs;
                if (null != arg)
                {
                    // Marks the selection args as not clean when they are POISelectedArgs.
                    arg.IsClean = false;
                }
            }
        }

        /// <summary>
        /// Gets the top page.
        /// </summary>
        /// <returns>
        /// The top page.
        /// </returns>
        private static AlroviaPhonePage GetTopPage()
        {
            PhoneApplicationFrame frame =
                System.Windows.Application.Current.RootVisual as
                PhoneApplicationFrame;
            // Yields null when the frame content is not an AlroviaPhonePage, which
            // OnAddressSelectComplete checks before use.
            AlroviaPhonePage currPage = frame.Content as AlroviaPhonePage;

            return currPage;
        }

        private void HandleAddFavorite(object sender, EventArgs e)
        {
            // Acts only on add-mode results that were not cancelled, so the same handler ignores
            // edit events.
            if (e is ACItemEditMessageBox.EditFavoriteArgs)
            {
                ACItemEditMessageBox.EditFavoriteArgs currEvent = e as ACItemEditMessageBox.EditFavoriteArgs;
                if (null != currEvent && ACItemEditMessageBox.Mode.enum_add == currEvent.Mode)
                {
                    if (!currEvent.IsCancel)
                    {
                        // A place already among the favorites shows a toast and is not added
                        // again.
                        if (_viewModel.CheckFavoriteExist(currEvent.CurrentFavorite.Content as POI))
                        {
                            ShowToastPrompt(StringResource.GetString("IDS_MESSAGE_AC_FAVORITE_EXIST"), "");
                            return;
                        }
                        else
                        {
                            // add to list.
                            if (AddressSelectMediator.Current != null && AddressSelectMediator.Current.AddressSelected != null)
                            {
                                // Adds to the user's favorites only while the mediator still holds
                                // a selection, then refreshes with an empty filter so the full
                                // list shows.
                                User.Current.Favorites.AddFavorite(currEvent.CurrentFavorite.Content as POI);
                                Kontagent.CustomEvent("Favorites_Add_Clicked", "Favorites", 1);
                                _viewModel.UpdateFavoriteList(string.Empty);
                                // Returns the address selection flow back to its current page
                                // after the add.
                                AddressSelectMediator.Current.RollbackToCurrent();
                            }
                        }
                    }
                }
            }
        }

        private void OnDeleteResetClick(object sender, EventArgs e)
        {
            CancelShowDialog();
            // With no favorites there is nothing to clear, so a message is shown instead of the
            // confirmation.
            if (0 >= _viewModel.FavoriteList.Items.Count)
            {
                ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_DELETE_NOTHING"), "");
                return;
            }
            CustomMessagePopupParams popupParams = new CustomMessagePopupParams();
            // ID 9 ties this confirmation to OnMessagePopupHiddenCompleted, which deletes all
            // favorites only for that ID and the left (OK) button.
            popupParams.ID = 9;
            popupParams.LeftButtonContent = StringResource.GetString("IDS_OK");
            popupParams.IsLeftButtonEnabled = true;
            popupParams.RightButtonContent = StringResource.GetString("IDS_CANCEL");
            popupParams.IsRightButtonEnabled = true;
            ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_CONFIRM_DELETE_ALL_FAVORITE"), StringResource.GetString("IDS_DELETE_ALL_FAVORITES"), popupParams);
        }

        /// <summary>
        /// Search is fill with any text.
        /// </summary>
        /// <param name="sender">TextBox's TextChanged event sender.</param>
        /// <param name="e">TextBox's TextChanged event args.</param>
        void OnTbxFavNameTextChanged(object sender, TextChangedEventArgs e)
        {
            PhoneTextBox itemTipsBox = sender as PhoneTextBox;
            if (null != itemTipsBox)
            {
                // Skips refiltering when the text equals what was last applied, so repeated
                // TextChanged events with the same text do no work.
                if (_viewModel.OldUserInputText == itemTipsBox.Text)
                {
                    return;
                }
                _viewModel.OldUserInputText = itemTipsBox.Text;
                // Each change filters the list by the new text; an empty string brings back every
                // favorite.
                _viewModel.UpdateFavoriteList(_viewModel.OldUserInputText);
            }
        }
        private void OnDriveToButtonClick(object sender, MouseButtonEventArgs e)
        {
            CancelShowDialog();
            _viewModel.DriveTo();
            Kontagent.CustomEvent("Drive_Clicked", "Favorites", 1);
        }

        private void OnCallButtonClick(object sender, MouseButtonEventArgs e)
        {
            CancelShowDialog();
            _viewModel.MakeCall();
            Kontagent.CustomEvent("Call_Clicked", "Favorites", 1);
        }

        private void OnShareButtonClick(object sender, MouseButtonEventArgs e)
        {
            CancelShowDialog();
            _viewModel.ShareAddress();
            Kontagent.CustomEvent("Share_Clicked", "Favorites", 1);
        }

        private void OnEditItemButtonClick(object sender, MouseButtonEventArgs e)
        {
            this.CancelShowDialog();
            // Reads the item at the position given by SelectedIndex, the Id stored when the press
            // began.
            ACItemEditMessageBox editMessageBox =
                new ACItemEditMessageBox(
                    _viewModel.FavoriteList.Items.ElementAt(
                         (int)_viewModel.SelectedIndex),
                    ACItemEditMessageBox.Mode.enum_Edit);
            editMessageBox.UpdateObeserver += new EventHandler(HandEditFavorite);
            ShowInactivePopup(editMessageBox);
        }

        private void HandEditFavorite(object sender, EventArgs e)
        {
            ACItemEditMessageBox.EditFavoriteArgs currEvent = e as ACItemEditMessageBox.EditFavoriteArgs;

            if (null != currEvent)
            {
                // Only a confirmed edit-mode result is applied; a cancel or an add-mode event is
                // ignored.
                if (!currEvent.IsCancel && ACItemEditMessageBox.Mode.enum_Edit == currEvent.Mode)
                {
                    // A name matching an existing favorite shows a toast and leaves the original
                    // unchanged.
                    if (_viewModel.CheckFavoriteExist(currEvent.CurrentFavorite.Content as POI))
                    {
                        ShowToastPrompt(StringResource.GetString("IDS_MESSAGE_AC_FAVORITE_EXIST"), "");
                        return;
                    }
                    (currEvent.OrginFavorite.Content as POI).Name = (currEvent.CurrentFavorite.Content as POI).Name;
                    if ((User.Current != null) && (User.Current.Favorites != null))
                    {
                        User.Current.Favorites.EditFavorite(currEvent.OrginFavorite);
                    }
                    // The list display is updated with the new name whether or not a current user
                    // exists.
                    _viewModel.EditFavoriteUpdate((currEvent.CurrentFavorite.Content as POI).Name);
                }
            }
        }

        private void OnPintoStartItemButtonClick(object sender, MouseButtonEventArgs e)
        {
            CancelShowDialog();
            Kontagent.CustomEvent("Pin_to_Start_Clicked", "Favorites", 1);
            _viewModel.PinToStart();
        }

        private void OnDeleteItemButton_Click(object sender, MouseButtonEventArgs e)
        {
            this.CancelShowDialog();
            // The view model receives this page so it can show its own prompts during the
            // deletion.
            _viewModel.DeleteFavoriteItem(this);
        }

        #endregion

        /// <summary>
        /// Call when the application navigation complete.
        /// </summary>
        /// <param name="sender">
        /// Source of the observer.
        /// </param>
        /// <param name="e">
        /// The navigation event args.
        /// </param>
        protected override async void OnEntryApplicationCompleted(
            NavigationEventArgs e)
        {
            // An empty store loads without sync; otherwise cached data is shown first and a sync
            // then refreshes it.
            if (User.Current.Favorites.IsEmpty())
            {
                var operationResult = await this._viewModel.LoadFavoriteAsync(false);
                AsyncOperationCompleted(operationResult);
            }
            else
            {
                // Initialize data.
                this._viewModel.InitializeData();

                // The tray indicator is shown only online and is cleared after the load only if it
                // was shown.
                bool indicatorShown = false;
                if (NetworkInformation.IsNetworkAvailable)
                {
                    this.UpdateSystemTrayIndicator(StringResource.GetString("IDS_SYNCHRONISING"));
                    indicatorShown = true;
                }
                var operationResult = await this._viewModel.LoadFavoriteAsync(true);
                if (indicatorShown)
                {
                    this.UpdateSystemTrayIndicator("");
                }
                AsyncOperationCompleted(operationResult);
            }

            // Hides the loading popup that OnLoadContent showed, on both paths, once the load has
            // finished.
            this.HideLoadingPopup();
            this.CheckPushNotificationService();
            base.OnEntryApplicationCompleted(e);
        }


        public override void OnLoadContent(NavigationEventArgs e)
        {
            // Shows a loading popup with empty text as the content loads;
            // OnEntryApplicationCompleted hides it.
            this.ShowLoadingPopup("", true);
            base.OnLoadContent(e);
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            // Clears the sync flag so back is no longer blocked; the list is rebuilt only when the
            // result reports success.
            _isFavSynchronizing = false;
            if (e.IsSuccessful)
            {
                _viewModel.InitializeData();
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            _isFavSynchronizing = false;
            string message = string.Empty;
            // The popup text is the error Message when present, else its Id, else empty.
            if (e.Error.Message.Length > 0)
            {
                message = e.Error.Message;
            }
            else if (e.Error.Id.Length > 0)
            {
                message = e.Error.Id;
            }

            // Network abort errors end quietly with no popup.
            if (e.Error is NetworkAbortError)
            {
                return;
            }

            // The error popup appears only while the network is available.
            if (NetworkInformation.IsNetworkAvailable)
            {
                ShowMessagePopup(message, "");
            }
        }

        /// <summary>
        /// Call when the user press back on Page.
        /// </summary>
        /// <param name="e">Their CancelEventArgs.</param>
        protected override async void OnBackKeyPress(CancelEventArgs e)
        {
            // Back is blocked while a manual sync is running.
            e.Cancel = _isFavSynchronizing;
            KontagentLib.Kontagent.CustomEvent("Back_Clicked", "Favorites", 1);
            // If the context menu is shown, then close it.
            if (MaskPanel.Visibility == Visibility.Visible)
            {
                CancelShowDialog();
                e.Cancel = true;
            }

            HideLoadingPopup();

            // The flag is cleared after being read, so a second back press during the same sync is
            // not blocked by it.
            _isFavSynchronizing = false;

            base.OnBackKeyPress(e);

            // Reads Cancel after the base call, so the base handler can still stop navigation.
            if (e.Cancel == false)
            {
                // Leaving the page moves the address flow one step back and reloads favorites
                // without sync.
                AddressSelectMediator.Last();
                var operationResult = await this._viewModel.LoadFavoriteAsync(false);
            }
        }

        /// <summary>
        /// Call when the popup is hidden.
        /// </summary>
        /// <param name="sender">The message box.</param>
        /// <param name="e">Event args.</param>
        public override void OnMessagePopupHiddenCompleted(
            object sender,
            Microsoft.Phone.Controls.DismissedEventArgs e)
        {
            CustomMessageBoxEx customMessageBoxEx = sender as CustomMessageBoxEx;
            if (null != customMessageBoxEx)
            {
               // Deletes all favorites only for the OK button of the ID 9 confirmation; other
               // popups just pass through to the base.
               if (Microsoft.Phone.Controls.CustomMessageBoxResult.LeftButton == e.Result)
                {
                    if (9 == customMessageBoxEx.ID)
                    {
                        _viewModel.DeleteAllFavorites();
                        // The list is refreshed with an empty filter after deletion so it shows
                        // the now-empty store.
                        _viewModel.UpdateFavoriteList("");
                        Kontagent.CustomEvent("Delete_Clicked", "Favorites", 1);
                    }
                }
            }
            // The base handler runs after the deletion for every popup.
            base.OnMessagePopupHiddenCompleted(sender, e);
        }
    }


}
