/*
 * Shows the selected POI's main description as HTML in the Main pivot item of the POI details
 * pivot, and moves between pivot items on horizontal flicks. On load, the page navigates the
 * MainInfo browser control to a body tag coloured with the app's secondary background colour, and
 * then to the tag plus the description when there is one. POIMainInfoViewModel reads the
 * description from POIModel.Current.CurrentPOI when it is constructed, so a POI must already be
 * selected. It sizes the content area from the screen size and the fixed heights in
 * SearchUIElement.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Alrovia.Service.Logging;
using Alrovia.Service.User;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Search;
using Alrovia.UI.Search;
using Alrovia.Foundation;
using Alrovia.UI.Application;

namespace Alrovia.UI.Search
{
    public partial class POIMainInfoPage : PivotItem
    {
        POIMainInfoViewModel _viewModel = null;
        String _defaultinfo;

        public POIMainInfoPage()
        {
            InitializeComponent();
            _viewModel =  new POIMainInfoViewModel();
            this.DataContext = _viewModel  ;
            this.Header = _viewModel ;

            _defaultinfo = "<body bgcolor=\"#{0}\"/>";
            // The colour resource's text has its first three characters removed. For a Color,
            // whose text is #AARRGGBB, that leaves the six RGB hex digits that the bgcolor
            // attribute takes.
            _defaultinfo = string.Format(_defaultinfo, System.Windows.Application.Current.Resources["locSecondaryBackgroundColor"].ToString().Remove(0, 3));
            this.Loaded += POIMainInfoPage_Loaded;
        }

        void POIMainInfoPage_Loaded(object sender, RoutedEventArgs e)
        {
            MainInfo.NavigateToString(_defaultinfo);
            // The description is placed after the body tag so it appears on the same background.
            if(_viewModel.MainDescription != null && _viewModel.MainDescription.Length > 0)  
            {
                string str = _defaultinfo + _viewModel.MainDescription;
                MainInfo.NavigateToString(str);
            }
        }

        private void OnGestureListener_Flick(object sender, FlickGestureEventArgs e)
        {
            Pivot pivot = this.Parent as Pivot;
            if (pivot != null && e.Direction == System.Windows.Controls.Orientation.Horizontal)
            {
                // A flick with negative horizontal velocity advances to the next item only when
                // the pivot has more than two items. Any other horizontal flick jumps back to the
                // first item.
                if (e.HorizontalVelocity < 0)
                {
                    if (pivot.Items.Count > 2)
                    {
                        pivot.SelectedIndex++;
                    }
                }
                else
                {
                    pivot.SelectedIndex = 0;
                }
            }
        }
    }

    public class POIMainInfoViewModel: ViewModel
    {
        public double MainGridHeight
        {
             get
             {
                 return _mainGridHeight;
             }
             set
             {
                 _mainGridHeight = value;
                 OnPropertyChanged("MainGridHeight");
             }
        }
        private string _headerTitle;

        public string HeaderTitle
        {
            get { return _headerTitle; }
            set { _headerTitle = value;
                OnPropertyChanged("HeaderTitle");
            }
        }
        private double _mainDescriptionWidth;
        private string _mainDescription;
        private double _mainGridHeight;

        public string MainDescription
        {
            get { return _mainDescription; }
            set
            {
                _mainDescription = value;
                OnPropertyChanged("MainDescription");
            }
        }

        public double MainDescriptionWidth
        {
            get { return _mainDescriptionWidth; }
            set {
                _mainDescriptionWidth = value;
                OnPropertyChanged("MainDescriptionWidth");
            }
        }

        public POIMainInfoViewModel()
        {
            Initializedata();
        }

        void Initializedata()
        {
            // Height left under the map, address info, pivot header and application bar: on an
            // 800-pixel-high screen, 800 - 108 - 75 - 130 - 70 = 417.
            MainGridHeight = System.Windows.Application.Current.Host.Content.ActualHeight - SearchUIElement.MAPHEIGHT - SearchUIElement.ADDRESSINFOHEIGHT - SearchUIElement.PIVOTHEADERHEIGHT - SearchUIElement.APPLICATIONBARHEIGHT;
            HeaderTitle = StringResource.GetString("IDS_MAIN");
            MainDescriptionWidth = System.Windows.Application.Current.Host.Content.ActualWidth -50;

            // Requires a selected POI whose Detail is a POIDetail.
            POIDetail poi = POIModel.Current.CurrentPOI.POI.Detail as POIDetail;
            MainDescription = poi.Main.Description;
        }
    }
}
