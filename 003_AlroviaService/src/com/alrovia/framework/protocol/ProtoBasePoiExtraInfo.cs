/*
 * Holds three optional strings, message, shortMessage and sourceAdId, under tags 1 to 3, attached
 * to a ProtoBasePoi through its basePoiExtraInfo member.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoBasePoiExtraInfo")]
    public class ProtoBasePoiExtraInfo : global::ProtoBuf.IExtensible
    {
        public ProtoBasePoiExtraInfo() {}

        /// <summary>
        /// message and shortMessage are independent members; nothing here derives one from the
        /// other or limits their length, so both must be filled separately.
        /// </summary>
        private string _message = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"message", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
        private string _shortMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"shortMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string shortMessage
        {
            get { return _shortMessage; }
            set { _shortMessage = value; }
        }
        /// <summary>
        /// Kept as a string, not a number; an empty value counts as unset and is left off the wire,
        /// so it reads back as empty.
        /// </summary>
        private string _sourceAdId = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"sourceAdId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string sourceAdId
        {
            get { return _sourceAdId; }
            set { _sourceAdId = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
