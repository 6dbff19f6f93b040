/*
 * A message with no declared fields; it still round-trips any tags it receives, because
 * protobuf-net stores them in the extension object and writes them out again.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiReviewOption")]
    public class ProtoPoiReviewOption : global::ProtoBuf.IExtensible
    {
        public ProtoPoiReviewOption() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
