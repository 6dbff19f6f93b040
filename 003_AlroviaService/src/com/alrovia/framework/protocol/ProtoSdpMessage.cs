/*
 * Pairs a version text at tag 1 with a repeated list of strings at tag 2; the list has no
 * structure of its own, so how keys and values are laid out in it is up to the callers.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoSdpMessage")]
    public class ProtoSdpMessage : global::ProtoBuf.IExtensible
    {
        public ProtoSdpMessage() {}

        private string _version = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        /// <summary>
        /// Each list entry is written as a separate tag-2 record in list order, and reading appends
        /// to the existing list, keeping that order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _commonKeyValue = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(2, Name=@"commonKeyValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> commonKeyValue
        {
            get { return _commonKeyValue; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
