/*
 * Code-behind for a pivot item that lists deals: its constructor creates a POIDealViewModel and
 * uses it both as the data context and as the header object. DealInfo is the per-deal record the
 * view model fills for binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Alrovia.UI.Application;
using System.Windows.Media.Imaging;
using Alrovia.Service.Search;
using System.Windows.Resources;

namespace Alrovia.UI.Search
{
    public partial class POIDealPage : PivotItem
    {
        private POIDealViewModel _viewModel;
        public POIDealPage()
        {
            InitializeComponent();

            this._viewModel = new POIDealViewModel();
            this.DataContext = this._viewModel;
            // The header is set to the view model object itself rather than to a string.
            this.Header = this._viewModel;
        }
    }

    /// <summary>
    /// A bindable row for one deal; DealImage stays null and Width and Height stay 0 when the deal
    /// carries no image.
    /// </summary>
    public class DealInfo
    {
        public bool IsHasDealName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public BitmapImage DealImage { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
