/*
 * Holds the state behind the showtimes pivot item: header and date text, a no-info flag, a content
 * height and an observable list of movie rows. The page first calls DateChanged. It then fills the
 * private _movieList with GetMoviesFromDetail or GetMoviesAsync, and finally calls UpdateMovieList
 * to turn that list into MovieListItem rows. UpdateMovieList needs one of the loaders to have run,
 * since _movieList starts as null. Each new instance replaces the static Current.
 */
namespace Alrovia.UI.Search
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Globalization;
    using Service;
    using Service.Search;
    using Foundation.IO;
    using Alrovia.UI.Controls;
    using Alrovia.UI.Application;
    using Alrovia.UI.Settings;
    using System.Threading.Tasks;
using System.Text.RegularExpressions;

    internal class POIShowsViewModel : Alrovia.UI.Application.ViewModel
    {
        /// <summary>
        /// These fixed heights are subtracted from the host's content height to give
        /// ContentGridHeight.
        /// </summary>
        const int MAPHEIGHT = 108;
        const int ADDRESSINFOHEIGHT = 75;
        const int PIVOTHEADERHEIGHT = 80;
        const int APPLICATIONBARHEIGHT = 70;
        const int DATETIMETEXTHEIGHT = 100;
        const string TIME_SEPARATOR = " | ";

        string _headerTitle = string.Empty;
        public string HeaderTitle
        {
            get
            {
                return _headerTitle;
            }
            set
            {
                _headerTitle = value;
                OnPropertyChanged("HeaderTitle");
            }
        }

        string _movieDate = string.Empty;
        public string MovieDate
        {
            get
            {
                return _movieDate;
            }
            set
            {
                _movieDate = value;
                OnPropertyChanged("MovieDate");
            }
        }

        bool _isNoMoveInfo;
        public bool IsNoMoveInfo
        {
            get
            {
                return _isNoMoveInfo;
            }
            set
            {
                _isNoMoveInfo = value;
                OnPropertyChanged("IsNoMoveInfo");
            }
        }

        double _contentGridHeight;
        public double ContentGridHeight
        {
            get
            {
                return _contentGridHeight;
            }
            set
            {
                _contentGridHeight = value;
                OnPropertyChanged("ContentGridHeight");
            }
        }

        public int DateIndex
        {
            get;
            set;
        }

        public string DateString
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the date index last rendered by UpdateMovieList, with -1 meaning nothing rendered
        /// yet; DateChanged compares against it.
        /// </summary>
        int _lastDateIndex = -1;
        List<MovieItem> _movieList = null;

        public ObservableCollection<MovieListItem> MovieList
        {
            get;
            set;
        }

        public POIShowsViewModel()
        {
            InitializeData();
            POIShowsViewModel.Current = this;
        }

        void InitializeData()
        {
            // For a host height of 800: 800 - 108 - 75 - 80 - 70 - 100 = 367.
            ContentGridHeight = System.Windows.Application.Current.Host.Content.ActualHeight - MAPHEIGHT - ADDRESSINFOHEIGHT - PIVOTHEADERHEIGHT - APPLICATIONBARHEIGHT - DATETIMETEXTHEIGHT;
            HeaderTitle = StringResource.GetString("IDS_SHOWS");
            MovieDate = GetTodayDate();

            MovieList = new ObservableCollection<MovieListItem>();
        }

        public static POIShowsViewModel Current
        {
            get;
            set;
        }

        public bool DateChanged()
        {
            return !(_lastDateIndex == this.DateIndex);
        }

        public async Task GetMoviesAsync()
        {            
            POIDetail detail = POIModel.Current.CurrentPOI.POI.Detail as POIDetail;
            
            // DateIndex is an offset in days from today, so 2 requests the shows two days ahead.
            MovieResult result = await detail.LoadMovie(DateTime.Today.AddDays(this.DateIndex));
            _movieList = result.Result;
        }

        public void GetMoviesFromDetail()
        {
            POIDetail detail = POIModel.Current.CurrentPOI.POI.Detail as POIDetail;
            _movieList = detail.Movies;
        }

        public void UpdateMovieList()
        {
            // Recorded before the rows are built, because the first-unshown-time highlighting
            // below checks it for today's date.
            _lastDateIndex = this.DateIndex;          
            // MovieList is observable, so bound views see the clear and each later add; each row's
            // ShowTimeList is a plain List and is complete before the row is added.
            MovieList.Clear();           
            if (_movieList.Count > 0)
            {
                IsNoMoveInfo = false;
                foreach (MovieItem item in _movieList)
                {
                    MovieListItem movieItem = new MovieListItem();
                    movieItem.MovieName = item.Name;

                    foreach (string showItem in item.Showed)
                    {
                        MovieShowTimeItem showTimeItem = new MovieShowTimeItem();
                        // Each showed time carries its own trailing separator, so that adjacent
                        // entries read as one joined line.
                        showTimeItem.ShowTime = showItem + TIME_SEPARATOR;
                        showTimeItem.IsShowed = true;
                        showTimeItem.TextBrush = System.Windows.Application.Current.Resources["locListOneLineFontBrush"] as Brush;
                        movieItem.ShowTimeList.Add(showTimeItem);
                    }

                    // Unshown times are formatted by position. The first gets no separator, the
                    // second gets one on both sides, and the rest get a trailing one. With showed
                    // ["10:00"] and unshow ["13:00","15:00","17:00"], the entries are "10:00 | ",
                    // "13:00", " | 15:00 | " and "17:00 | ".
                    for (int j = 0; j < item.Unshow.Count; j++)
                    {
                        string unshowItem = item.Unshow[j];
                        MovieShowTimeItem showTimeItem = new MovieShowTimeItem();
                        showTimeItem.IsShowed = false;
                        showTimeItem.TextBrush = System.Windows.Application.Current.Resources["locListOneLineFontBrush"] as Brush;
                        if (j == 0)
                        {
                            showTimeItem.ShowTime = unshowItem;
                            // The first unshown time gets the blue brush only when rendering date
                            // index 0.
                            if (_lastDateIndex == 0)
                            {
                                showTimeItem.TextBrush = System.Windows.Application.Current.Resources["locSelectedTextBlueBrush"] as Brush;
                            }                            
                        }
                        else if (j == 1)
                        {
                            showTimeItem.ShowTime = TIME_SEPARATOR + unshowItem + TIME_SEPARATOR;
                        }
                        else
                        {
                            showTimeItem.ShowTime = unshowItem + TIME_SEPARATOR;
                        }
                        movieItem.ShowTimeList.Add(showTimeItem);
                    }

                    // Removes the separator from the end of the row's last entry, so the example
                    // above ends in "17:00". The regex is anchored to the end, so an entry without
                    // a trailing separator is left unchanged.
                    if (movieItem.ShowTimeList.Count > 0)
                    {
                        var lastShowItem = movieItem.ShowTimeList.Last();
                        var regex = new Regex(" \\| $");
                        lastShowItem.ShowTime = regex.Replace(lastShowItem.ShowTime, string.Empty);
                    }

                    MovieList.Add(movieItem);
                }
            }
            else
            {
                // An empty _movieList leaves MovieList empty after the clear and sets the no-info
                // flag for the view.
                IsNoMoveInfo = true;
            }

             // Logs the number of show-time entries for each rebuilt row.
             foreach(var item in MovieList)
             {
                 ClientLog.GetInstance().AddLog(string.Format("time list count = {0}", item.ShowTimeList.Count));
             }
           
        }

        /// <summary>
        /// The day is always formatted with the en-US month-day pattern, giving the month name and
        /// day number after the localized "today" string and a comma.
        /// </summary>
        string GetTodayDate()
        {
            CultureInfo culture = new CultureInfo("en-US");
            string todayString = StringResource.GetString("IDS_TODAY") + ", " + string.Format(culture, "{0:M}", System.DateTime.Now);
            return todayString;
        }
    }

    /// <summary>
    /// One row per movie; UpdateMovieList never changes TextBrush from its PhoneBackgroundBrush
    /// default.
    /// </summary>
    internal class MovieListItem
    {
        public string MovieName { get; set; }
        public List<MovieShowTimeItem> ShowTimeList { get; set; }
        public Brush TextBrush { get; set; }

        public MovieListItem()
        {
            MovieName = string.Empty;
            ShowTimeList = new List<MovieShowTimeItem>();
            TextBrush = System.Windows.Application.Current.Resources["PhoneBackgroundBrush"] as Brush;
        }
    }

    /// <summary>
    /// One time entry; ShowTime already contains any separator text it needs, and UpdateMovieList
    /// sets TextBrush for each entry it builds.
    /// </summary>
    internal class MovieShowTimeItem
    {
        public string ShowTime{get; set; }
        public bool IsShowed{get; set; }
        public Brush TextBrush { get; set; }

        public MovieShowTimeItem()
        {
            ShowTime = string.Empty;
            IsShowed = false;
            TextBrush = System.Windows.Application.Current.Resources["PhoneBackgroundBrush"] as Brush;
        }
    }
}
