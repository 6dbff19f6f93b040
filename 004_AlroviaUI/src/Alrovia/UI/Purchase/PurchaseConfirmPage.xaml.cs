/*
 * Drives the purchase confirmation screen. It fills the terms text from PurchaseSession.Current.
 * On accept, it either sends the purchase request at once or first buys through the store and then
 * sends the request with the store receipt. IsMarketBilling is fixed in the constructor and picks
 * the path that the click and service handlers take. Store results pass through HandleStatusType
 * and SyncUpPurchase, and every request ends in SendPurchaseReq, which hands the view model's
 * result to AsyncOperationCompleted. The OnServiceSucceed and OnServiceErrorOccurred overrides
 * react to the outcome: they track revenue and navigate on success, or show an error popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.Service;
using Alrovia.UI.Controls;
using Alrovia.UI.Application;
using KontagentLib;

namespace Alrovia.UI.Purchase
{
    public partial class PurchaseConfirmPage : AlroviaPhonePage
    {
        private PurchaseConfirmViewModel _viewModel = null;

        private bool IsMarketBilling { get; set; }
        /// <summary>
        /// Billing source value that selects the store purchase path; OnLoadContent also compares
        /// BillingSourceType against it.
        /// </summary>
        private const string MARKET = "WINDOWS_MARKET";

        public PurchaseConfirmPage()
        {
            InitializeComponent();
            this._viewModel = new PurchaseConfirmViewModel();
            ApplicationTitle.Text = AlroviaApplication.Current.ApplicationName.ToUpper();
            PageTitle.Text = StringResource.GetString("IDS_PURCHASE_ACCEPT_AND_CONFIRM").ToLower();
            AcceptBtn.Content = StringResource.GetString("IDS_PURCHASE_ACCEPT_AND_CONFIRM");

            // Computed once when the page is built, so PurchaseSession.Current must already be set
            // by then; a "Free" item never takes the store path even when its source is the
            // market.
            this.IsMarketBilling = PurchaseSession.Current.BillingSourceType == MARKET && PurchaseSession.Current.SelectItem != "Free";
        }

        /// <summary>
        /// Non-market billing sends the purchase request with no receipt. Market billing needs the
        /// store listing loaded first, then buys the session's SocCode through a fresh
        /// StorePurchase.Current, which SyncUpPurchase, OnServiceSucceed and the error popup read
        /// later.
        /// </summary>
        public async void OnAcceptAndConfirmBtn_Click(object sender, EventArgs e)
        {
            if (this.IsMarketBilling == false)
            {
                this.SendPurchaseReq();
            }
            else
            {
                if (Alrovia.Service.StorePurchase.IAPListingInformation == null)
                {
                    this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_CANNOT_GET_PRODUCTLIST"));
                    return;
                }

                KontagentLib.Kontagent.CustomEvent("MarketplaceBilling_Purchase_Confirm_Clicked", "MarketplaceBilling", 1);

                // Replaces any earlier store purchase, so the receipt and the store report refer
                // to this attempt only.
                StorePurchase.Current = new StorePurchase();
                PurcahseStatusType result = await StorePurchase.Current.PurchaseOnStore(PurchaseSession.Current.SocCode);
                HandleStatusType(result);
            }
        }

        /// <summary>
        /// Only SaleOK continues to the server request; any status not listed here is ignored with
        /// no popup.
        /// </summary>
        private void HandleStatusType(PurcahseStatusType status)
        {
            if (status == PurcahseStatusType.SaleOK)
            {
                SyncUpPurchase();
            }
            else if (status == PurcahseStatusType.GetProductListFailed)
            {
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_CANNOT_GET_PRODUCTLIST"));
            }
            else if (status == PurcahseStatusType.PaymentFailed)
            {
                // Prefers the support email from the service and falls back to the localized one
                // when that is null or empty.
                string email = string.Empty;
                if (AlroviaService.SupportEmail != null && AlroviaService.SupportEmail.Length > 0)
                    email = AlroviaService.SupportEmail;
                else
                    email = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_SUPPORT_EMAIL");
                string errmsgInfo = string.Format(StringResource.GetString("IDS_ERROR_PURCHASE_WP0x001"), email);
                this.ShowMessagePopup(errmsgInfo);
            }
        }

        /// <summary>
        /// Acts only on a successful result: a store purchase is reported back to the store,
        /// revenue is tracked in cents, and the page moves on to the subscription confirmation.
        /// </summary>
        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            if (e.IsSuccessful)
            {
                if (IsMarketBilling && StorePurchase.Current != null)
                {
                    StorePurchase.Current.ReportToStore();
                }

                if (PurchaseSession.Current != null)
                { 
                    double price = 0.0;
                    // TryParse uses the current culture and leaves price at 0 on failure, so "0"
                    // is tracked. Example: "2.50" parses to 2.5, times 100 gives 250.0, sent as
                    // "250".
                    double.TryParse(PurchaseSession.Current.SelectPrice, out price);
                    price *= 100;
                    KontagentLib.Kontagent.RevenueTracking(((int)price).ToString(), null);
                }
                
                this.NavigationService.Navigate(new Uri(PageUri.SubscriptionConfirmPage, UriKind.Relative));
            }
        }

        /// <summary>
        /// With store billing the popup offers OK and Cancel, and OK resends the receipt through
        /// SyncUpPurchase while a store purchase exists; other billing just shows the error text.
        /// </summary>
        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            if (IsMarketBilling)
            {
                string email = string.Empty;
                if (AlroviaService.SupportEmail != null && AlroviaService.SupportEmail.Length > 0)
                    email = AlroviaService.SupportEmail;
                else
                    email = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_SUPPORT_EMAIL");
                string errmsgInfo = string.Format(StringResource.GetString("IDS_ERROR_PURCHASE_WP0x002"), email);
                this.ShowMessagePopup(errmsgInfo, StringResource.GetString("IDS_ERROR"), new CustomMessagePopupParams()
                {
                    ID = 3,
                    LeftButtonContent = StringResource.GetString("IDS_OK"),
                    RightButtonContent = StringResource.GetString("IDS_CANCEL"),                            
                    IsLeftButtonEnabled = true,
                    IsRightButtonEnabled = true,
                    IsFullScreen = false,
                    DismissedAction = (obj, args) =>
                    {
                        if (((DismissedEventArgs)args).Result == Microsoft.Phone.Controls.CustomMessageBoxResult.LeftButton && StorePurchase.Current!=null)
                        {
                            SyncUpPurchase();
                        }                        
                    }
                });                
            }
            else
            {
                string message = string.Empty;
                // Prefers the error message, then the id; if both are empty the popup text stays
                // empty.
                if (e.Error.Message != string.Empty)
                    message = e.Error.Message;
                else if(e.Error.Id != string.Empty)
                    message = e.Error.Id;

                // A raw ReadError name is replaced with the localized connection error text.
                if (message == Alrovia.Foundation.Network.NetworkRequestError.ReadError.ToString())
                    message = StringResource.GetString("IDS_MESSAGE_SERVICECONNECT_ERROR");

                this.ShowMessagePopup(message);
            }
        }

        /// <summary>
        /// Fetches the receipt for the session's SocCode only when none is held yet, then sends
        /// whatever StorePurchase.Current.Receipt holds as the purchase request.
        /// </summary>
        private void SyncUpPurchase()
        {
            if (StorePurchase.Current.Receipt == null || StorePurchase.Current.Receipt.Length == 0)
            {
                StorePurchase.Current.RetriveReceipInfo(PurchaseSession.Current.SocCode);
            }
            
            this.SendPurchaseReq( StorePurchase.Current.Receipt );
        }

        /// <summary>
        /// Shows the loading popup for each attempt and repeats the request with the same receipt
        /// as long as it ends in a NetworkAbortError, with no attempt limit; any other error or a
        /// success leaves the loop.
        /// </summary>
        private async void SendPurchaseReq( string receipt = null )
        {
            this.ShowLoadingPopup("", true);
            AsyncOperationResult result = await this._viewModel.OnPurchaseAsync(receipt);
            while (result.Error is Alrovia.Foundation.Network.NetworkAbortError)
            {
                this.ShowLoadingPopup("", true);
                result = await this._viewModel.OnPurchaseAsync(receipt);
            }
            this.HideLoadingPopup();
            this.AsyncOperationCompleted(result);
        }

        /// <summary>
        /// Fills the three info paragraphs from the session. A "Free" item gets the enjoy text and
        /// a billing line chosen by the IsATTNav, IsYND and IsScout flags. Any other item gets the
        /// standard and not-free texts with the price.
        /// </summary>
        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            string purchaseItem = string.Empty;
            string purchasePrice = string.Empty;
            // With no session, all three paragraphs keep the text they already had.
            if (PurchaseSession.Current != null)
            {
                if (PurchaseSession.Current.SelectItem != string.Empty)
                    purchaseItem = PurchaseSession.Current.SelectItem;
                if (PurchaseSession.Current.SelectPrice != string.Empty)
                    purchasePrice = PurchaseSession.Current.SelectPrice;

                string str = string.Empty;
                string phoneNums = string.Empty;
                if ("Free" == purchaseItem)
                {
                    str = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_ACCEPT_AND_CONFIRM_INFO_ENJOY");
                    AcceptAndConfirmInfoParagraph1.Text = string.Format(str, Alrovia.UI.Application.AlroviaApplication.Current.ApplicationName.ToUpper());

                    // When none of these flags is set, paragraph 2 is left unchanged for a Free
                    // item.
                    if (Alrovia.UI.Application.AlroviaApplication.Current.IsATTNav||Alrovia.UI.Application.AlroviaApplication.Current.IsYND)
                    {
                        str = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_ACCEPT_AND_CONFIRM_INFO_BILLED_ATT");
                        AcceptAndConfirmInfoParagraph2.Text = string.Format(str, purchasePrice);
                    }
                    else if (Alrovia.UI.Application.AlroviaApplication.Current.IsScout)
                    {
                        if(PurchaseSession.Current.BillingSourceType != MARKET)
                        {
                            str = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_ACCEPT_AND_CONFIRM_INFO_BILLED_SCOUT");
                            AcceptAndConfirmInfoParagraph2.Text = string.Format(str, purchasePrice);
                        }
                        else
                        {
                            // A store-billed Scout session shows no billing line.
                            AcceptAndConfirmInfoParagraph2.Text = string.Empty;
                        }
                    }
                }
                else
                {
                    str = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_ACCEPT_AND_CONFIRM_INFO");
                    AcceptAndConfirmInfoParagraph1.Text = string.Format(str, Alrovia.UI.Application.AlroviaApplication.Current.ApplicationName.ToUpper());
                    str = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_ACCEPT_AND_CONFIRM_INFO_BILLED_Not_Free");
                    AcceptAndConfirmInfoParagraph2.Text = string.Format(str, purchasePrice);
                }

                str = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_ACCEPT_AND_CONFIRM_INFO_CALL");
                // A non-empty ServiceNumber wins; otherwise the number comes from the resource of
                // the first matching flag, and stays empty if no flag matches.
                if (AlroviaService.ServiceNumber != null && AlroviaService.ServiceNumber.Length > 0)
                    phoneNums = AlroviaService.ServiceNumber;
                else if (Alrovia.UI.Application.AlroviaApplication.Current.IsATTNav)
                    phoneNums = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_SERVICE_NUMBER_ATT");
                else if (Alrovia.UI.Application.AlroviaApplication.Current.IsScout)
                    phoneNums = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_SERVICE_NUMBER_SCOUT");
                else if (Alrovia.UI.Application.AlroviaApplication.Current.IsYND)
                    phoneNums = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_SERVICE_NUMBER_YND");
                AcceptAndConfirmInfoParagraph3.Text = string.Format(str, phoneNums);
            }
        }
    }
}
