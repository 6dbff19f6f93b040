/*
 * Summarizes traffic as a protobuf-net message holding a total delay as a long, a travel time as
 * an int, and a repeated list of traffic segments.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoTrafficSummary")]
    public class ProtoTrafficSummary : global::ProtoBuf.IExtensible
    {
        public ProtoTrafficSummary() {}

        /// <summary>
        /// A long in TwosComplement format is a varint of up to ten bytes; zero equals the
        /// DefaultValue and is not written.
        /// </summary>
        private long _totalDelay = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"totalDelay", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long totalDelay
        {
            get { return _totalDelay; }
            set { _totalDelay = value; }
        }
        private int _travelTime = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"travelTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int travelTime
        {
            get { return _travelTime; }
            set { _travelTime = value; }
        }
        /// <summary>
        /// The list is created once and has no setter, so protobuf-net adds decoded segments to
        /// this same instance and callers fill it with Add. An empty list writes no tag 3 at all.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoTrafficSegment> _trafficSegments = new global::System.Collections.Generic.List<ProtoTrafficSegment>();
        [global::ProtoBuf.ProtoMember(3, Name=@"trafficSegments", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoTrafficSegment> trafficSegments
        {
            get { return _trafficSegments; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
