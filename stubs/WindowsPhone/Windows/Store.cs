// Stand-in for Windows.ApplicationModel.Store, the phone's store and in-app purchases. There is no
// store here, so the answer is always unpaid: the listing holds the app's products, no product licence
// is active and a purchase request is refused as an unpaid payment is. Only a test may change that,
// through SetLicenseForTesting.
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
        // The app's in-app products, keyed by the SOC codes of the back end's Store offers.
        private static readonly Dictionary<string, ProductListing> _listings = new Dictionary<string, ProductListing>
        {
            { "SCOUT_VOICE_1M", new ProductListing { ProductId = "SCOUT_VOICE_1M", ProductType = ProductType.Consumable } },
            { "SCOUT_PREMIUM_1Y", new ProductListing { ProductId = "SCOUT_PREMIUM_1Y", ProductType = ProductType.Consumable } }
        };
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

        /// <summary>
        /// The payment is refused unless a test made the product's licence active: the answer is then the app's
        /// receipt, holding no receipt of the product, and no licence is given.
        /// </summary>
        public static Task<string> RequestProductPurchaseAsync(string productId, bool includeReceipt)
        {
            Console.WriteLine("store: purchase request for " + productId);
            if (!IsLicenseActive(productId))
            {
                Console.WriteLine("store: the payment for " + productId + " was refused");
                return Task.FromResult(includeReceipt ? Receipt(null) : string.Empty);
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

        /// <summary>The app's receipt, holding the product's receipt when a product is named.</summary>
        private static string Receipt(string productId)
        {
            return "<Receipt Version=\"1.0\" ReceiptDate=\"" + DateTime.UtcNow.ToString("o") + "\">" + (productId == null ? string.Empty
                : "<ProductReceipt ProductId=\"" + productId + "\" PurchaseDate=\"" + DateTime.UtcNow.ToString("o") + "\" />") + "</Receipt>";
        }
    }
}
