/*
 * Holds the state of one purchase flow in a static Current shared by the purchase pages, which
 * read the chosen item, price, codes and billing source and set PurchaseSuccess.
 */
using System;
using Alrovia.Service.Map;
using System.Windows.Navigation;

namespace Alrovia.UI.Purchase
{
    public class PurchaseSession
    {
        public static PurchaseSession Current { get; set; }

		public String Type { get; set; }

		public String SelectItem { get; set; }

		public String SelectPrice { get; set; }

        public String OffCode { get; set; }

        public String SocCode { get; set; }

        public String BillingSourceType { get; set; }

		public bool PurchaseSuccess { get; set; }

        public NavigationService NavigationService { get; set; }

        /// <summary>
        /// SocCode and BillingSourceType are not set here and stay null until assigned.
        /// </summary>
        public PurchaseSession()
        {
			Type = string.Empty;
			SelectItem = string.Empty;
			SelectPrice = string.Empty;
            OffCode = string.Empty;
			PurchaseSuccess = false;

        }

		/// <summary>
		/// NavigationService must be assigned before this is called.
		/// </summary>
		public void ShowUpsellPage()
        {
			this.NavigationService.Navigate(new Uri(PageUri.UpsellPage, UriKind.Relative));
        }        
    }
}
