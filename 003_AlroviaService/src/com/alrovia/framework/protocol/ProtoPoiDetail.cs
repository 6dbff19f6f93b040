/*
 * Describes one point of interest in detail for protobuf-net. It holds numeric identifiers and
 * rating figures, flags, an audio byte array and text fields. It also holds the nested single
 * messages ProtoBizPoi, ProtoPoiReviewSummary, ProtoOpenTableInfo and ProtoAdvertisement, plus
 * repeated lists of reviews, review details, coupons, extra properties and ProtoLocalAppInfo
 * entries. Every member is optional: scalars and strings equal to their DefaultValue, and null
 * references, are skipped when writing, and absent fields read back as those same defaults. It is
 * the element type of ProtoOneBoxSearchResp.sponsorPois.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name = "ProtoPoiDetail")]
    public class ProtoPoiDetail : global::ProtoBuf.IExtensible
    {

        private long _poiId = default(long);
        /// <summary>
        /// TwosComplement writes the long as a plain varint. Ids up to 127 take one byte, while any
        /// negative id costs ten bytes. Switching to ZigZag would change the wire encoding, so both
        /// ends must agree on the format.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(long))]
        public long poiId
        {
            get { return this._poiId; }
            set { this._poiId = value; }
        }

        private int _avgRating = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        public int avgRating
        {
            get { return this._avgRating; }
            set { this._avgRating = value; }
        }

        private double _priceRange = default(double);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(double))]
        public double priceRange
        {
            get { return this._priceRange; }
            set { this._priceRange = value; }
        }

        private int _popularity = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        public int popularity
        {
            get { return this._popularity; }
            set { this._popularity = value; }
        }

        private bool _isRatingEnable = default(bool);
        /// <summary>
        /// Booleans use the Default format, a one-byte varint of 0 or 1, and false equals the
        /// default, so it is never written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(default(bool))]
        public bool isRatingEnable
        {
            get { return this._isRatingEnable; }
            set { this._isRatingEnable = value; }
        }

        private bool _hasUserRatedThisPoi = default(bool);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(default(bool))]
        public bool hasUserRatedThisPoi
        {
            get { return this._hasUserRatedThisPoi; }
            set { this._hasUserRatedThisPoi = value; }
        }

        /// <summary>
        /// This starts null, and a null array is skipped on write. After a decode it stays null
        /// unless field 7 arrived, so readers must check for null before reading its length.
        /// </summary>
        private byte[] _poiNameAudio = null;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public byte[] poiNameAudio
        {
            get { return this._poiNameAudio; }
            set { this._poiNameAudio = value; }
        }

        /// <summary>
        /// This is a second long identifier alongside poiId. As with poiId, zero is the default and
        /// is omitted, so a zero basePoiId cannot be told apart from an unset one.
        /// </summary>
        private long _basePoiId = default(long);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(long))]
        public long basePoiId
        {
            get { return this._basePoiId; }
            set { this._basePoiId = value; }
        }

        private string _businessHour = "";
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string businessHour
        {
            get { return this._businessHour; }
            set { this._businessHour = value; }
        }

        private string _menu = "";
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string menu
        {
            get { return this._menu; }
            set { this._menu = value; }
        }

        private int _ratingNumber = default(int);
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        public int ratingNumber
        {
            get { return this._ratingNumber; }
            set { this._ratingNumber = value; }
        }

        private int _userPreviousRating = default(int);
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        public int userPreviousRating
        {
            get { return this._userPreviousRating; }
            set { this._userPreviousRating = value; }
        }

        /// <summary>
        /// Nested messages start null and are written only when assigned. A received one is built
        /// into a new instance, so code reading bizPoi, reviewSummary, openTableInfo or ad must
        /// handle null.
        /// </summary>
        private ProtoBizPoi _bizPoi = null;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoBizPoi bizPoi
        {
            get { return this._bizPoi; }
            set { this._bizPoi = value; }
        }

        /// <summary>
        /// With no setter, protobuf-net adds each decoded ProtoPoiReview to this existing list, so
        /// decoding into an instance that already holds reviews appends rather than replaces.
        /// </summary>
        private readonly List<ProtoPoiReview> _reviews = new List<ProtoPoiReview>();
        [global::ProtoBuf.ProtoMember(14, DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoPoiReview> reviews
        {
            get { return this._reviews; }
        }

        private ProtoPoiReviewSummary _reviewSummary = null;
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoPoiReviewSummary reviewSummary
        {
            get { return this._reviewSummary; }
            set { this._reviewSummary = value; }
        }

        private readonly List<ProtoPoiReviewDetail> _reviewDetail = new List<ProtoPoiReviewDetail>();
        [global::ProtoBuf.ProtoMember(16, DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoPoiReviewDetail> reviewDetail
        {
            get { return this._reviewDetail; }
        }

        private ProtoOpenTableInfo _openTableInfo = null;
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoOpenTableInfo openTableInfo
        {
            get { return this._openTableInfo; }
            set { this._openTableInfo = value; }
        }

        private ProtoAdvertisement _ad = null;
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoAdvertisement ad
        {
            get { return this._ad; }
            set { this._ad = value; }
        }

        /// <summary>
        /// Coupons keep the order in which they appear on the wire, and an empty list sends nothing
        /// at all.
        /// </summary>
        private readonly List<ProtoCoupon> _couponList = new List<ProtoCoupon>();
        [global::ProtoBuf.ProtoMember(19, DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoCoupon> couponList
        {
            get { return this._couponList; }
        }

		/// <summary>
		/// Fields 20 and 21 omit the DataFormat argument, which for message element types gives the
		/// same encoding as the explicit Default used by the lists above.
		/// </summary>
		private readonly List<ProtoProperty> _extraProperties = new List<ProtoProperty>();
        [global::ProtoBuf.ProtoMember(20)]
        public List<ProtoProperty> extraProperties
        {
            get { return this._extraProperties; }
        }

		private readonly List<ProtoLocalAppInfo> _localAppInfos = new List<ProtoLocalAppInfo>();
        [global::ProtoBuf.ProtoMember(21)]
        public List<ProtoLocalAppInfo> localAppInfos
        {
            get { return this._localAppInfos; }
        }
        #region IExtensible
        /// <summary>
        /// Unknown field numbers land here during a decode, which lets a later encode reproduce
        /// them alongside the declared fields.
        /// </summary>
        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion

    }
}
