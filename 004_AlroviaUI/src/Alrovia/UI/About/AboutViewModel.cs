/*
 * Holds the strings bound by the about screen. Every display property raises a change notification
 * under its own name so bindings refresh, and LoadAboutContent fills them all in one pass from
 * localized resources and the service's product info. The terms address is taken from the service
 * only when it is non-empty, and the sources link is picked by which product flag the application
 * reports. The constructor loads nothing, so the page must call LoadAboutContent after creating
 * the view model.
 */
using Alrovia.UI.Application;

namespace Alrovia.UI.About
{
    using Alrovia.Service;

    class AboutViewModel : ViewModel
    {
        private string _appName;

        private string _appVersion;

        private string _mapProviderTitle;

        private string _mapProviderCopyright;

        private string _geographicalData;

        private string _movieListings;

        private string _cameraProvider;

        private string _bingTerms;

        private string _bingTermsLink;

        private string _otherDataSource;

        private string _otherDataSourceContent;

        private string _completeTerms;

        private string _fullTermsAndConditions;

        /// <summary>
        /// Has no setter, so it changes only inside LoadAboutContent; it stays null when none of
        /// the three product flags is set.
        /// </summary>
        private string sourcesLink;

        public string AboutContent { get; set; }

        /// <summary>
        /// Plain auto-property with no change notification; it keeps its previous value (null on a
        /// new instance) unless the service supplies a non-empty terms address.
        /// </summary>
        public string TermsUri { get; set; }

        /// <summary>
        /// Exposes the link chosen in LoadAboutContent; no change notification is raised for it.
        /// </summary>
        public string SourceLink
        {
            get
            {
                return this.sourcesLink;
            }
        }

        public string AppName
        {
            get
            {
                return this._appName;
            }
            set
            {
                this._appName = value;
                // The string passed must match the property name exactly, or bound controls will
                // not refresh; the other setters follow the same rule.
                this.OnPropertyChanged("AppName");
            }
        }

        public string AppVersion
        {
            get
            {
                return this._appVersion;
            }
            set
            {
                this._appVersion = value;
                this.OnPropertyChanged("AppVersion");
            }
        }

        public string MapProviderTitle
        {
            get
            {
                return this._mapProviderTitle;
            }
            set
            {
                this._mapProviderTitle = value;
                this.OnPropertyChanged("MapProviderTitle");
            }
        }

        public string MapProviderCopyright
        {
            get
            {
                return this._mapProviderCopyright;
            }
            set
            {
                this._mapProviderCopyright = value;
                this.OnPropertyChanged("MapProviderCopyright");
            }
        }

        public string GeographicalData
        {
            get
            {
                return this._geographicalData;
            }
            set
            {
                this._geographicalData = value;
                this.OnPropertyChanged("GeographicalData");
            }
        }

        public string MovieListings
        {
            get
            {
                return this._movieListings;
            }
            set
            {
                this._movieListings = value;
                this.OnPropertyChanged("MovieListings");
            }
        }

        public string CameraProvider
        {
            get
            {
                return this._cameraProvider;
            }
            set
            {
                this._cameraProvider = value;
                this.OnPropertyChanged("CameraProvider");
            }
        }

        public string BingTerms
        {
            get
            {
                return this._bingTerms;
            }
            set
            {
                this._bingTerms = value;
                this.OnPropertyChanged("BingTerms");
            }
        }

        public string BingTermsLink
        {
            get
            {
                return this._bingTermsLink;
            }
            set
            {
                this._bingTermsLink = value;
                this.OnPropertyChanged("BingTermsLink");
            }
        }

        public string OtherDataSource
        {
            get
            {
                return this._otherDataSource;
            }
            set
            {
                this._otherDataSource = value;
                this.OnPropertyChanged("OtherDataSource");
            }
        }

        public string OtherDataSourceContent
        {
            get
            {
                return this._otherDataSourceContent;
            }
            set
            {
                this._otherDataSourceContent = value;
                this.OnPropertyChanged("OtherDataSourceContent");
            }
        }

        public string CompleteTerms
        {
            get
            {
                return this._completeTerms;
            }
            set
            {
                this._completeTerms = value;
                this.OnPropertyChanged("CompleteTerms");
            }
        }

        public string FullTermsAndConditions
        {
            get
            {
                return this._fullTermsAndConditions;
            }
            set
            {
                this._fullTermsAndConditions = value;
                this.OnPropertyChanged("FullTermsAndConditions");
            }
        }

        public AboutViewModel()
        {
        }

        /// <summary>
        /// Sets each property through its setter, so every assignment raises a notification that
        /// the bound page picks up even though the DataContext was set beforehand.
        /// </summary>
        public void LoadAboutContent()
        {
            this.AppName = AlroviaApplication.Current.ApplicationName;

            // Joins the localized version label, the client version, a dot and the build number.
            // With a label of "Version ", client version "3.2" and build "417", the result is
            // "Version 3.2.417". No separator is added after the label, so any space must come
            // from the resource.
            this.AppVersion = StringResource.GetString("IDS_VERSION") +
                              AlroviaService.ProductInfo.ClientVersion + "." +
                              AlroviaService.ProductInfo.BuildNumber;

            this.MapProviderTitle = StringResource.GetString("IDS_MAP_PROVIDER_TITLE");
            this.MapProviderCopyright = string.Format(StringResource.GetString("IDS_MAPPROVIDER_COPYRIGHT"),
                AlroviaService.ProductInfo.CopyRight, AlroviaService.ProductInfo.MapProvider);
            this.GeographicalData = StringResource.GetString("IDS_GEOGRAPHICAL_DATA");
            this.MovieListings = StringResource.GetString("IDS_MOVIE_LISTINGS");
            this.CameraProvider = StringResource.GetString("IDS_CAMERA_PROVIDER");
            this.BingTerms = StringResource.GetString("IDS_BING_TERMS");
            // This link is a fixed literal rather than a resource, so it is the same in every
            // language.
            this.BingTermsLink = "http://go.microsoft.com/fwlink/?LinkId=21969";
            this.OtherDataSource = StringResource.GetString("IDS_OTHER_DATA_SOURCE");
            this.OtherDataSourceContent = StringResource.GetString("IDS_OTHER_DATA_SOURCE_CONTENT");
            // The application name fills placeholder 0 of the localized complete-terms text.
            this.CompleteTerms = string.Format(StringResource.GetString("IDS_COMPLETE_TERMS"),
                                               AlroviaApplication.Current.ApplicationName);
            this.FullTermsAndConditions = StringResource.GetString("IDS_FULL_TERMS_AND_CONDITIONS");

            // A null or empty service value leaves TermsUri untouched, so an empty address never
            // replaces an existing one.
            if (AlroviaService.AboutTermUrl != null && AlroviaService.AboutTermUrl.Length > 0)
            {
                this.TermsUri = AlroviaService.AboutTermUrl;
            }

            // The flags are checked in this order and the first true one wins, so if several are
            // set, the earlier branch decides the link.
            if (AlroviaApplication.Current.IsATTNav)
            {
                this.sourcesLink = "http://m.navapp.example/legal/carrier-a/about.html";
            }
            else if (AlroviaApplication.Current.IsScout)
            {
                this.sourcesLink = "http://m.navapp.example/legal/scout/about.html";
            }
            else if (AlroviaApplication.Current.IsYND)
            {
                this.sourcesLink = "http://m.navapp.example/legal/carrier-b/about.html";
            }
        }
    }
}
