namespace com.alrovia.framework.protocol
{
    
    /// <summary>
    /// Defines a search query for points of interest as a protobuf-net message with thirteen
    /// numbered fields. They hold free text, a category, integer selectors for search kind, origin
    /// and sort order, paging limits, a popularity flag, a distance unit and radius, a list of
    /// extra search items, a sponsor listing count and a transaction identifier. Every scalar and
    /// string is optional and is omitted when it equals its default, so a reader fills in 0, false
    /// or an empty string for anything not sent. The integer codes carry no meaning in this class,
    /// so sender and receiver must agree on them.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiSearchReq")]
    public class ProtoPoiSearchReq : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// An empty search string is the default and is not serialized. A null is not written
        /// either, so the receiver sees the empty initializer.
        /// </summary>
        private string _searchString = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"searchString", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string searchString
        {
            get { return _searchString; }
            set { _searchString = value; }
        }
        private int _categoryId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"categoryId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int categoryId
        {
            get { return _categoryId; }
            set { _categoryId = value; }
        }
        private int _searchType;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"searchType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int searchType
        {
            get { return _searchType; }
            set { _searchType = value; }
        }
        private int _searchFromType;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"searchFromType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int searchFromType
        {
            get { return _searchFromType; }
            set { _searchFromType = value; }
        }
        private int _sortType;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"sortType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int sortType
        {
            get { return _sortType; }
            set { _sortType = value; }
        }
        /// <summary>
        /// A page number of 0 cannot be told apart from an unset one, because both are omitted and
        /// both decode to 0.
        /// </summary>
        private int _pageNumber;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"pageNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int pageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }
        private int _maxResult;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"maxResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int maxResult
        {
            get { return _maxResult; }
            set { _maxResult = value; }
        }
        /// <summary>
        /// The flag is written as varint 1 only when true; false matches the default and is left
        /// out.
        /// </summary>
        private bool _isMostPopular;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"isMostPopular", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool isMostPopular
        {
            get { return _isMostPopular; }
            set { _isMostPopular = value; }
        }
        private int _distanceUnit;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"distanceUnit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int distanceUnit
        {
            get { return _distanceUnit; }
            set { _distanceUnit = value; }
        }
        /// <summary>
        /// No range is enforced here, so a negative radius passes through unchanged and is encoded
        /// in ten varint bytes.
        /// </summary>
        private int _radiusInMeter;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"radiusInMeter", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int radiusInMeter
        {
            get { return _radiusInMeter; }
            set { _radiusInMeter = value; }
        }
        /// <summary>
        /// The request owns this read-only list, so callers add items to it instead of assigning a
        /// new list. Decoding appends each field 11 entry in the order it arrives.
        /// </summary>
        private readonly global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoSearchItem> _searchItems = new global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoSearchItem>();
        [global::ProtoBuf.ProtoMember(11, Name=@"searchItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoSearchItem> searchItems
        {
            get { return _searchItems; }
        }
  
        private int _sponsorListingNumber;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"sponsorListingNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int sponsorListingNumber
        {
            get { return _sponsorListingNumber; }
            set { _sponsorListingNumber = value; }
        }
        /// <summary>
        /// Carried as an opaque string that the class neither generates nor validates, so it stays
        /// empty unless the caller sets it.
        /// </summary>
        private string _transactionID = "";
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"transactionID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string transactionID
        {
            get { return _transactionID; }
            set { _transactionID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Lazily created store for fields this contract does not declare, which lets them survive
        /// a read followed by a later write.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    
    }    
}
