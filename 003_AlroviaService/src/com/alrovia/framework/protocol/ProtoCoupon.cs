/*
 * A protobuf-net message with no declared fields: everything it reads lands in the extension
 * object, which writes it out again unchanged.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoCoupon")]
    public class ProtoCoupon : global::ProtoBuf.IExtensible
    {
        public ProtoCoupon() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
