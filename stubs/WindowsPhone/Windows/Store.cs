// Stand-in for Windows.ApplicationModel.Store, the phone's store and in-app purchases. There is no
// store here, so the answer is always unpaid: no product licence is active, the listing holds no
// products and a purchase request fails. Only a test may change that, through SetLicenseForTesting.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

[assembly: InternalsVisibleTo("Alrovia.Tests")]

namespace Windows.ApplicationModel.Store
{
    public enum ProductType { Unknown, Durable, Consumable }

    public sealed class ProductListing
    {
        public string ProductId { get; internal set; }
        public ProductType ProductType { get; internal set; }
    }

    public sealed class ProductLicense
    {
        public string ProductId { get; internal set; }
        public bool IsActive { get; internal set; }
    }

    public sealed class ListingInformation
    {
        public IReadOnlyDictionary<string, ProductListing> ProductListings { get; internal set; }
    }

    public sealed class LicenseInformation
    {
        public IReadOnlyDictionary<string, ProductLicense> ProductLicenses { get; internal set; }
    }

    public static class CurrentApp
    {
        private static readonly Dictionary<string, ProductListing> _listings = new Dictionary<string, ProductListing>();
        private static readonly Dictionary<string, ProductLicense> _licenses = new Dictionary<string, ProductLicense>();
        private static readonly LicenseInformation _licenseInformation =
            new LicenseInformation { ProductLicenses = new ReadOnlyDictionary<string, ProductLicense>(_licenses) };

        public static LicenseInformation LicenseInformation { get { return _licenseInformation; } }

        public static Task<ListingInformation> LoadListingInformationAsync()
        {
            lock (_listings)
            {
                var listings = new Dictionary<string, ProductListing>(_listings);
                return Task.FromResult(new ListingInformation { ProductListings = new ReadOnlyDictionary<string, ProductListing>(listings) });
            }
        }

        /// <summary>Fails unless a test made the product's licence active; then it answers with its receipt.</summary>
        public static Task<string> RequestProductPurchaseAsync(string productId, bool includeReceipt)
        {
            if (!IsLicenseActive(productId))
            {
                Console.WriteLine("store: purchase of " + productId + " failed: there is no store here");
                return Task.FromException<string>(new InvalidOperationException("The purchase of " + productId + " failed: there is no store here."));
            }
            return Task.FromResult(includeReceipt ? Receipt(productId) : string.Empty);
        }

        public static Task<string> GetProductReceiptAsync(string productId)
        {
            if (!IsLicenseActive(productId))
                return Task.FromException<string>(new InvalidOperationException("No licence for " + productId + "."));
            return Task.FromResult(Receipt(productId));
        }

        /// <summary>A consumable once fulfilled is no longer held.</summary>
        public static void ReportProductFulfillment(string productId)
        {
            lock (_listings)
            {
                ProductListing listing;
                ProductLicense license;
                if (_listings.TryGetValue(productId, out listing) && listing.ProductType == ProductType.Consumable
                    && _licenses.TryGetValue(productId, out license))
                    license.IsActive = false;
            }
        }

        /// <summary>For tests only: puts the product in the listing and gives it a licence, active or not.</summary>
        internal static void SetLicenseForTesting(string productId, ProductType productType, bool isActive)
        {
            lock (_listings)
            {
                _listings[productId] = new ProductListing { ProductId = productId, ProductType = productType };
                _licenses[productId] = new ProductLicense { ProductId = productId, IsActive = isActive };
            }
        }

        private static bool IsLicenseActive(string productId)
        {
            lock (_listings)
            {
                ProductLicense license;
                return productId != null && _licenses.TryGetValue(productId, out license) && license.IsActive;
            }
        }

        private static string Receipt(string productId)
        {
            return "<Receipt Version=\"1.0\" ReceiptDate=\"" + DateTime.UtcNow.ToString("o") + "\"><ProductReceipt ProductId=\""
                + productId + "\" PurchaseDate=\"" + DateTime.UtcNow.ToString("o") + "\" /></Receipt>";
        }
    }
}
