using System.Windows.Media;

using Alrovia.UI.Application;

namespace Alrovia.UI.Addressing
{
    /// <summary>
    /// One row of the recent places list: a recent or a received address.
    /// </summary>
    public class RecentPlaceItem : ViewModel
    {
        private string _name = string.Empty;
        private string _detail = string.Empty;
        private Brush _markViewedBrush = null;

        #region Properties
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Detail
        {
            get
            {
                return _detail;
            }
            set
            {
                _detail = value;
                OnPropertyChanged("Detail");
            }
        }

        /// <summary>
        /// Index of the item in the view model's RecentPlacesList
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Brush of the name: an unread received address is marked
        /// </summary>
        public Brush MarkViewedBrush
        {
            get
            {
                return _markViewedBrush;
            }
            set
            {
                _markViewedBrush = value;
                OnPropertyChanged("MarkViewedBrush");
            }
        }
        #endregion
    }
}
