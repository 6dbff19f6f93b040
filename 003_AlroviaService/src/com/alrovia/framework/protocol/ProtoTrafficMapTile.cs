/*
 * Declares no fields of its own, so this protobuf-net message carries nothing but the unknown tags
 * kept in its extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoTrafficMapTile")]
    public class ProtoTrafficMapTile : global::ProtoBuf.IExtensible
    {
        public ProtoTrafficMapTile() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
