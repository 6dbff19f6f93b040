 /*
  * Holds the display state of one action entry: a title, an image source string, a page Uri, a
  * share-count string and the visibility of that count. Each setter stores the value and then
  * raises a property-changed notification under the property's name, so any bound view refreshes.
  */
 using System;
using System.Windows;

using Alrovia.UI.Application;

namespace Alrovia.UI.Addressing
{
    public class AcActionItem : ViewModel
    {
        private string _title = string.Empty;
        private string _imageSource = string.Empty;
        /// <summary>
        /// Starts null, so a reader gets no page Uri until a caller assigns one.
        /// </summary>
        private Uri _nextPageUri = null;
        /// <summary>
        /// Starts Collapsed, so the share count stays hidden until a caller sets it to Visible.
        /// </summary>
        private Visibility _shareNumberVisible = Visibility.Collapsed;
        private string _shareCount = string.Empty;

        #region Properties
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                // The string passed must match the property name exactly, or bindings on Title
                // will not refresh.
                OnPropertyChanged("Title");
            }
        }

        public string ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                _imageSource = value;
                OnPropertyChanged("ImageSource");
            }
        }

        public Uri NextPageUri
        {
            get
            {
                return _nextPageUri;
            }
            set
            {
                _nextPageUri = value;
                OnPropertyChanged("NextPageUri");
            }
        }

        public Visibility ShareNumberVisible
        {
            get
            {
                return _shareNumberVisible;
            }
            set
            {
                _shareNumberVisible = value;
                OnPropertyChanged("ShareNumberVisible");
            }
        }

        public string ShareCount
        {
            get
            {
                return _shareCount;
            }
            set
            {
                _shareCount = value;
                OnPropertyChanged("ShareCount");
            }
        }
        #endregion
    }
}
