/*
 * Shows device diagnostics. The constructor sets the localized row labels and header, creates a
 * DiagnosticToolsViewModel as the binding source, then fills it through UpdateData. Dispose passes
 * disposal on to the view model, which releases its location watcher.
 */
using Alrovia.UI.Application;

namespace Alrovia.UI.About
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Alrovia.Foundation.Locationing;
    using Alrovia.Foundation.Network;
    using Alrovia.Service.User;

    public partial class DiagnosticToolsPage : AlroviaPhonePage, IDisposable
    {
        private DiagnosticToolsViewModel _viewModel;

        public DiagnosticToolsPage()
        {
            InitializeComponent();

            this.PhoneNoTxb.Text = StringResource.GetString("IDS_PHONE_NUMBER");
            this.ServicePlanTxb.Text = StringResource.GetString("IDS_SERVICE_PLAN_CODE");
            this.GPSStatusTxb.Text = StringResource.GetString("IDS_GPS_STATUS");
            this.NetworkStatusTxb.Text = StringResource.GetString("IDS_NETWORK_STATUS");
            this.LocationTxb.Text = StringResource.GetString("IDS_LOCATION_PERMISSION");
            this.DataRoamingTxb.Text = StringResource.GetString("IDS_DATA_ROAMING_STATUS");
            this.AirPlaneModeTxb.Text = StringResource.GetString("IDS_AIRPLANE_MODE");
            this.DataServiceTxb.Text = StringResource.GetString("IDS_DATA_SERVICE");
            this.BetteryTxb.Text = StringResource.GetString("IDS_BATTERY_LEVEL");

            this.TitleTextBlock.Text = StringResource.GetString("IDS_SETTINGS_UPPER");
            this.HeaderTextBlock.Text = StringResource.GetString("IDS_SETTINGS_DIAGNOSTIC").ToLower();

            this._viewModel = new DiagnosticToolsViewModel();
            // The binding source is set before UpdateData so that the values filled in afterwards
            // reach the page through change notifications.
            this.DataContext = this._viewModel;

            this.UpdateData();
        }

        /// <summary>
        /// Re-reads every value by calling Initialize again; each call also starts a new location
        /// watcher in the view model.
        /// </summary>
        public void UpdateData()
        {
            this._viewModel.Initialize();
        }

        public void Dispose()
        {
            // This guard makes Dispose do nothing if no view model was created.
            if (this._viewModel != null)
            {
                this._viewModel.Dispose();
            }
        }
    }
}
