/*
 * Response holding a destination stop and an origin stop, both ProtoStop, and a
 * ProtoTrafficSummary, under tags 1 to 3.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoCommuteAlertTrafficSummaryResp")]
    public class ProtoCommuteAlertTrafficSummaryResp : global::ProtoBuf.IExtensible
    {
        public ProtoCommuteAlertTrafficSummaryResp() {}

        /// <summary>
        /// Destination takes tag 1 and origin tag 2; the tag numbers, not the order of declaration,
        /// fix the wire format, so reordering these members changes nothing on the wire, but
        /// changing a tag number breaks existing messages.
        /// </summary>
        private ProtoStop _destinationStop = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"destinationStop", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoStop destinationStop
        {
            get { return _destinationStop; }
            set { _destinationStop = value; }
        }
        private ProtoStop _originStop = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"originStop", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoStop originStop
        {
            get { return _originStop; }
            set { _originStop = value; }
        }
        /// <summary>
        /// Like the two stops, this starts as null and is null after deserialization whenever the
        /// message left it out, so callers must check all three.
        /// </summary>
        private ProtoTrafficSummary _trafficSummary = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"trafficSummary", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoTrafficSummary trafficSummary
        {
            get { return _trafficSummary; }
            set { _trafficSummary = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
