/*
 * A sort-order picker with best-match, rating and distance options. Each checked handler records
 * the choice in SortOptionsViewModel and then raises SortOptionsChoosed, and GetSortType reads the
 * recorded choice back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Alrovia.Service.Search;
using Alrovia.UI.Application;

namespace Alrovia.UI.Search
{
    public partial class SortOptionsControl : UserControl
    {
        SortOptionsViewModel _viewModel=null;
        /// <summary>
        /// A plain delegate property rather than an event, so assigning it replaces any previous
        /// handler.
        /// </summary>
        public EventHandler SortOptionsChoosed { set; get; }
        public SortOptionsControl()
        {
            InitializeComponent();
            this.InitSortOptionsText();
            _viewModel = new SortOptionsViewModel();
            this.DataContext = _viewModel;
        }
        /// <summary>
        /// Preselects sortBy through the view model, whose flags the bound controls show.
        /// </summary>
        public SortOptionsControl(SortbyOption sortBy)
        {
            InitializeComponent();
            this.InitSortOptionsText();
            _viewModel = new SortOptionsViewModel(sortBy);
            this.DataContext = _viewModel;

        }
        private void InitSortOptionsText()
        {
            this.SortTxb.Text = StringResource.GetString("IDS_SEARCHRESULTTSORT");
            this.SortByBm.Content = StringResource.GetString("IDS_BESTMATCH");
            this.SortByRat.Content = StringResource.GetString("IDS_RATING");
            this.SortByDis.Content = StringResource.GetString("IDS_DISTANCE");
        }
        public SortbyOption GetSortType()
        {
            return _viewModel.SortType;
        }
        private void SortByDis_Checked(object sender, RoutedEventArgs e)
        {
            
            _viewModel.SortType = SortbyOption.Distance;
            // The control itself is passed as sender with null event args; subscribers read the
            // choice with GetSortType.
            this.SortPOIOptionsSelected(this, null);
        }

        private void SortByRat_Checked(object sender, RoutedEventArgs e)
        {
            _viewModel.SortType = SortbyOption.Rating;
            this.SortPOIOptionsSelected(this, null); 
        }

        private void SortByBm_Checked(object sender, RoutedEventArgs e)
        {
            _viewModel.SortType = SortbyOption.BestMatch;
            this.SortPOIOptionsSelected(this, null); 
        }
        /// <summary>
        /// Trigger select event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SortPOIOptionsSelected(Object sender, System.EventArgs e)
        {
            // With no subscriber, the selection is still recorded but nobody is notified.
            if (null != SortOptionsChoosed)
            {
                SortOptionsChoosed(sender, e);
            }
        }
    }
}
