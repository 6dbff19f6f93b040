/*
 * Wraps in-app purchasing through the store's CurrentApp API. InitializeLicensing loads the
 * listing and license information into static properties and must finish before PurchaseOnStore,
 * because CheckLicense reads both. PurchaseOnStore first looks for an active license with a
 * receipt and requests a purchase only when that does not end in Success, with results kept in
 * ProductInfo, ProductID, Receipt and StatusType. ReportToStore then reports fulfillment for
 * ProductID, while the other public methods refresh ProductID or Receipt from existing licenses
 * and purchase options.
 */
namespace Alrovia.Service
{
    using System;
    using System.Linq;
    using Windows.ApplicationModel.Store;
    using Alrovia.Service.User;
    using Alrovia.Foundation.IO;
    using System.Threading.Tasks;

    public class StorePurchase
    {
        public static StorePurchase Current;

        public static ListingInformation IAPListingInformation { get; private set; }
        public static LicenseInformation IAPLicense { get; private set; }
        public ProductListing ProductInfo { get; set; }
        public string ProductID { get; set; }
        public PurcahseStatusType StatusType { get; set; }

        public string Receipt { get; set; }

        /// <summary>
        /// Failures such as the listing not loading are logged and swallowed, so the static
        /// properties keep whatever they held before.
        /// </summary>
        public static async Task InitializeLicensing()
        {
            try
            {
                IAPListingInformation = await CurrentApp.LoadListingInformationAsync();
                IAPLicense = CurrentApp.LicenseInformation;
            }
            catch (Exception ex)
            {
                ClientLog.GetInstance().AddLog("Check the product ID. The exception is", ex.ToString());
            }
        }

        public StorePurchase()
        {
            this.ProductInfo = null;
            this.Receipt = string.Empty;
            StatusType = PurcahseStatusType.Unknown;
        }

        // Purchasing a product via IAP
        // Get product ID, check license and purchase
        public async Task<PurcahseStatusType> PurchaseOnStore(string socCode)
        {
            // CheckLicense sets Success only when an active license yields a non-empty receipt;
            // any other outcome, including NoProductInfoError, goes on to Purchase.
            await CheckLicense(socCode);

            if (StatusType != PurcahseStatusType.Success)
            {
                await Purchase();
            }

            return StatusType;
        }

        // Check whether the license is active and get receipt if active
        private async Task CheckLicense(string socCode)
        {
            try
            {
                // A null or empty listing leaves every field untouched; a SOC code missing from
                // the listing sets NoProductInfoError, and a listed product with no license or an
                // inactive one keeps the prior status.
                if (StorePurchase.IAPListingInformation.ProductListings != null
                    && StorePurchase.IAPListingInformation.ProductListings.Count > 0)
                {
                    ProductListing info = null;

                    if (StorePurchase.IAPListingInformation.ProductListings.TryGetValue(socCode, out info))
                    {
                        this.ProductInfo = info;
                        this.ProductID = this.ProductInfo.ProductId;

                        ProductLicense license = null;
                        if (StorePurchase.IAPLicense.ProductLicenses.TryGetValue(this.ProductInfo.ProductId, out license))
                        {
                            if (license.IsActive)
                            {
                                this.Receipt = await CurrentApp.GetProductReceiptAsync(this.ProductInfo.ProductId);
                                if (this.Receipt != null && this.Receipt.Length > 0)
                                {
                                    this.StatusType = PurcahseStatusType.Success;
                                }
                            }
                        }
                    }
                    else
                    {
                        this.StatusType = PurcahseStatusType.NoProductInfoError;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLog.GetInstance().AddLog("Get Receipt failed. The exception is", ex.ToString());
            }
        }

        // Purchase a product
        private async Task Purchase()
        {
            try
            {
                // Without a ProductID from an earlier CheckLicense or CheckStorePurchaseStatus
                // call, no purchase is requested and the status stays as it was.
                if (ProductID != null && ProductID != String.Empty)
                {
                    // Passing true asks the store to return the receipt, which is kept in Receipt
                    // whatever the product type.
                    this.Receipt = await CurrentApp.RequestProductPurchaseAsync(this.ProductID, true);

                    // Status changes only for consumables: an active license after the purchase
                    // gives Success, an existing but inactive license leaves it unchanged, and no
                    // license gives PurchaseError when a receipt came back or NoReceiptError when
                    // it is empty.
                    if (this.ProductInfo.ProductType == ProductType.Consumable)
                    {
                        ProductLicense license = null;

                        if (CurrentApp.LicenseInformation.ProductLicenses.TryGetValue(ProductID, out license))
                        {
                            if (license.IsActive)
                            {
                                this.StatusType = PurcahseStatusType.Success;
                            }
                        }
                        else
                        {
                            if (this.Receipt != String.Empty)
                            {
                                this.StatusType = PurcahseStatusType.PurchaseError;
                            }
                            else
                            {
                                this.StatusType = PurcahseStatusType.NoReceiptError;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the store calls ends as NoReceiptError and is logged.
                this.StatusType = PurcahseStatusType.NoReceiptError;
                ClientLog.GetInstance().AddLog("Get receipt failed. The exception is", ex.ToString());
            }
        }

        public void ReportToStore()
        {
            if (ProductID != null && ProductID.Length > 0)
            {
                // Report the fulfillment of the product to the store.
                CurrentApp.ReportProductFulfillment(ProductID);
            }
        }

        // This method checks whether the product has already been purchased
        // and returns the ID of the first active product license
        public string CheckStorePurchaseStatus()
        {
            // Scans licenses in the dictionary's enumeration order and stops at the first active
            // one, storing its ID in ProductID for later ReportToStore or Purchase calls; returns
            // an empty string when none is active or licensing was not loaded.
            if(IAPLicense != null && IAPLicense.ProductLicenses != null && IAPLicense.ProductLicenses.Count > 0)
            {
                foreach(var item in IAPLicense.ProductLicenses)
                {
                    if(item.Value.IsActive)
                    {
                        this.ProductID = item.Value.ProductId;
                        return item.Value.ProductId;
                    }
                }
            }

            return string.Empty;
        }

        // Find the purchase option matching the SOC code and return its ID.
        public string SyncUpStorePurchase(PurchaseOptionsResult result, string socCode)
        {
            foreach (PurchaseOption option in result.PurchaseOptions)
            {
                if (option.SocCode == socCode)
                {
                    // The receipt lookup is started with the SOC code as product ID and is not
                    // awaited, so Receipt may change after this method has returned the option ID.
                    var id = option.Id;
                    //Retrive receip info.
                    RetriveReceipInfo(socCode);
                    return id;
                }
            }

            return string.Empty;
        }

        // Get receipe information from store server
        public async void RetriveReceipInfo(string productId)
        {
            // As an async void method it cannot be awaited, so store exceptions are caught and
            // logged here because they could not reach a caller.
            try
            {
                // Refresh the receipt
                this.Receipt = await CurrentApp.GetProductReceiptAsync(productId);
            }
            catch (Exception ex)
            {
                ClientLog.GetInstance().AddLog("Get Receipt failed. The exception is", ex.ToString());
            }
        }
    }
}
