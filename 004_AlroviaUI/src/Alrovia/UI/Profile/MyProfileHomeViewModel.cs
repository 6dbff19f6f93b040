/*
 * Defines the tappable profile entries and the view model that lists them. Initialize builds a new
 * collection of four entries in display order: account, settings, feedback and map download. Each
 * has a localized title, an icon path, a relative page URI and a width, and the collection is then
 * assigned to Items. HeaderTitle is looked up from string resources each time it is read.
 */
#region

using System;
using System.Collections.ObjectModel;
using Microsoft.Phone.Info;
using Alrovia.Foundation;
using Alrovia.UI.Application;

#endregion

namespace Alrovia.UI.Profile
{
    public class MyProfileHomeActionItem : ViewModel
    {
        public string Title { get; set; }

        public string ImageSource { get; set; }

        public Uri NextPageUri { get; set; }
        public int ItemWidth { get; set; }
    }

    internal class MyProfileHomeViewModel : ViewModel
    {
        #region Public Properties
        /// <summary>
        /// Null until Initialize runs; each call replaces the whole collection rather than
        /// appending to it.
        /// </summary>
        public ObservableCollection<MyProfileHomeActionItem> Items { get; set; }
        public string HeaderTitle { get { return StringResource.GetString("IDS_MY_PROFILE"); } }
        #endregion


        public void Initialize()
        {
            ObservableCollection<MyProfileHomeActionItem> items = new ObservableCollection<MyProfileHomeActionItem>();
            items.Add(new MyProfileHomeActionItem
                {
                    Title = StringResource.GetString("IDS_ACCOUNT"),
                    ImageSource = "/Assets/Images/profileIcons/account.png",
                    NextPageUri = new Uri(PageUri.ScoutAccountDetailPage, UriKind.Relative),
                    ItemWidth = 112,
                });

            items.Add(new MyProfileHomeActionItem
                {
                    Title = StringResource.GetString("IDS_SETTINGS"),
                    ImageSource = "/Assets/Images/profileIcons/settings.png",
                    NextPageUri = new Uri(PageUri.SettingsPage, UriKind.Relative),
                    ItemWidth = 112
                });

            items.Add(new MyProfileHomeActionItem
                {
                    Title = StringResource.GetString("IDS_FEEDBACK"),
                    ImageSource = "/Assets/Images/profileIcons/feedback.png",
                    NextPageUri = new Uri(PageUri.FeedbackPage, UriKind.Relative),
                    ItemWidth = 112,
                }); 

            // The map download entry gets width 360 against 112 for the other three. The page's
            // tap handler logs no custom event for it, only for the first three.
            items.Add(new MyProfileHomeActionItem
                {
                    Title = StringResource.GetString("IDS_DOWNLOAD_MAPS"),
                    ImageSource = "/Assets/Images/profileIcons/mapdownload.png",
                    NextPageUri = new Uri(PageUri.MapDownloadMainPage, UriKind.Relative),
                    ItemWidth = 360
                });


            // Assigned only after all four entries are added; the setter raises no change
            // notification, so bindings are set after this call.
            this.Items = items;
        }
    }
}
