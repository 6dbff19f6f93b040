/*
 * Builds the bindable deal list for the current POI in its constructor. It reads the deals from
 * POIModel.Current.CurrentPOI's detail and turns each one into a DealInfo, decoding any image
 * bytes into a bitmap scaled to 80 percent. It also sets a localized header title.
 */
using System.Text;
using System.Windows;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Alrovia.Service.Search;
using Alrovia.UI.Application;
using Alrovia.Service;

namespace Alrovia.UI.Search
{
    class POIDealViewModel : ViewModel
    {
        private string _headerTitle;
        public ObservableCollection<DealInfo> DealInfoItems { get; set; }
        public string HeaderTitle
        {
            get
            {
                return _headerTitle;
            }

            set
            {
                _headerTitle = value;
                OnPropertyChanged("HeaderTitle");
            }
        }
        
        public POIDealViewModel()
        {
            this.HeaderTitle = StringResource.GetString("IDS_DEALS");
            // Expects a current POI to be selected and its Detail to be a POIDetail, because
            // detail is dereferenced without a check.
            POIDetail detail = POIModel.Current.CurrentPOI.POI.Detail as POIDetail;
            DealInfoItems = new ObservableCollection<DealInfo>();
            DealInfo dealInfo;
            foreach (POIDetailDeal deal in detail.Deal)
            {
                dealInfo = new DealInfo();
                dealInfo.Name = deal.Name;
                // Lets the view hide the name line for deals whose name is null or empty.
                dealInfo.IsHasDealName = !string.IsNullOrEmpty(dealInfo.Name);
                dealInfo.Description = deal.Description;
                // Deals without an image keep DealImage null and a 0 by 0 size.
                if (deal.HasImage())
                {
                    MemoryStream ms = new MemoryStream(deal.Image);
                    BitmapImage image = new BitmapImage();
                    image.SetSource(ms);
                    dealInfo.DealImage = image;
                    // The display size is 80 percent of the pixel size, so a 200 by 100 image is
                    // shown at 160 by 80.
                    dealInfo.Width = image.PixelWidth * 0.8;
                    dealInfo.Height = image.PixelHeight * 0.8;
                }
                 DealInfoItems.Add(dealInfo);
            }
            
        }
    }
}
