/*
 * Holds the terms page's bindable title, terms name and terms text, plus the terms and privacy
 * links. LoadTermsInfo picks strings by build flavor, checking ATT Nav, then Scout, then YND. If
 * no flag is set, TermsName and TermsInfo keep their earlier values, which are null at first.
 * Title, TermsName and TermsInfo raise change notifications; the two URI properties do not, and
 * the page reads them directly when a link is tapped.
 */
using System;
using Alrovia.Foundation;
using Alrovia.Service;

namespace Alrovia.UI.Application
{
    public class TermsViewModel : ViewModel
    {
        private string _title = null;
        private string _termsName = null;
        private string _termsInfo = null;

        public string Title
        {
            get { return _title; }
            set { this._title = value; base.OnPropertyChanged("Title"); }
        }

        public string TermsName
        {
            get { return _termsName; }
            set { this._termsName = value; base.OnPropertyChanged("TermsName"); }
        }

        public string TermsInfo
        {
            get { return _termsInfo; }
            set { this._termsInfo = value; base.OnPropertyChanged("TermsInfo"); }
        }

        public string TermsUri { get; set; }

        public string PrivacyPolicyUri { get; set; }

        public void LoadTermsInfo()
        {
            // For example, an application name "Nav" becomes the title "NAV".
            Title = AlroviaApplication.Current.ApplicationName.ToUpper();

            if (AlroviaApplication.Current.IsATTNav)
            {
                // Lowercasing the capitalized resource gives an inline name for the terms link.
                TermsName = StringResource.GetString("IDS_MESSAGE_LOGIN_TERMS_OF_SERVICE_CAPITAL").ToLower();
                TermsInfo = StringResource.GetString("IDS_MESSAGE_LOGIN_TERMS_INFO_ATT");
            }
            else if (AlroviaApplication.Current.IsScout)
            {
                TermsName = StringResource.GetString("IDS_TERMS_AND_CONDITIONS").ToLower();
                TermsInfo = StringResource.GetString("IDS_MESSAGE_LOGIN_TERMS_INFO_SCOUT");
            }
            else if (AlroviaApplication.Current.IsYND)
            {
                TermsName = StringResource.GetString("IDS_MESSAGE_LOGIN_TERMS_OF_SERVICE_CAPITAL").ToLower();
                TermsInfo = StringResource.GetString("IDS_MESSAGE_LOGIN_TERMS_INFO_USCC");
            }

            GetTermsUri();
            GetPrivacyPolicyUri();
        }

        /// <summary>
        /// TermsUri is set only when the service URL is non-empty. Otherwise it keeps its earlier
        /// value, which is null at first, and the terms link opens nothing.
        /// </summary>
        private void GetTermsUri()
        {
            if (AlroviaService.TermsAndConditionsUrl != null && AlroviaService.TermsAndConditionsUrl.Length > 0)
            {
                TermsUri = AlroviaService.TermsAndConditionsUrl;
            }
        }

        private void GetPrivacyPolicyUri()
        {
            // A non-empty service URL takes priority over the per-flavor defaults below.
            if (AlroviaService.PrivacyPolicyUrl != null && AlroviaService.PrivacyPolicyUrl.Length > 0)
            {
                PrivacyPolicyUri = AlroviaService.PrivacyPolicyUrl;
            }
            else
            {
                // The fallback follows the same flavor order as LoadTermsInfo. If no flag is set,
                // PrivacyPolicyUri stays unchanged.
                if (AlroviaApplication.Current.IsATTNav)
                {
                    PrivacyPolicyUri = StringResource.GetString("IDS_DEFAULT_PRIVACY_LINK_ATT");
                }
                else if (AlroviaApplication.Current.IsScout)
                {
                    PrivacyPolicyUri = StringResource.GetString("IDS_DEFAULT_PRIVACY_LINK_SCOUT");
                }
                else if (AlroviaApplication.Current.IsYND)
                {
                    PrivacyPolicyUri = StringResource.GetString("IDS_DEFAULT_PRIVACY_LINK_YND");
                }
                
            }
        }
    }

}
