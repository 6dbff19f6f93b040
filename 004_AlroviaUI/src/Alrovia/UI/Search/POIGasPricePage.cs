/*
 * Pivot item for gas prices that creates a POIGasPriceViewModel, which reads the current place's
 * prices while being built, and uses it as both DataContext and Header.
 */
using KontagentLib;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using Microsoft.Phone.Controls;
using Alrovia.Service.Search;
using Alrovia.Service.User;
using Alrovia.UI.Application;

namespace Alrovia.UI.Search
{
    public partial class POIGasPricePage : PivotItem
    {
        POIGasPriceViewModel _viewModel;
        public POIGasPricePage()
        {
            InitializeComponent();
            _viewModel = new POIGasPriceViewModel();
            this.DataContext=_viewModel;
            this.Header = _viewModel;
        }

    }
}
