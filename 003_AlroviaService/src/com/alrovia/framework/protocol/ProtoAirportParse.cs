/*
 * Has no declared members, so whatever tags arrive are kept only in the extension object and
 * round-trip unchanged through serialization.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoAirportParse")]
    public class ProtoAirportParse : global::ProtoBuf.IExtensible
    {
        public ProtoAirportParse() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
