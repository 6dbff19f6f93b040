/*
 * Serves the page that asks the user to rate the application, exposing text, an image path and
 * brushes as bindable properties. Each setter stores its value and then raises a change
 * notification so that bound views refresh. The constructor fills every property once, from
 * application-wide brush resources and the localized string table. It picks the feedback wording
 * and the foreground brush by checking the application's variant flags in a fixed order.
 */
namespace Alrovia.UI.Home
{
    /// <summary>
    /// OnPropertyChanged, which every setter calls, comes from the ViewModel base class.
    /// </summary>
    class RatingMeViewModel : Alrovia.UI.Application.ViewModel
    {
        #region define bindable variable
        private string _applicationName;

        public string ApplicationName
        {
            get
            {
                return _applicationName;
            }
            set
            {
                _applicationName = value;
                // Each setter passes its property name as a string literal. A renamed property
                // needs its literal renamed too, or views bound to it stop updating.
                OnPropertyChanged("ApplicationName");
            }
        }

        private string _title;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _rateImageSource;

        public string RateImageSource
        {
            get
            {
                return _rateImageSource;
            }
            set
            {
                _rateImageSource = value;
                OnPropertyChanged("RateImageSource");
            }
        }


        private string _rateUs;

        public string RateUs
        {
            get
            {
                return _rateUs;
            }
            set
            {
                _rateUs = value;
                OnPropertyChanged("RateUs");
            }
        }

        private string _needsImprovement;

        public string NeedsImprovement
        {
            get
            {
                return _needsImprovement;
            }
            set
            {
                _needsImprovement = value;
                OnPropertyChanged("NeedsImprovement");
            }
        }


        private string _tellUsHow;

        public string TellUsHow
        {
            get
            {
                return _tellUsHow;
            }
            set
            {
                _tellUsHow = value;
                OnPropertyChanged("TellUsHow");
            }
        }

        private string _maybeLater;

        public string MaybeLater
        {
            get
            {
                return _maybeLater;
            }
            set
            {
                _maybeLater = value;
                OnPropertyChanged("MaybeLater");
            }
        }

        /// <summary>
        /// The three brush properties can end up null when the constructor's resource lookup does
        /// not yield a SolidColorBrush.
        /// </summary>
        private System.Windows.Media.Brush _pageBackground;

        public System.Windows.Media.Brush PageBackground
        {
            get
            {
                return _pageBackground;
            }
            set
            {
                _pageBackground = value;
                OnPropertyChanged("PageBackground");
            }
        }


        private System.Windows.Media.Brush _pageForeground;

        public System.Windows.Media.Brush PageForeground
        {
            get
            {
                return _pageForeground;
            }
            set
            {
                _pageForeground = value;
                OnPropertyChanged("PageForeground");
            }
        }

        private System.Windows.Media.Brush _maybeLaterBrush;

        public System.Windows.Media.Brush MaybeLaterBrush
        {
            get
            {
                return _maybeLaterBrush;
            }
            set
            {
                _maybeLaterBrush = value;
                OnPropertyChanged("MaybeLaterBrush");
            }
        }

        #endregion

        public RatingMeViewModel()
        {
            
            // The "as" cast gives null rather than throwing when the resource found under this key
            // is not a SolidColorBrush.
            PageBackground = System.Windows.Application.Current.Resources["locRatingMeBackgroundBrush"] as System.Windows.Media.SolidColorBrush;
            // This default foreground stays in place when none of the variant flags below is set.
            PageForeground = System.Windows.Application.Current.Resources["PhoneBackgroundBrush"] as System.Windows.Media.SolidColorBrush;
            MaybeLaterBrush = System.Windows.Application.Current.Resources["locRatingMeNoThanksBrush"] as System.Windows.Media.SolidColorBrush;

            // Writing the backing field skips OnPropertyChanged, so no notification is raised for
            // this value. The name is stored uppercased, for example "Maps" becomes "MAPS".
            _applicationName = Alrovia.UI.Application.AlroviaApplication.Current.ApplicationName.ToUpper();
            Title = StringResource.GetString("IDS_RATE_AND_REVIEW");

            // The image is kept as a path string rather than a loaded image object.
            RateImageSource = "/Assets/Images/rate_image.png";


            RateUs = StringResource.GetString("IDS_RATE_US");

            // The flags are tested in order, and only the first true one takes effect: an
            // application with both IsATTNav and IsScout gets the ATT strings. When no flag is
            // true, NeedsImprovement and TellUsHow are never assigned and stay null.
            if (Alrovia.UI.Application.AlroviaApplication.Current.IsATTNav)
            {
                PageForeground = System.Windows.Application.Current.Resources["PhoneBackgroundBrush"] as System.Windows.Media.SolidColorBrush;
                NeedsImprovement = StringResource.GetString("IDS_NEEDS_IMPROVEMENT_ATT");
                TellUsHow = StringResource.GetString("IDS_TELL_US_HOW_ATT");
            }
            else if (Alrovia.UI.Application.AlroviaApplication.Current.IsScout)
            {
                // Scout is the only branch that switches the foreground to PhoneForegroundBrush.
                // The ATT and YND branches reassign the same brush that was already set as the
                // default.
                PageForeground = System.Windows.Application.Current.Resources["PhoneForegroundBrush"] as System.Windows.Media.SolidColorBrush;
                NeedsImprovement = StringResource.GetString("IDS_NEEDS_IMPROVEMENT_SCOUT");
                TellUsHow = StringResource.GetString("IDS_TELL_US_HOW_SCOUT");
            }
            else if (Alrovia.UI.Application.AlroviaApplication.Current.IsYND)
            {
                PageForeground = System.Windows.Application.Current.Resources["PhoneBackgroundBrush"] as System.Windows.Media.SolidColorBrush;
                NeedsImprovement = StringResource.GetString("IDS_NEEDS_IMPROVEMENT_YND");
                TellUsHow = StringResource.GetString("IDS_TELL_US_HOW_YND");
            }

            // This text is set after the variant checks and does not depend on which branch ran.
            MaybeLater = StringResource.GetString("IDS_MAYBE_LATER");


        }
    }
}
