/*
 * Declares an empty message with no known fields; anything read from the stream lands in the
 * extension object and is written back out unchanged.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiQueryParse")]
    public class ProtoPoiQueryParse : global::ProtoBuf.IExtensible
    {
        public ProtoPoiQueryParse() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
