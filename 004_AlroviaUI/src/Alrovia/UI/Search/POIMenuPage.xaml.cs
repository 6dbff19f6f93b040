/*
 * Shows the selected POI's menu as text and an optional image in the Menu pivot item, using the
 * view model as both data context and header. POIMenuViewModel reads the menu from
 * POIModel.Current.CurrentPOI when it is constructed and hides the text when it is empty. It
 * decodes the image bytes into a bitmap and takes its size from the bitmap's own pixel dimensions.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Media.Imaging;
using Alrovia.Service.Logging;
using Alrovia.Service.User;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Search;
using Alrovia.Foundation;
using System.IO;
using Alrovia.UI.Application;

namespace Alrovia.UI.Search
{
    public partial class POIMenuPage : PivotItem
    {
        POIMenuViewModel _viewModel = null;

        public POIMenuPage()
        {
            InitializeComponent();
            _viewModel = new POIMenuViewModel();
            this.DataContext = _viewModel;
            this.Header = _viewModel ;
        }
    }

    class POIMenuViewModel : ViewModel
    {

        private string _menuText;

        private string _headerTitle;

        public string HeaderTitle
        {
            get { return _headerTitle; }
            set
            {
                _headerTitle = value;
                OnPropertyChanged("HeaderTitle");
            }
        }

        public string MenuText
        {
            get { return _menuText; }
            set
            {
                _menuText = value;
                OnPropertyChanged("MenuText");
            }
        }

        private BitmapImage _menuImage;

        public BitmapImage MenuImage
        {
            get { return _menuImage; }
            set
            {
                _menuImage = value;
                OnPropertyChanged("MenuImage");
            }
        }

        private double _width;

        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                OnPropertyChanged("Width");
            }
        }

        private double _height;

        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                OnPropertyChanged("Height");
            }
        }

        private Visibility _menuTextVisible;

        public Visibility MenuTextVisible
        {
            get { return _menuTextVisible; }
            set
            {
                _menuTextVisible = value;
                OnPropertyChanged("MenuTextVisible");
            }
        }

        public POIMenuViewModel()
        {
            Initializedata();
        }

        private void Initializedata()
        {
            HeaderTitle = StringResource.GetString("IDS_MENU");

            // Requires a selected POI whose Detail is a POIDetail with a Menu.
            POIDetail poi = POIModel.Current.CurrentPOI.POI.Detail as POIDetail;
            MenuText = poi.Menu.MenuText;
            // Null or empty text collapses the text element.
            MenuTextVisible = string.IsNullOrEmpty(MenuText) ? Visibility.Collapsed : Visibility.Visible;
            // Without image bytes, MenuImage stays null and Width and Height stay 0.
            if (poi.Menu.MenuImage != null)
            {
                // The byte array is decoded through a memory stream. Width and Height then take
                // the decoded image's pixel size, so bound elements can size themselves to the
                // image.
                MemoryStream ms = new MemoryStream(poi.Menu.MenuImage);
                MenuImage = new BitmapImage();
                MenuImage.SetSource(ms);
                Width = MenuImage.PixelWidth;
                Height = MenuImage.PixelHeight;
            }
        }
    }
}
