/*
 * Has no declared members, so it serializes to zero bytes unless it was read from data holding
 * tags, which the extension object retains and writes again.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiResultsParse")]
    public class ProtoPoiResultsParse : global::ProtoBuf.IExtensible
    {
        public ProtoPoiResultsParse() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
