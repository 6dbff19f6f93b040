/*
 * Shows the car icon choices in a list and loads them once the page is loaded. As the list
 * selection changes, it keeps exactly one item marked as selected, and it saves the items through
 * the view model when the back key is pressed.
 */
#region

using System.Windows;
using System.Windows.Controls;
using Alrovia.UI.Application;

#endregion

namespace Alrovia.UI.Settings
{
    /// <summary>
    /// Settings car icon selection page
    /// </summary>
    public partial class SettingsCarIconPage : AlroviaPhonePage
    {
        #region private attribute

        private CarIconViewModel _viewModel;

        #endregion private attribute

        #region Constructors and Destructor

        public SettingsCarIconPage()
        {
            InitializeComponent();

            this._viewModel = new CarIconViewModel();

            this.DataContext = this._viewModel;
            Loaded += CarIconPage_Loaded;
            TitleTextBlock.Text = StringResource.GetString("IDS_SETTINGS_UPPER");
            HeaderTextBlock.Text = StringResource.GetString("IDS_CAR_ICONS").ToLower();
        }

        private void CarIconPage_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            this._viewModel.LoadCarIconItems();
        }
        #endregion

        #region Events Handler
        /// <summary>
        /// Every item is cleared first, then the one at the list's SelectedIndex is marked, so the
        /// ItemSelected flags match the current selection.
        /// </summary>
        private void OnListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (var item in _viewModel.CarIconListItems)
            {
                item.ItemSelected = false;
            }
            _viewModel.CarIconListItems[CarIconList.SelectedIndex].ItemSelected = true;
        }
        #endregion

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Saving happens before the base call and only on the back key; leaving the page any
            // other way does not save here.
            _viewModel.SaveCarIconItems();
            base.OnBackKeyPress(e);
        }
    }
}
