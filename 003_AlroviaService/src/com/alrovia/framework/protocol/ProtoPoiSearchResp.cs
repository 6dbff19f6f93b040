namespace com.alrovia.framework.protocol
{
    
    /// <summary>
    /// Returns the outcome of a point-of-interest search as a protobuf-net message. It holds a
    /// status and error text, a total count, an optional prompt item, two result lists and a detail
    /// URL string. The two lists hold different element types, basic entries in pois and fuller
    /// detail records in sponsorPois, each written as repeated fields. Field numbers, not
    /// declaration order, define the wire layout: promptItem is field 4 although it is declared
    /// after fields 5 and 6.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiSearchResp")]
    public class ProtoPoiSearchResp : global::ProtoBuf.IExtensible
    {
        private int _status;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string errorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
        /// <summary>
        /// Stored as a long so it can exceed the int range. It is independent of how many entries
        /// pois holds in this message.
        /// </summary>
        private long _totalCount;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"totalCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long totalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }
        /// <summary>
        /// The getter-only lists are filled in place, so merging into an existing instance appends
        /// entries rather than replacing them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoBasePoi> _pois = new global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoBasePoi>();
        [global::ProtoBuf.ProtoMember(5, Name=@"pois", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoBasePoi> pois
        {
            get { return _pois; }
        }
  
        private readonly global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoPoiDetail> _sponsorPois = new global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoPoiDetail>();
        [global::ProtoBuf.ProtoMember(6, Name=@"sponsorPois", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<global::com.alrovia.framework.protocol.ProtoPoiDetail> sponsorPois
        {
            get { return _sponsorPois; }
        }
  
        /// <summary>
        /// A nested message that is null by default. Null is not written, and a reader that does
        /// not receive field 4 leaves it null, so callers must check before use.
        /// </summary>
        private global::com.alrovia.framework.protocol.ProtoPromptItem _promptItem = null;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"promptItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public global::com.alrovia.framework.protocol.ProtoPromptItem promptItem
        {
            get { return _promptItem; }
            set { _promptItem = value; }
        }
        private string _poiDetailUrl = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"poiDetailUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string poiDetailUrl
        {
            get { return _poiDetailUrl; }
            set { _poiDetailUrl = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Holds unknown fields read with the message, created only when createIfMissing is true.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    
    }    
}
