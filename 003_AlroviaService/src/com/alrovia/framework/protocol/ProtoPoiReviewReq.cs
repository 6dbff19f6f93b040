namespace com.alrovia.framework.protocol
{
    
    /// <summary>
    /// Describes a review request for one point of interest as a protobuf-net message. It carries
    /// identifiers, the reviewer's name, a numeric rating, any number of option entries and
    /// free-text comments, as fields 1 to 6. Scalars and strings are optional and are skipped when
    /// they equal their declared defaults, so a rating of 0 or empty comments travel as nothing and
    /// decode to the same value.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiReviewReq")]
    public class ProtoPoiReviewReq : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// A poiId of 0 equals the default and is not sent, so a receiver cannot tell it from an
        /// absent id.
        /// </summary>
        private long _poiId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"poiId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long poiId
        {
            get { return _poiId; }
            set { _poiId = value; }
        }
        private int _categoryId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"categoryId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int categoryId
        {
            get { return _categoryId; }
            set { _categoryId = value; }
        }
        private string _reviewerName = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"reviewerName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string reviewerName
        {
            get { return _reviewerName; }
            set { _reviewerName = value; }
        }
        private double _rating;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"rating", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(double))]
        public double rating
        {
            get { return _rating; }
            set { _rating = value; }
        }
        /// <summary>
        /// The list is created once and never replaced, and there is no setter, so callers add
        /// entries through the getter. Decoding appends to it, each entry is written as a separate
        /// field 5, and an empty list writes nothing.
        /// </summary>
        private readonly global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoPoiReviewOption> _reviewOptions = new global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoPoiReviewOption>();
        [global::ProtoBuf.ProtoMember(5, Name=@"reviewOptions", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoPoiReviewOption> reviewOptions
        {
            get { return _reviewOptions; }
        }
  
        private string _comments = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"comments", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string comments
        {
            get { return _comments; }
            set { _comments = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Store for unrecognised fields, which protobuf-net creates lazily only when
        /// createIfMissing is true.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    
    }    
}
