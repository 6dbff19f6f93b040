using System;

namespace Alrovia.UI
{
    /// <summary>
    /// Holds the navigation target of every page as a static string. All values read null until
    /// Initialize runs, and the protected setters mean only this class or a subclass can change
    /// them.
    /// </summary>
    public class PageUri
    {
        /// <summary>
        /// Get or Set LandingPage uri
        /// </summary>
        public static string LandingPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set ScoutLoginPage uri
        /// </summary>
        public static string ScoutLoginPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set TermsPage uri
        /// </summary>
        public static string TermsPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set PrivacyPage uri
        /// </summary>
        public static string PrivacyPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set ScoutCreateAccountPage uri
        /// </summary>
        public static string ScoutCreateAccountPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set InputPtnPage uri
        /// </summary>
        public static string InputPtnPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set InputVerCode uri
        /// </summary>
        public static string InputVerCode
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set ScoutCarrierPage uri
        /// </summary>
        public static string ScoutCarrierPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set HomePage uri
        /// </summary>
        public static string HomePage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set TwoBoxAddressPage uri
        /// </summary>
        public static string TwoBoxPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SelectOneAddrPage uri
        /// </summary>
        public static string SelectOneAddrPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set FavoritesPage Uri
        /// </summary>
        public static string FavoritesPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set RecentsPage Uri
        /// </summary>
        public static string RecentsPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set AddessDetailedPage Uri
        /// </summary>
        public static string AddressDetailedPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set AirportPage Uri
        /// </summary>
        public static string AirportPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set AddrSelectPage Uri
        /// </summary>
        public static string AddrSelectPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set RoutePlanningPage Uri
        /// </summary>
        public static string RoutePlanningPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set DynamicNavigationPage Uri
        /// </summary>
        public static string DynamicNavigationPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set StaticDirectionPage Uri
        /// </summary>
        public static string StaticDirectionPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set RouteSettingPage Uri
        /// </summary>
        public static string RouteSettingPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set RouteSelectionPage Uri
        /// </summary>
        public static string RouteSelectionPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SummariesPage Uri
        /// </summary>
        public static string SummariesPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set TrafficDetailPage Uri
        /// </summary>
        public static string TrafficDetailPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set CategoryListpage Uri
        /// </summary>
        public static string CategoryListpage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set ScoutCategoryListPage Uri
        /// </summary>
        public static string ScoutCategoryListPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set POIListPage Uri
        /// </summary>
        public static string POIListPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set POIDetailsMainPage Uri
        /// </summary>
        public static string POIDetailsMainPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SearchAlongPage Uri
        /// </summary>
        public static string SearchAlongPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Target of the showtimes date page under Search; like the others it is only assigned in
        /// Initialize.
        /// </summary>
        public static string ShowtimesDatePage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Target of the commute alert page; reads null until Initialize has run.
        /// </summary>
        public static string CommuteAlertPage
        {
            get;
            protected set;
        }


        /// <summary>
        /// Points at CommuteFrequencyPage.xaml, whose file name differs from this property's name.
        /// </summary>
        public static string CommuteAlertFrequencyPage
        {
            get;
            protected set;
        }


        /// <summary>
        /// Get or Set CommuteReportPage Uri
        /// </summary>
        public static string CommuteReportPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Target of the commute traffic detail page; reads null until Initialize has run.
        /// </summary>
        public static string CommuteTrafficDetailPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set UpsellPage Uri
        /// </summary>
        public static string UpsellPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set PurchaseConfirmPage Uri
        /// </summary>
        public static string PurchaseConfirmPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SubscriptionConfirmPage Uri
        /// </summary>
        public static string SubscriptionConfirmPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SettingsPage Uri
        /// </summary>
        public static string SettingsPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SettingsItemPage Uri
        /// </summary>
        public static string SettingsItemPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SettingsGroupItemPage Uri
        /// </summary>
        public static string SettingsGroupItemPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SettingsProfileItemPage Uri
        /// </summary>
        public static string SettingsProfileItemPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SettingsCarIconPage Uri
        /// </summary>
        public static string SettingsCarIconPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set AboutPage Uri
        /// </summary>
        public static string AboutPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set FeedbackPage Uri
        /// </summary>
        public static string FeedbackPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set RatingMePage Uri
        /// </summary>
        public static string RatingMePage                   
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set FeedbackForRatingPage Uri
        /// </summary>
        public static string FeedbackForRatingPage                   
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SharePage Uri
        /// </summary>
        public static string SharePage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set MapDownloadPivotPage Uri
        /// </summary>
        public static string MapDownloadPivotPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set MapDownloadMainPage Uri
        /// </summary>
        public static string MapDownloadMainPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set UpgradePage Uri
        /// </summary>
        public static string UpgradePage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set ScoutAccountDetailPage Uri
        /// </summary>
        public static string ScoutAccountDetailPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SecretSettingsMainPage Uri,for internal test
        /// </summary>
        public static string SecretSettingsMainPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SecretServerEditPage Uri,for internal test
        /// </summary>
        public static string SecretServerEditPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set MainPage Uri
        /// </summary>
        public static string MainPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get or Set SpeedLimitsPage Uri
        /// </summary>
        public static string SpeedLimitsPage
        {
            get;
            protected set;
        }

        /// <summary>
        ///  Get or Set DiagnosticToolsPage Uri
        /// </summary>
        public static string DiagnosticToolsPage
        {
            get;
            protected set;
        }

         /// <summary>
        ///  Get or Set SupportInfoPage Uri
        /// </summary>
        public static string SupportInfoPage
        {
            get;
            protected set;
        }


        /// <summary>
        /// Must be called before any of these properties is used for navigation. Each call
        /// reassigns every shared page. The three app-specific pages are only assigned for ATT,
        /// Scout and YND.
        /// </summary>
        public static void Initialize(ApplicationCode appCode, TargetDevice target)
        {
            // LandingPage, HomePage and MainPage are the only values that vary by application. For
            // any other code they stay null on a first call, or keep the values from an earlier
            // call.
            if (appCode == ApplicationCode.ATT)
            {
                // ATT and YND share the same landing and home pages; only MainPage differs between
                // them.
                PageUri.LandingPage = @"/Alrovia.UI;component/Application/LandingPage.xaml";
                PageUri.HomePage = @"/Alrovia.UI;component/Home/HomePage.xaml";
                // MainPage lives in the application's own assembly, not in Alrovia.UI, so the
                // assembly name in this path has to match the one each app ships.
                PageUri.MainPage = @"/GallaTo;component/MainPage.xaml";
            }
            else if (appCode == ApplicationCode.Scout)
            {
                // Scout is the only code with its own landing and home pages, and its MainPage
                // comes from the Scout assembly.
                PageUri.LandingPage = @"/Alrovia.UI;component/Application/ScoutLandingPage.xaml";
                PageUri.HomePage = @"/Alrovia.UI;component/Home/ScoutHomePage.xaml";
                PageUri.MainPage = @"/Scout;component/MainPage.xaml";
            }
            else if (appCode == ApplicationCode.YND)
            {
                PageUri.LandingPage = @"/Alrovia.UI;component/Application/LandingPage.xaml";
                PageUri.HomePage = @"/Alrovia.UI;component/Home/HomePage.xaml";
                PageUri.MainPage = @"/YND;component/MainPage.xaml";
            }

            // Everything from here on is the same for every application code, including the Scout
            // login pages. Paths take the form "/AssemblyName;component/Folder/Page.xaml", naming
            // a XAML page compiled into that assembly. The folder and file name must match the
            // project layout, or the page cannot be found when navigated to.
            PageUri.ScoutLoginPage = @"/Alrovia.UI;component/Login/ScoutLoginPage.xaml";
            PageUri.ScoutCarrierPage = @"/Alrovia.UI;component/Login/ScoutCarrierPage.xaml";
            PageUri.TermsPage = @"/Alrovia.UI;component/Application/TermsPage.xaml";
            PageUri.PrivacyPage = @"/Alrovia.UI;component/Application/PrivacyPage.xaml";
            PageUri.ScoutCreateAccountPage = @"/Alrovia.UI;component/Login/ScoutCreateAccountPage.xaml";
            PageUri.InputPtnPage = @"/Alrovia.UI;component/Login/InputPtnPage.xaml";
            // The property name differs from the page file, which is InputVerificationCodePage.
            PageUri.InputVerCode = @"/Alrovia.UI;component/Login/InputVerificationCodePage.xaml";

            PageUri.TwoBoxPage = @"/Alrovia.UI;component/Addressing/TwoBoxAddressPage.xaml";
            PageUri.SelectOneAddrPage = @"/Alrovia.UI;component/Addressing/SelectOneAddressPage.xaml";
            PageUri.FavoritesPage = @"/Alrovia.UI;component/Addressing/FavoritesPage.xaml";
            PageUri.RecentsPage = @"/Alrovia.UI;component/Addressing/RecentsPage.xaml";
            PageUri.AirportPage = @"/Alrovia.UI;component/Addressing/AirportPage.xaml";
            PageUri.AddrSelectPage = @"/Alrovia.UI;component/Addressing/AddressSelectPage.xaml";
            PageUri.AddressDetailedPage = @"/Alrovia.UI;component/Addressing/AddressDetailedPage.xaml";

            PageUri.RoutePlanningPage = @"/Alrovia.UI;component/Navigation/RoutePlanningPage.xaml";
            PageUri.DynamicNavigationPage = @"/Alrovia.UI;component/Navigation/DynamicnavigationPage.xaml";
            PageUri.StaticDirectionPage = @"/Alrovia.UI;component/Navigation/StaticDirectionPage.xaml";
            PageUri.RouteSettingPage = @"/Alrovia.UI;component/Navigation/RouteSettingPage.xaml";
            PageUri.RouteSelectionPage = @"/Alrovia.UI;component/Navigation/RouteSelectionpage.xaml";

            PageUri.POIListPage = @"/Alrovia.UI;component/Search/POIListPage.xaml";

            PageUri.CommuteAlertPage = @"/Alrovia.UI;component/Commute/CommuteAlertPage.xaml";

            PageUri.CommuteAlertFrequencyPage = @"/Alrovia.UI;component/Commute/CommuteFrequencyPage.xaml";

            PageUri.CommuteReportPage = @"/Alrovia.UI;component/Commute/CommuteReportPage.xaml";

            PageUri.CommuteTrafficDetailPage = @"/Alrovia.UI;component/Commute/CommuteTrafficDetailPage.xaml";

            PageUri.UpsellPage = @"/Alrovia.UI;component/Purchase/UpsellPage.xaml";

            PageUri.PurchaseConfirmPage = @"/Alrovia.UI;component/Purchase/PurchaseConfirmPage.xaml";

            PageUri.SubscriptionConfirmPage = @"/Alrovia.UI;component/Purchase/SubscriptionConfirmPage.xaml";

            // SettingsPage opens the pivot page; there is no file named SettingsPage.
            PageUri.SettingsPage = @"/Alrovia.UI;component/Settings/SettingsPivotPage.xaml";
            PageUri.SettingsItemPage = @"/Alrovia.UI;component/Settings/SettingsItemPage.xaml";
            PageUri.SettingsGroupItemPage = @"/Alrovia.UI;component/Settings/SettingsGroupedItemPage.xaml";
            PageUri.SettingsProfileItemPage = @"/Alrovia.UI;component/Settings/SettingsProfileItemPage.xaml";
            PageUri.SettingsCarIconPage = @"/Alrovia.UI;component/Settings/SettingsCarIconPage.xaml";

            PageUri.POIDetailsMainPage = @"/Alrovia.UI;component/Search/POIDetailsMainPage.xaml";

            PageUri.SummariesPage = @"/Alrovia.UI;component/Navigation/SummariesPage.xaml";
            PageUri.TrafficDetailPage = @"/Alrovia.UI;component/Navigation/TrafficDetailPage.xaml";

            PageUri.FeedbackPage = @"/Alrovia.UI;component/Feedback/FeedbackPage.xaml";

            PageUri.RatingMePage = @"/Alrovia.UI;component/RatingMe/RatingMePage.xaml";

            PageUri.FeedbackForRatingPage = @"/Alrovia.UI;component/RatingMe/FeedbackForRatingPage.xaml";

            PageUri.SearchAlongPage = @"/Alrovia.UI;component/Search/SearchAlongPage.xaml";

            // This value is a format string. The {0} placeholder has to be filled, for example
            // with string.Format, before it is used as a navigation target, or the literal braces
            // end up in the query string.
            PageUri.UpgradePage = @"/Alrovia.UI;component/Application/UpgradePage.xaml?upgradetype={0}";

            PageUri.SharePage = @"/Alrovia.UI;component/Share/SharePage.xaml";

            PageUri.CategoryListpage = @"/Alrovia.UI;component/Search/CategoryListPage.xaml";

            PageUri.ScoutCategoryListPage = @"/Alrovia.UI;component/Search/ScoutCategoryListPage.xaml";

            PageUri.ShowtimesDatePage = @"/Alrovia.UI;component/Search/ShowtimesDatePage.xaml";

            PageUri.ScoutAccountDetailPage = @"/Alrovia.UI;component/Settings/ScoutAccountDetailPage.xaml";

            PageUri.MapDownloadPivotPage = @"/Alrovia.UI;component/Settings/MapDownloadPivotPage.xaml";

            PageUri.MapDownloadMainPage = @"/Alrovia.UI;component/Settings/MapDownloadMainPage.xaml";

            PageUri.SecretSettingsMainPage = @"/Alrovia.UI;component/Settings/Secret/SecretSettingsMainPage.xaml";

            PageUri.SecretServerEditPage = @"/Alrovia.UI;component/Settings/Secret/SecretServerEditPage.xaml";

            PageUri.SpeedLimitsPage = @"/Alrovia.UI;component/SpeedLimits/SpeedLimitsPage.xaml";

            PageUri.DiagnosticToolsPage = @"/Alrovia.UI;component/About/DiagnosticToolsPage.xaml";

            PageUri.SupportInfoPage = @"/Alrovia.UI;component/About/SupportInfoPage.xaml";

            PageUri.AboutPage = @"/Alrovia.UI;component/About/AboutPage.xaml";
        }
    }
}
