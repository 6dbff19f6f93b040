/*
 * View model for the landing screen that exposes the application name and a logo image as bindable
 * properties. Each setter raises a change notification, so bound views update when LoadContentInfo
 * fills both values.
 */
using System.Windows.Media.Imaging;
using KontagentLib;
using Microsoft.Phone.Info;
using System.IO.IsolatedStorage;
using Alrovia.Service;
using Alrovia.Service.Logging;

namespace Alrovia.UI.Application
{
    public class LandingViewModel : ViewModel
    {
        BitmapImage _logo = null;
        public BitmapImage Logo
        {
            get
            {
                return _logo;
            }
            set
            {
                _logo = value;
                OnPropertyChanged("Logo");
            }
        }

        private string _title = null;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public void LoadContentInfo()
        {
            Title = AlroviaApplication.Current.ApplicationName;
            // The logo is fetched by file name through CdnResourceManager.
            Logo = CdnResourceManager.GetImage("Logo.png");
        }
    }
}
