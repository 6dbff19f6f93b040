/*
 * Defines a protobuf-net message that summarizes ratings and reviews for a POI: two ids,
 * popularity and average rating, counts, a category path, average price text, review type and
 * text, a previous user rating and a price range. Every member is optional and has a zero or ""
 * default that is skipped on write. A receiver therefore sees zero for anything the sender left
 * unset and cannot tell it from a real zero. Fields the class does not declare are kept in the
 * extension store.
 */
#pragma warning disable 1591, 0612
#region Designer generated code

using ProtoBuf;

namespace com.alrovia.framework.protocol{
    [global::ProtoBuf.ProtoContract(Name="ProtoPoiReviewSummary")]
    public class ProtoPoiReviewSummary : global::ProtoBuf.IExtensible
    {




        /// <summary>
        /// basePoiId (field 1) and poiId (field 12) are separate longs. Nothing here links or
        /// compares them, and each is written only when it is not zero. A value of 1000 takes the
        /// key byte (1&lt;&lt;3)|0 = 8 plus two varint bytes.
        /// </summary>
        private long _basePoiId = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="basePoiId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(long))]
        public long basePoiId
        {
            get { return _basePoiId; }
            set { _basePoiId = value; }
        }

        /// <summary>
        /// popularity, averageRating and priceRange are doubles with a default of 0.0. A real 0.0
        /// is dropped on write, just like a missing value. No range is enforced.
        /// </summary>
        private double _popularity = default(double);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="popularity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(double))]
        public double popularity
        {
            get { return _popularity; }
            set { _popularity = value; }
        }

        private double _averageRating = default(double);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="averageRating", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(double))]
        public double averageRating
        {
            get { return _averageRating; }
            set { _averageRating = value; }
        }

        /// <summary>
        /// ratingNumber and reviewNumber are separate counts. Nothing checks that they agree with
        /// each other or with averageRating. A negative count would still be written, at ten value
        /// bytes.
        /// </summary>
        private int _ratingNumber = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="ratingNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int ratingNumber
        {
            get { return _ratingNumber; }
            set { _ratingNumber = value; }
        }

        private int _reviewNumber = default(int);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="reviewNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int reviewNumber
        {
            get { return _reviewNumber; }
            set { _reviewNumber = value; }
        }

        /// <summary>
        /// reviewCategoryPath and reviewAveragePrice travel as plain text. Any structure inside
        /// them is handled by the code that reads them.
        /// </summary>
        private string _reviewCategoryPath = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="reviewCategoryPath", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string reviewCategoryPath
        {
            get { return _reviewCategoryPath; }
            set { _reviewCategoryPath = value; }
        }

        private string _reviewAveragePrice = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="reviewAveragePrice", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string reviewAveragePrice
        {
            get { return _reviewAveragePrice; }
            set { _reviewAveragePrice = value; }
        }

        private int _reviewType = default(int);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="reviewType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int reviewType
        {
            get { return _reviewType; }
            set { _reviewType = value; }
        }

        private string _reviewText = "";
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="reviewText", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string reviewText
        {
            get { return _reviewText; }
            set { _reviewText = value; }
        }

        /// <summary>
        /// userPreviousRating defaults to 0. A receiver sees 0 both when the sender set 0 and when
        /// it set nothing.
        /// </summary>
        private int _userPreviousRating = default(int);
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="userPreviousRating", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int userPreviousRating
        {
            get { return _userPreviousRating; }
            set { _userPreviousRating = value; }
        }

        private double _priceRange = default(double);
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="priceRange", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(double))]
        public double priceRange
        {
            get { return _priceRange; }
            set { _priceRange = value; }
        }

        /// <summary>
        /// poiId is field 12, so its key byte is (12&lt;&lt;3)|0 = 96. Its number fixes its
        /// identity on the wire, not its position after priceRange.
        /// </summary>
        private long _poiId = default(long);
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="poiId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(long))]
        public long poiId
        {
            get { return _poiId; }
            set { _poiId = value; }
        }

        /// <summary>
        /// This is the same extension store as in the other messages. Unknown fields are kept
        /// across a read and a re-write, and the store is created only when protobuf-net asks for
        /// it.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore 1591, 0612
#endregion
