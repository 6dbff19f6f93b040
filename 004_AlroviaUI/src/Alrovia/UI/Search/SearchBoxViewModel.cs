/*
 * Keeps the bindable state of a search box and owns at most one one-box search popup at a time.
 * The _isOneBoxSearchShow flag is the shared guard. NavToOneBoxSearchView creates and shows a
 * popup only while the flag is false, UpdateSearchboxSuggestion forwards keywords only while it is
 * true, and CloseSearchBoxPopup closes the popup and clears the flag. ParentPage should be
 * assigned before the popup is opened, because it is handed to the popup's constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Alrovia.UI.Application;

namespace Alrovia.UI.Search
{
    public class SearchBoxViewModel : ViewModel
    {
        public AlroviaPhonePage ParentPage{ get; set; }
        string _searchNearAddress;
        Visibility _searchLocationVisiblity;
        bool _isOneBoxSearchShow;
        OneboxSearchPopUp _searchPopup;

        public string SearchNearAddress
        {
            set
            {
                _searchNearAddress = value;
                // Bound controls refresh only if this name matches the property name exactly, and
                // the same holds for SearchLocationVisiblity below, spelling included.
                this.OnPropertyChanged("SearchNearAddress");
            }
            get { return _searchNearAddress; }
        }

        public Visibility SearchLocationVisiblity
        {
            set
            {
                _searchLocationVisiblity = value;
                this.OnPropertyChanged("SearchLocationVisiblity");
            }
            get { return _searchLocationVisiblity; }
        }

        public bool IsOneBoxSearchShow
        {
            get
            {
                return _isOneBoxSearchShow;
            }
        }

        public SearchBoxViewModel()
        {
            ParentPage = null;
            _isOneBoxSearchShow = false;
        }

        public void NavToFavorite()
        {
            // Navigation goes through whichever page the root frame is currently showing, so the
            // root visual must be a PhoneApplicationFrame that hosts a PhoneApplicationPage.
            PhoneApplicationFrame frame1 = System.Windows.Application.Current.RootVisual as
                PhoneApplicationFrame;
            PhoneApplicationPage ccontant1 =
                frame1.Content as PhoneApplicationPage;
            ccontant1.NavigationService.Navigate(new Uri(PageUri.FavoritesPage,
                                                                      UriKind.Relative));
        }

        public void NavToChangeLocation()
        {
        }

        public void NavToOneBoxSearchView(string queryString = "")
        {
            // A second call while the popup is open does nothing and ignores its query string, so
            // UpdateSearchboxSuggestion is the way to change the keyword then.
            if (!_isOneBoxSearchShow)
            {
                _searchPopup = new OneboxSearchPopUp(ParentPage);
                _searchPopup.Show();
                _searchPopup.Opacity = 0.5;
                _isOneBoxSearchShow = true;
                // The default argument is an empty string, not null, so a call with no argument
                // still pushes an empty keyword to the popup.
                if (queryString != null)
                {
                    UpdateSearchboxSuggestion(queryString);
                }
            }
        }

        public void UpdateSearchboxSuggestion(string keyword)
        {
            if (_isOneBoxSearchShow)
            {
                _searchPopup.UpdateSearchboxSuggestion(keyword);
            }
        }

        public void CloseSearchBoxPopup()
        {
            if (_isOneBoxSearchShow)
            {
                _searchPopup.Close();
                _isOneBoxSearchShow = false;
            }
        }

        public void SendSearchQueryStringRequest(string queryString)
        {

        }
    }
}
