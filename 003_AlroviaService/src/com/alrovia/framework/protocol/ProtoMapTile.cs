/*
 * Declares a protobuf-net message with no fields of its own. Any received tags are held as
 * extension data and written back on serialization.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoMapTile")]
    public class ProtoMapTile : global::ProtoBuf.IExtensible
    {
        public ProtoMapTile() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
