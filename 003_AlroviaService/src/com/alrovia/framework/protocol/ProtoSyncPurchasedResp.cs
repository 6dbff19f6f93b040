/*
 * Response describing purchase and subscription state: status and error text, the flags
 * needReLogin, needPurchase and needCancelSubscription, account and offer strings, an expiry long,
 * an offer price and two property lists. Every scalar is optional with a default that matches its
 * field initialiser, so a freshly created response writes no scalar field at all. The tags cover 1
 * to 18, but needPurchase is declared out of order with tag 5, between featureList at 4 and
 * accountType at 6. Both lists are created once and filled through their getters.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace com.alrovia.framework.protocol
{
    [ProtoContract(Name="ProtoSyncPurchasedResp")]
    public class ProtoSyncPurchasedResp : IExtensible
    {
        /// <summary>
        /// Written as a varint under tag 1 only when nonzero; an absent tag reads as 0.
        /// </summary>
        private int _status;
        private string _errorMessage = "";
        /// <summary>
        /// The three bool fields default to false and are written only when true; a missing tag
        /// reads as false.
        /// </summary>
        private bool _needReLogin;
        /// <summary>
        /// Each string starts as the empty string named in its DefaultValue, so it is written only
        /// after being set to something non-empty.
        /// </summary>
        private string _accountType = "";
        private string _socCodeOfCurrentProduct = "";
        private string _upsellUrl = "";
        private string _defaultLanguage = "";
        private string _accountStatus = "";
        /// <summary>
        /// Long varint under tag 12; 0 is the default and is omitted, so a reader cannot tell 0
        /// from a missing field.
        /// </summary>
        private long _expiredTime;
        private string _purchasedOfferName = "";
        /// <summary>
        /// A double with default 0.0: a price of exactly 0 is not written, and an absent tag 14
        /// reads as 0.
        /// </summary>
        private double _offerPrice;
        private string _offerCurrency = "";
        private string _offerCode = "";
        private bool _needPurchase;
        private bool _needCancelSubscription;
        private string _subscriptionStatus = "";
        private IExtension extensionObject;
        /// <summary>
        /// Both lists are readonly and non-null; deserializing into an existing instance appends to
        /// them rather than replacing them.
        /// </summary>
        private readonly List<ProtoProperty> _featureList = new List<ProtoProperty>();
        private readonly List<ProtoProperty> _supportedRegions = new List<ProtoProperty>();

        [DefaultValue(0), ProtoMember(1, IsRequired=false, Name="status", DataFormat=DataFormat.TwosComplement)]
        public int status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        [ProtoMember(2, IsRequired=false, Name="errorMessage", DataFormat=DataFormat.Default), DefaultValue("")]
        public string errorMessage
        {
            get
            {
                return this._errorMessage;
            }
            set
            {
                this._errorMessage = value;
            }
        }

        [ProtoMember(3, IsRequired=false, Name="needReLogin", DataFormat=DataFormat.Default), DefaultValue(false)]
        public bool needReLogin
        {
            get
            {
                return this._needReLogin;
            }
            set
            {
                this._needReLogin = value;
            }
        }

        /// <summary>
        /// Repeated tag 4: each ProtoProperty is written as its own length-delimited entry, and an
        /// empty list emits nothing.
        /// </summary>
        [ProtoMember(4, Name="featureList", DataFormat=DataFormat.Default)]
        public List<ProtoProperty> featureList
        {
            get
            {
                return this._featureList;
            }
        }

        [DefaultValue(""), ProtoMember(6, IsRequired=false, Name="accountType", DataFormat=DataFormat.Default)]
        public string accountType
        {
            get
            {
                return this._accountType;
            }
            set
            {
                this._accountType = value;
            }
        }

        [ProtoMember(7, IsRequired=false, Name="socCodeOfCurrentProduct", DataFormat=DataFormat.Default), DefaultValue("")]
        public string socCodeOfCurrentProduct
        {
            get
            {
                return this._socCodeOfCurrentProduct;
            }
            set
            {
                this._socCodeOfCurrentProduct = value;
            }
        }

        [DefaultValue(""), ProtoMember(8, IsRequired=false, Name="upsellUrl", DataFormat=DataFormat.Default)]
        public string upsellUrl
        {
            get
            {
                return this._upsellUrl;
            }
            set
            {
                this._upsellUrl = value;
            }
        }

        [DefaultValue(""), ProtoMember(9, IsRequired=false, Name="defaultLanguage", DataFormat=DataFormat.Default)]
        public string defaultLanguage
        {
            get
            {
                return this._defaultLanguage;
            }
            set
            {
                this._defaultLanguage = value;
            }
        }

        /// <summary>
        /// Repeated tag 10, placed by tag between defaultLanguage at 9 and accountStatus at 11;
        /// like featureList it is appended to on read.
        /// </summary>
        [ProtoMember(10, Name="supportedRegions", DataFormat=DataFormat.Default)]
        public List<ProtoProperty> supportedRegions
        {
            get
            {
                return this._supportedRegions;
            }
        }

        [DefaultValue(""), ProtoMember(11, IsRequired=false, Name="accountStatus", DataFormat=DataFormat.Default)]
        public string accountStatus
        {
            get
            {
                return this._accountStatus;
            }
            set
            {
                this._accountStatus = value;
            }
        }

        [DefaultValue((long) 0L), ProtoMember(12, IsRequired=false, Name="expiredTime", DataFormat=DataFormat.TwosComplement)]
        public long expiredTime
        {
            get
            {
                return this._expiredTime;
            }
            set
            {
                this._expiredTime = value;
            }
        }

        [ProtoMember(13, IsRequired=false, Name="purchasedOfferName", DataFormat=DataFormat.Default), DefaultValue("")]
        public string purchasedOfferName
        {
            get
            {
                return this._purchasedOfferName;
            }
            set
            {
                this._purchasedOfferName = value;
            }
        }

        [DefaultValue((double) 0.0), ProtoMember(14, IsRequired=false, Name="offerPrice", DataFormat=DataFormat.TwosComplement)]
        public double offerPrice
        {
            get
            {
                return this._offerPrice;
            }
            set
            {
                this._offerPrice = value;
            }
        }

        [ProtoMember(15, IsRequired=false, Name="offerCurrency", DataFormat=DataFormat.Default), DefaultValue("")]
        public string offerCurrency
        {
            get
            {
                return this._offerCurrency;
            }
            set
            {
                this._offerCurrency = value;
            }
        }

        [ProtoMember(16, IsRequired=false, Name="offerCode", DataFormat=DataFormat.Default), DefaultValue("")]
        public string offerCode
        {
            get
            {
                return this._offerCode;
            }
            set
            {
                this._offerCode = value;
            }
        }

        /// <summary>
        /// Declared after offerCode but carries tag 5; readers match it by that number, not by
        /// where it sits in the class, so the tag must stay 5.
        /// </summary>
        [ProtoMember(5, IsRequired=false, Name="needPurchase", DataFormat=DataFormat.Default), DefaultValue(false)]
        public bool needPurchase
        {
            get
            {
                return this._needPurchase;
            }
            set
            {
                this._needPurchase = value;
            }
        }

        /// <summary>
        /// Tag 17 follows offerCode at 16, since tag 5 is already used by needPurchase.
        /// </summary>
        [ProtoMember(17, IsRequired=false, Name="needCancelSubscription", DataFormat=DataFormat.Default), DefaultValue(false)]
        public bool needCancelSubscription
        {
            get
            {
                return this._needCancelSubscription;
            }
            set
            {
                this._needCancelSubscription = value;
            }
        }

        [DefaultValue(""), ProtoMember(18, IsRequired=false, Name="subscriptionStatus", DataFormat=DataFormat.Default)]
        public string subscriptionStatus
        {
            get
            {
                return this._subscriptionStatus;
            }
            set
            {
                this._subscriptionStatus = value;
            }
        }

        /// <summary>
        /// Lets protobuf-net keep fields with undeclared tags; the store is created only when
        /// createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
