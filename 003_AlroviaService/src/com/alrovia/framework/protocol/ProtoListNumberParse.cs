/*
 * Defines a protobuf-net contract with no declared members. The extension object alone carries any
 * data read for it and written back.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoListNumberParse")]
    public class ProtoListNumberParse : global::ProtoBuf.IExtensible
    {
        public ProtoListNumberParse() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
