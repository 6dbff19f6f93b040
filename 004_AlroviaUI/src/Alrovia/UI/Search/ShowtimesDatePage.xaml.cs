/*
 * Builds a week of showtime dates for the current cinema and lets the user pick one. The pick is
 * written back to POIShowsViewModel before the page returns. ShowtimeDateViewModel creates seven
 * ShowtimeItem rows and marks the previously chosen DateIndex in blue; the page binds to it, and
 * tapping a row stores both the index and the displayed text.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Alrovia.UI.Application;

namespace Alrovia.UI.Search
{
    class ShowtimeItem
    {
        public string Date { get; set; }
        public Brush TextBrush { set; get; }

        public ShowtimeItem()
        {
            // Rows start in the phone background brush; only the previously selected row is
            // recolored.
            this.TextBrush = System.Windows.Application.Current.Resources["PhoneBackgroundBrush"] as Brush;
        }
    }
    /// <summary>
    /// view model
    /// </summary>
    class ShowtimeDateViewModel : ViewModel
    {
        private string _cinemaName;
        private string _today;
        public ObservableCollection<ShowtimeItem> ShowtimeDateList { get; set; }
        public string CinemaName
        {
            set
            {
                _cinemaName = value;
                this.OnPropertyChanged("CinemaName");
            }
            get
            {
                return _cinemaName;
            }
        }

        public string Today
        {
            set
            {
                _today = value;
                this.OnPropertyChanged("Today");
            }
            get
            {
                return _today;
            }
        }

        public ShowtimeDateViewModel()
        {
            // POIModel.Current and its CurrentPOI must be set before the view model is created.
            this.CinemaName = POIModel.Current.CurrentPOI.POI.Name;
            this.InitDateList();
        }
        /// <summary>
        /// Initialize the list ,according to the format "today,tomorrow, weekday" 
        /// </summary>
        public void InitDateList()
        {
            // Dates use en-US formatting regardless of device culture, and each call rebuilds the
            // list starting from today.
            ShowtimeDateList = new ObservableCollection<ShowtimeItem>();
            CultureInfo culture = new CultureInfo("en-US");
            DateTime temp = DateTime.Today;
            //Today
            ShowtimeItem itemToday = new ShowtimeItem();
            // The "M" format gives month and day, so the first two rows read as a localized Today
            // or Tomorrow label, a comma, then month and day.
            itemToday.Date = StringResource.GetString("IDS_TODAY") + ", " + string.Format(culture, "{0:M}", temp);
            ShowtimeDateList.Add(itemToday);
            temp = temp.AddDays(1);
            //Tomorrow
            string sTomorrow = StringResource.GetString("IDS_TOMORROW") + ", " + string.Format(culture, "{0:M}", temp);
            ShowtimeItem itemTomorrow = new ShowtimeItem();
            itemTomorrow.Date = sTomorrow;
            ShowtimeDateList.Add(itemTomorrow);
            TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
            // Five more days follow tomorrow, giving seven rows in all, at indices 0 to 6.
            for (int i = 0; i < 5; i++)
            {
                temp = temp + oneDay;
                string dateStr = temp.GetDateTimeFormats('D', culture)[0].ToString();
                ShowtimeItem item=new ShowtimeItem();
                if (dateStr.LastIndexOf(',') >= 0)
                {
                    // The en-US long date has the form weekday, month day, year, so cutting at the
                    // last comma drops the year. If no comma is found, Date stays unset.
                    item.Date =dateStr.Substring(0, dateStr.LastIndexOf(','));
                }
                ShowtimeDateList.Add(item); 
            }
            int index=POIShowsViewModel.Current.DateIndex;
            // A stored index outside 0 to 6 leaves every row unhighlighted.
            if (index >= 0 && index < ShowtimeDateList.Count)
            {
                ShowtimeDateList[index].TextBrush = System.Windows.Application.Current.Resources["locSelectedTextBlueBrush"] as Brush;
            }
        }
    }

    public partial class ShowtimesDatePage : AlroviaPhonePage
    {
        ShowtimeDateViewModel _viewModel=null;

        public ShowtimesDatePage()
        {
            this.InitializeComponent();
            //resource string init
            this.ShowTimeTxb.Text = StringResource.GetString("IDS_SEARCH_SHOWTIMESDATE");

            _viewModel = new ShowtimeDateViewModel();
            //view model init
            this.DataContext = _viewModel;
            this.Loaded += ShowtimesDatePage_Loaded;
        }
        void ShowtimesDatePage_Loaded(object sender, RoutedEventArgs e)
        {
            // Each time the page loads, the first row is selected, whatever the stored DateIndex;
            // that index only drives the highlight.
            this.ShowtimesListBox.SelectedIndex=0;
        }
        private void OnShowtimesListBox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            var selectedItem = (this.ShowtimesListBox.SelectedItem as ShowtimeItem);
            if (null != selectedItem)
            {
                // Index and text are stored together in the shared POIShowsViewModel before
                // GoBack, so the previous page finds both when it returns.
                POIShowsViewModel.Current.DateIndex = this.ShowtimesListBox.SelectedIndex;
                POIShowsViewModel.Current.MovieDate = _viewModel.ShowtimeDateList[this.ShowtimesListBox.SelectedIndex].Date;
                this.NavigationService.GoBack();
            }
        }
    }
}
