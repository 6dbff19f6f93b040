/*
 * Defines a request message with no fields. It serializes to zero bytes unless unknown fields were
 * captured in its extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoFetchAllStopsReq")]
    public class ProtoFetchAllStopsReq : global::ProtoBuf.IExtensible
    {
        public ProtoFetchAllStopsReq() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
