/*
 * Shows the subscription confirmation after a purchase. Whether the user taps OK or presses Back,
 * it first marks the session successful, turns on the bought traffic feature and removes two
 * back-stack entries, so the return skips past them.
 */
using Microsoft.Phone.Controls;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Navigation;
using Alrovia.Service.Map;
using Alrovia.UI.Application;

namespace Alrovia.UI.Purchase
{
    public partial class SubscriptionConfirmPage : AlroviaPhonePage
    {
        private MapControl _mapCtrl = null;

        public SubscriptionConfirmPage()
        {
            InitializeComponent();
            ApplicationTitle.Text = AlroviaApplication.Current.ApplicationName.ToUpper();
            PageTitle.Text = StringResource.GetString("IDS_PURCHASE_CONFIRMATION");
            OKBtn.Content = StringResource.GetString("IDS_OK_LOWCASE");

            string confirmInfo = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_CONFIRMATION_INFO");
            ConfirmationInfo.Text = string.Format(confirmInfo, Alrovia.UI.Application.AlroviaApplication.Current.ApplicationName.ToUpper());

            // Used only by OnPurchaseSuccess to switch on the purchased traffic layers.
            this._mapCtrl = new MapControl();
        }

        public void OnOKBtn_Click(object sender, System.EventArgs e)
        {
            this.OnPurchaseSuccess();
            this.NavigationService.GoBack();
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            this.OnPurchaseSuccess();
            base.OnBackKeyPress(e);
        }  

        /// <summary>
        /// Runs before navigating back in both exits, so removing the two entries takes effect on
        /// that same navigation.
        /// </summary>
        private void OnPurchaseSuccess()
        {
            this.NavigationService.RemoveBackEntry();
            this.NavigationService.RemoveBackEntry();
               
            string type = string.Empty;
            if (PurchaseSession.Current != null)
            {
                PurchaseSession.Current.PurchaseSuccess = true;
                type = PurchaseSession.Current.Type;
                // Type is matched against localized resource text, so it must hold the same
                // strings PurchaseType uses; any other type sets only PurchaseSuccess.
                if (StringResource.GetString("IDS_PURCHASE_TRAFFIC_CAMERAS") == type)
                {
                    this._mapCtrl.IsTrafficCameraEnabled = true; 
                    return;
                }
                else if (StringResource.GetString("IDS_PURCHASE_REAL_TIME_TRAFFIC") == type)
                {
                    this._mapCtrl.IsTrafficEnabled = true;
                }
            }          
        }
    }
}
