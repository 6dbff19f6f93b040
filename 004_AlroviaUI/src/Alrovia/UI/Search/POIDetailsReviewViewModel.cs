/*
 * Backs the ratings tab of a point-of-interest detail page. The constructor reads the current
 * POI's reviews, keeping one Yelp review and one TripAdvisor review and skipping Alrovia reviews.
 * For each review found it fills a link, a review-count text and five star-icon paths, and it
 * collapses the section of any provider without a review. The Report methods send usage logs
 * through MISLogService for providers whose section is visible. All of them share one _mislogInfo
 * built from the POI identity and search transaction id.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;

using Alrovia.Service.Search;
using Alrovia.UI.Application;
using Alrovia.Service.Logging;

namespace Alrovia.UI.Search
{
    class POIDetailsReviewViewModel : ViewModel
    {
        private string _headerTitle;

        private string _yelp;
        private List<string> _yelpStarList;
        private List<string> _tripAdvisorStarList;
        private string _yelpreviewcount;
        private Visibility _yelpVisible;
        private Visibility _advisorVisible;

        private string _fullYelpLink;

        private string _tripAdvisor;
        private string _tripAdvisorReviewcount;

        private double _yelpButtonWidth;

        private POIDetailReview _yelpReview;
        private POIDetailReview _tripAdvisorReview;
        /// <summary>
        /// Shared log payload; each Report call may change its ReviewType, and the value stays as
        /// last set for later calls.
        /// </summary>
        private POIReviewMislogInfo _mislogInfo;

        public List<string> YelpStarIcons
        {
            get
            {
                return _yelpStarList;
            }
            set
            {
                _yelpStarList = value;
                OnPropertyChanged("YelpStarIcons");
            }
        }

        public List<string> TripAdvisorStarIcons
        {
            get
            {
                return _tripAdvisorStarList;
            }
            set
            {
                _tripAdvisorStarList = value;
                OnPropertyChanged("TripAdvisorStarIcons");
            }
        }

        public string HeaderTitle
        {
            get { return _headerTitle; }
            set
            {
                _headerTitle = value;
                OnPropertyChanged("HeaderTitle");
            }
        }

        public string Yelp
        {
            get { return _yelp; }
            set
            {
                _yelp = value;
                OnPropertyChanged("Yelp");
            }
        }

        public string YelpReviewCount
        {
            get { return _yelpreviewcount; }
            set
            {
                _yelpreviewcount = value;
                OnPropertyChanged("YelpReviewCount");
            }
        }

        public Visibility YelpVisible
        {
            get { return _yelpVisible; }
            set
            {
                _yelpVisible = value;
                OnPropertyChanged("YelpVisible");
            }
        }

        public Visibility AdvisorVisible
        {
            get { return _advisorVisible; }
            set
            {
                _advisorVisible = value;
                OnPropertyChanged("AdvisorVisible");
            }
        }

        public string FullYelpLink
        {
            get { return _fullYelpLink; }
            set
            {
                // Setting the link raises no change notification, unlike the other properties
                // here.
                _fullYelpLink = value;
            }
        }

        public string TripAdvisor
        {
            get { return _tripAdvisor; }
            set
            {
                _tripAdvisor = value;
                OnPropertyChanged("TripAdvisor");
            }
        }

        public string TripAdvisorLink
        {
            get;
            set;
        }

        public string TDReviewCount
        {
            get { return _tripAdvisorReviewcount; }
            set
            {
                _tripAdvisorReviewcount = value;
                OnPropertyChanged("TDReviewCount");
            }
        }

        public double YelpButtonWidth
        {
            get { return _yelpButtonWidth; }
            set
            {
                _yelpButtonWidth = value;
                OnPropertyChanged("YelpButtonWidth");
            }
        }

        private double _advisorBtnWidth;
        public double AdvisorBtnWidth
        {
            get { return _advisorBtnWidth; }
            set
            {
                _advisorBtnWidth = value;
                OnPropertyChanged("AdvisorBtnWidth");
            }
        }

        public POIDetailsReviewViewModel()
        {
            HeaderTitle = StringResource.GetString("IDS_RATINGS");
            TripAdvisor = "Trip Advisor";
            Yelp = StringResource.GetString("IDS_SEARCH_YELP");

            LoadReviewInfos();
            // Built after LoadReviewInfos, from the same current POI, and reused by every Report
            // method.
            _mislogInfo = new POIReviewMislogInfo() { POIId = POIModel.Current.CurrentPOI.POI.Identity, TransactionId = POIModel.Current.SearchTransactionId };
        }

        private void LoadReviewInfos()
        {
            POIDetail poiDetail = POIModel.Current.CurrentPOI.POI.Detail as POIDetail;

            // If a provider appears more than once, the last review of that provider wins.
            foreach (POIDetailReview review in poiDetail.Reviews)
            {
                switch (review.Provider)
                {
                    case POIReviewProvider.Alrovia:
                        break;
                    case POIReviewProvider.TripAdvisor:
                        _tripAdvisorReview = review;
                        break;
                    case POIReviewProvider.Yelp:
                        _yelpReview = review;
                        break;
                }
            }

            if (_yelpReview != null)
            {
                YelpVisible = Visibility.Visible;
                FullYelpLink = _yelpReview.Url;
                // The count is joined with a localized word, e.g. 12 becomes "12 " plus the text
                // for IDS_SEARCH_REVIEWS.
                YelpReviewCount = _yelpReview.ReviewCount + " " + StringResource.GetString("IDS_SEARCH_REVIEWS");
                YelpStarIcons = GetRatingStarList(_yelpReview.AverageRating);

            }
            else
            {
                YelpVisible = Visibility.Collapsed;
            }

            if (_tripAdvisorReview != null)
            {
                AdvisorVisible = Visibility.Visible;
                TripAdvisorLink = _tripAdvisorReview.Url;
                TDReviewCount = _tripAdvisorReview.ReviewCount + " " + StringResource.GetString("IDS_SEARCH_REVIEWS");
                // false selects the TripAdvisor icon set instead of the default Yelp one.
                TripAdvisorStarIcons = GetRatingStarList(_tripAdvisorReview.AverageRating, false);
            }
            else
            {
                AdvisorVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Always yields five icons. Each position compares the remaining value with 5 and then
        /// subtracts 10: above 5 gives a full star, above 0 up to 5 a half star, and 0 or less an
        /// empty star. A rating of 35 goes 35, 25, 15, 5, -5, which gives three full stars, one
        /// half star and one empty star; 40 gives four full stars and one empty star.
        /// </summary>
        private List<string> GetRatingStarList(double rating, bool isYelp = true)
        {
            List<string> list = new List<string>();
            double flag = rating;
            for (int i = 0; i < 5; i++)
            {
                if (flag > 5)
                {
                    list.Add(isYelp?"/Assets/Images/SearchIcons/yelp_star_red.png":"/Assets/Images/SearchIcons/trip_advisor_star_focused.png");
                }
                else if (flag > 0 && flag <= 5)
                {
                    list.Add(isYelp?"/Assets/Images/SearchIcons/yelp_star_half.png":"/Assets/Images/SearchIcons/trip_advisor_star_half.png");
                }
                else
                {
                    list.Add(isYelp?"/Assets/Images/SearchIcons/yelp_star_grey.png":"/Assets/Images/SearchIcons/trip_advisor_star_unfocused.png");
                }
                flag -= 10;
            }
            return list;
        }

        internal void ReportTabReviewMislog()
        {
            // Logs one tab event per visible provider. With both visible, TripAdvisor is logged
            // first and Yelp last, so the shared ReviewType ends as Yelp.
            if (AdvisorVisible == Visibility.Visible)
            {
                _mislogInfo.ReviewType = ReviewType.TripAdvisor;
                MISLogService.ReportPOIReview(MISLogType.MISLogTypePOIReviewTab, _mislogInfo);
            }

            if (YelpVisible == Visibility.Visible)
            {
                _mislogInfo.ReviewType = ReviewType.Yelp;
                MISLogService.ReportPOIReview(MISLogType.MISLogTypePOIReviewTab, _mislogInfo);
            }
        }

        internal void ReportClickReviewMislog(ReviewType reviewType)
        {
            // Records the clicked provider in the shared payload, so later reports keep this
            // ReviewType until another method changes it.
            _mislogInfo.ReviewType = reviewType;
            MISLogService.ReportPOIReview(MISLogType.MISLogTypePOIReviewClick, _mislogInfo);
        }

        internal void ReportReviewAvailableMislog()
        {
            // Logs one availability event per visible provider without setting ReviewType, so each
            // event carries whatever ReviewType the payload last held.
            if (AdvisorVisible == Visibility.Visible)
            {
                MISLogService.ReportPOIReview(MISLogType.MISLogTypePOIReviewAvailable, _mislogInfo);
            }

            if (YelpVisible == Visibility.Visible)
            {
                MISLogService.ReportPOIReview(MISLogType.MISLogTypePOIReviewAvailable, _mislogInfo);
            }
        }
    }
}
