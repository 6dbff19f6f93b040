/*
 * Page that lists candidate addresses held by AddressSelectMediator.Current and passes the tapped
 * row to its view model. The view model is created in the constructor and bound as DataContext.
 * The list is rebuilt only on a new forward navigation. Pressing back, unless the base handler
 * cancels it, calls AddressSelectMediator.Last.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Alrovia.Service.Addressing;
using Alrovia.Service;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Logging;
using Alrovia.UI.Login;
using Alrovia.UI.Application;
using System.ComponentModel;
using System.Device.Location;

namespace Alrovia.UI.Addressing
{
    public partial class SelectOneAddressPage : AlroviaPhonePage
    {
        private SelectOneAddressViewModel _viewModel;

        public SelectOneAddressPage()
        {
            InitializeComponent();

            _viewModel = new SelectOneAddressViewModel();
            this.DataContext = _viewModel;
            PageName.Text = StringResource.GetString("IDS_DID_YOU_MEAN");
        }

        private void OnSelectOneAddr_Tap(object sender, GestureEventArgs e)
        {
            ListBox curListBox = sender as ListBox;
            if (curListBox != null)
            {
                // A negative index means no row is selected, so there is nothing to pick.
                if (curListBox.SelectedIndex >= 0)
                {
                    if (AddressSelectMediator.Current != null)
                    {
                        _viewModel.SelectOneAddr(curListBox.SelectedIndex);
                    }                                        
                    // Clearing the selection leaves no row highlighted, so a later tap on the same
                    // row gives a fresh SelectedIndex.
                    curListBox.SelectedItem = null;
                }
            }
        }

        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            // Returning to the page by back or forward keeps the rows already built, so
            // ItemsForSelection is read only once per new visit.
            if (e.NavigationMode == NavigationMode.New)
            {
                _viewModel.InitializeAddressInfo();
            }
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            // The base handler may cancel the key press. The mediator steps back only when the
            // press still goes through.
            if (!e.Cancel)
            {
                AddressSelectMediator.Last();
            }
        }
    }
}
