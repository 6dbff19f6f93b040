/*
 * Defines the data types for a user's purchase options, purchase history, subscription state and
 * synced resource versions, plus the result types returned by asynchronous user operations. The
 * contract types carry DataContract, KnownType and XmlInclude attributes, so they can go through
 * both data-contract and XML serialization. Their constructors set strings to empty and
 * collections to new lists, so the nested structure SubscriptionInformation → PurchaseHistory →
 * PurchaseOption needs no null checks. Version and PurchaseOptionsResult are the exceptions,
 * leaving their reference members null. Each result class extends AsyncOperationResult with a
 * single payload or status field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Alrovia.Service.User
{
    /// <summary>
    /// One purchasable offer. Price is kept as text beside its Currency and PriceUnit, so any
    /// arithmetic on it needs the caller to parse it first.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PurchaseOption))]
    [XmlInclude(typeof(PurchaseOption))]
    public class PurchaseOption
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Price { get; set; }
        [DataMember]
        public string Currency { get; set; }
        [DataMember]
        public string PriceUnit { get; set; }
        [DataMember]
        public string SocCode { get; set; }
        [DataMember]
        public string BillingSourceType { get; set; }
        [DataMember]
        public bool isWrapper { get; set; }

        [DataMember]
        public bool HasCancelOption
        {
            get;
            set;
        }

        [DataMember]
        public int OptionLan { get; set; }

        /// <summary>
        /// Only the string members and isWrapper are set here. HasCancelOption and OptionLan keep
        /// their defaults, false and 0.
        /// </summary>
        public PurchaseOption()
        {
            this.Id = string.Empty;
            this.Name = string.Empty;
            this.Description = string.Empty;
            this.Price = string.Empty;
            this.Currency = string.Empty;
            this.PriceUnit = string.Empty;
            this.SocCode = string.Empty;
            this.BillingSourceType = string.Empty;
            this.isWrapper = false;
        }
    }

    /// <summary>
    /// Links one PurchaseOption to its purchase and expiry dates. Both dates are kept as strings
    /// and nothing here parses or checks them.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PurchaseHistory))]
    [XmlInclude(typeof(PurchaseHistory))]
    public class PurchaseHistory
    {
        [DataMember]
        public PurchaseOption Purchased
        {
            set;
            get;
        }

        [DataMember]
        public string PurchaseDate
        {
            get;
            set;
        }

        [DataMember]
        public string ExpiredDate
        {
            get;
            set;
        }

        public PurchaseHistory()
        {
            // A new empty option rather than null, so reading Purchased.Name on a fresh instance
            // yields an empty string instead of throwing.
            this.Purchased = new PurchaseOption();
            this.PurchaseDate = string.Empty;
            this.ExpiredDate = string.Empty;
        }
    }

    /// <summary>
    /// Aggregates a user's current features, active purchase, past purchases and all subscriptions
    /// with an overall status. Every list starts empty.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SubscriptionInformation))]
    [XmlInclude(typeof(SubscriptionInformation))]
    public class SubscriptionInformation
    {
        [DataMember]
        public List<Feature> CurrentFeatures { set; get; }

        [DataMember]
        public PurchaseHistory CurrentPurchase { set; get; }

        [DataMember]
        public List<PurchaseHistory> PurchaseHistories { set; get; }

        [DataMember]
        public List<Subscription> Allsubscriptions
        {
            set;
            get;
        }

        [DataMember]
        public SubscriptionStatus Status { set; get; }

        [DataMember]
        public bool NeedPurchase { set; get; }

        public SubscriptionInformation()
        {
            this.CurrentFeatures = new List<Feature>();
            this.CurrentPurchase = new PurchaseHistory();
            this.PurchaseHistories = new List<PurchaseHistory>();
            this.Allsubscriptions = new List<Subscription>();
            // A freshly built object reports Expired with NeedPurchase false, so these defaults
            // stay in effect until a caller assigns real values.
            this.Status = SubscriptionStatus.Expired;
            this.NeedPurchase = false;
        }
    }

    /// <summary>
    /// Wrapper that serializes a list of Version entries as one contract object.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SyncResourceVersions))]
    [XmlInclude(typeof(SyncResourceVersions))]
    public class SyncResourceVersions
    {
        [DataMember]
        public List<Version> Versions
        {
            set;
            get;
        }

        public SyncResourceVersions()
        {
            this.Versions = new List<Version>();
        }
    }

    /// <summary>
    /// Inside this namespace, this type takes precedence over System.Version from the using
    /// directive. An unqualified Version here therefore means this class, and the system type must
    /// be written in full.
    /// </summary>
    [DataContract]
    [KnownType(typeof(Version))]
    [XmlInclude(typeof(Version))]
    public class Version
    {
        [DataMember]
        public VersionType type { set; get; }

        [DataMember]
        public string version { set; get; }

        /// <summary>
        /// Leaves version null and type at the enum's default value.
        /// </summary>
        public Version()
        {
        }
    }
}

namespace Alrovia.Service.User
{
    /// <summary>
    /// Search Carrier Result
    /// </summary>
    public class SearchCarrierResult : AsyncOperationResult
    {
        /// <summary>
        /// Search carrier
        /// </summary>
        public string Carrier { set; get; }

        /// <summary>
        /// Search carrier result construct
        /// </summary>
        public SearchCarrierResult()
        {
            // Empty until a carrier is found, so an empty value can't be told apart from a search
            // that produced nothing.
            this.Carrier = string.Empty;
        }
    }

    /// <summary>
    /// Get verification code result
    /// </summary>
    public class GetVerificationCodeResult : AsyncOperationResult
    {
        /// <summary>
        /// Get verification code result construct
        /// </summary>
        public GetVerificationCodeResult()
        {
        }
    }

    /// <summary>
    /// Get phone number rsult
    /// </summary>
    public class GetPtnResult : AsyncOperationResult
    {
        /// <summary>
        /// Get phone number
        /// </summary>
        public string Ptn { set; get; }

        /// <summary>
        /// Get phone number construction
        /// </summary>
        public GetPtnResult()
        {
            // Starts empty rather than null.
            this.Ptn = string.Empty;
        }
    }

    /// <summary>
    /// Purchase Options Result
    /// </summary>
    public class PurchaseOptionsResult : AsyncOperationResult
    {
        /// <summary>
        /// Purchase options
        /// </summary>
        public IList<PurchaseOption> PurchaseOptions { set; get; }

        /// <summary>
        /// Purchase options result construction
        /// </summary>
        public PurchaseOptionsResult()
        {
        }
    }

    /// <summary>
    /// Sync Purchased result
    /// </summary>
    public class SyncPurchasedResult : AsyncOperationResult
    {
        /// <summary>
        /// Update Sso Token Status
        /// </summary>
        public UpdateSsoTokenStatus UpdateSsoTokenStatus { get; set; }

        /// <summary>
        /// Sync Purchased result construction
        /// </summary>
        public SyncPurchasedResult()
        {
            // Starts at the error status, so a result that is never updated reports an error
            // rather than success.
            this.UpdateSsoTokenStatus = UpdateSsoTokenStatus.UpdateSsoTokenStatus_Error;
        }
    }
}
