/*
 * Contains no members of its own; all received tags are held in the extension object and written
 * back as they came.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoAudioData")]
    public class ProtoAudioData : global::ProtoBuf.IExtensible
    {
        public ProtoAudioData() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
