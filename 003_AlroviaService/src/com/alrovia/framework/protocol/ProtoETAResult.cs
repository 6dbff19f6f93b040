/*
 * Pairs two 64-bit values, dynamicEta and staticEta, as one nested protobuf-net message inside a
 * response's result list.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoETAResult")]
    public class ProtoETAResult : global::ProtoBuf.IExtensible
    {
        public ProtoETAResult() {}

        /// <summary>
        /// Written as a varint after key 0x08, and a zero is omitted. A result whose two values are
        /// both 0 encodes as an empty message, yet it still counts as one list entry when read.
        /// </summary>
        private long _dynamicEta = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"dynamicEta", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long dynamicEta
        {
            get { return _dynamicEta; }
            set { _dynamicEta = value; }
        }
        /// <summary>
        /// Field 2 uses key 0x10. The long type holds values past the 32-bit range, such as
        /// 5000000000, which a varint stores in five bytes.
        /// </summary>
        private long _staticEta = default(long);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"staticEta", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long staticEta
        {
            get { return _staticEta; }
            set { _staticEta = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
