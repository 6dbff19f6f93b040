/*
 * Maps a SortbyOption to the bound best-match and distance flags and back; each flag setter also
 * overwrites SortType.
 */
using System.Windows.Controls;
using Alrovia.Service.Search;
using Alrovia.UI.Application;

namespace Alrovia.UI.Search
{
    class SortOptionsViewModel : ViewModel
    {
        private bool _sortByBestMatch;
        public SortbyOption SortType { set; get; }
        public bool SortByBestMatch
        {
            // SortType becomes BestMatch on any assignment, including false.
            set
            {
                _sortByBestMatch = value;
                this.SortType = SortbyOption.BestMatch;
                this.OnPropertyChanged("SortByBestMatch");
            }
            get
            {
                return _sortByBestMatch;
            }
        }
        private bool _sortbyDistance;
        public bool SortbyDistance
        {
            set
            {
                _sortbyDistance = value;
                this.SortType = SortbyOption.Distance;
                this.OnPropertyChanged("SortbyDistance");
            }
            get
            {
                return _sortbyDistance;
            }
        }

        public SortOptionsViewModel(SortbyOption sortby = SortbyOption.Distance)
        {
            this.SortByBestMatch = false;
            this.SortbyDistance = false;
            // Assigned after the flags are cleared, because clearing them through their setters
            // had set SortType to Distance.
            this.SortType = sortby;
            switch (this.SortType)
            {
                case SortbyOption.Distance:
                    this.SortbyDistance = true;
                    break;
                case SortbyOption.BestMatch:
                    this.SortByBestMatch = true;
                    break;
                // Any other value, Rating included, checks the distance flag, whose setter turns
                // SortType into Distance; for example, sortby Rating ends with SortType Distance.
                default:     //distance is default
                    this.SortbyDistance = true;
                    break;

            }
        }
    }
}
