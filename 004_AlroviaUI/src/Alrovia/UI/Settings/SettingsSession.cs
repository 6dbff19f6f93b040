/*
 * Holds the state of one settings navigation in a static Current instance. That state is the entry
 * point (FromType), the destination (ToType), a preference id and completion callbacks. Each GoTo
 * method first records its values on the session. It then navigates whichever PhoneApplicationPage
 * the root frame is showing to a fixed page URI.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;

namespace Alrovia.UI.Settings
{
    public class SettingsSession
    {
        /// <summary>
        /// Not assigned anywhere in this class; callers set it before using it.
        /// </summary>
        public static SettingsSession Current { get; set; }
        public SettingsFromType FromType { get; set; }
        public SettingsToType ToType { get; set; }

        public int PreferenceId { get; set; }

        public bool IsLockScreenPinToStart { get; set; }

        /// <summary>
        /// Stored for the account creation and login flows; this class only keeps these callbacks
        /// and never invokes them.
        /// </summary>
        public EventHandler CreateAnAccountCompleted { get; set; }
        public EventHandler LoginWithEmailOrPtnCompleted { get; set; }

        /// <summary>
        /// A new session defaults to having been opened from Settings with no destination page.
        /// </summary>
        public SettingsSession()
        {
            FromType = SettingsFromType.Settings;
            ToType = SettingsToType.None;
        }

        /// <summary>
        /// The route and voice entry points differ only in the PreferenceId they store before the
        /// same settings item page is opened.
        /// </summary>
        public void GoToRouteSettingsPage()
        {
            FromType = SettingsFromType.Navigation;
            PreferenceId = 10004;
            GoToNextPage();
        }

        public void GoToVoiceSettingsPage()
        {
            FromType = SettingsFromType.Navigation;
            PreferenceId = 4;
            GoToNextPage();
        }
		
		/// <summary>
		/// The lockscreen entry opens the group item page instead of the single item page used by
		/// the route and voice entries.
		/// </summary>
		public void GoToLockscreenPage()
        {
            FromType = SettingsFromType.Lockscreen;
            PreferenceId = 20208;
            GoToGroupItemPage();
        }

        public void GoToNextPage()
        {
            // Navigation goes through the page the root frame is showing right now. The casts
            // expect the root visual to be a PhoneApplicationFrame holding a PhoneApplicationPage.
            PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            PhoneApplicationPage page = frame.Content as PhoneApplicationPage;
            page.NavigationService.Navigate(new Uri(PageUri.SettingsItemPage, UriKind.Relative));
        }

        public void GoToCreateAnAccountPage()
        {
            ToType = SettingsToType.CreateAnAccount;
            PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            PhoneApplicationPage page = frame.Content as PhoneApplicationPage;
            page.NavigationService.Navigate(new Uri(PageUri.ScoutCreateAccountPage, UriKind.Relative));
        }

        public void GoToGroupItemPage()
        {
            PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            PhoneApplicationPage page = frame.Content as PhoneApplicationPage;
            page.NavigationService.Navigate(new Uri(PageUri.SettingsGroupItemPage, UriKind.Relative));
        }

        /// <summary>
        /// Both login variants open the same login page; only ToType tells them apart.
        /// </summary>
        public void GoToLoginWithEmailOrPtnPage(bool isLoginWithEmailOnly)
        {
            if(isLoginWithEmailOnly){
                ToType = SettingsToType.LoginWithEmailOnly;
            }else{
                ToType = SettingsToType.LoginWithEmailOrPTN;
            }
            PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            PhoneApplicationPage page = frame.Content as PhoneApplicationPage;
            page.NavigationService.Navigate(new Uri(PageUri.ScoutLoginPage, UriKind.Relative));
        }
    }
}
