/*
 * Wraps a repeated list of ProtoCommuteAlertInfo records under field 1 and nothing else.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoGetAlertsResp")]
    public class ProtoGetAlertsResp : global::ProtoBuf.IExtensible
    {
        public ProtoGetAlertsResp() {}

        /// <summary>
        /// Never null: an instance built for deserialization starts with this empty list. Each
        /// field-1 record read is appended to it, so zero alerts give a Count of 0.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoCommuteAlertInfo> _commuteAlertInfo = new global::System.Collections.Generic.List<ProtoCommuteAlertInfo>();
        [global::ProtoBuf.ProtoMember(1, Name=@"commuteAlertInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoCommuteAlertInfo> commuteAlertInfo
        {
            get { return _commuteAlertInfo; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
