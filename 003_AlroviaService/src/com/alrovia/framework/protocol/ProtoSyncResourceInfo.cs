/*
 * Names a resource type as text at tag 1 and lists its version strings at tag 2; unknown tags
 * round-trip through the extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoSyncResourceInfo")]
    public class ProtoSyncResourceInfo : global::ProtoBuf.IExtensible
    {
        public ProtoSyncResourceInfo() {}

        private string _type = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// Despite its singular name this is a repeated field: each tag-2 record appends one string
        /// in order, and an empty list writes nothing.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _version = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(2, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> version
        {
            get { return _version; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
