/*
 * Carries a single boolean option for an alerts request as a protobuf-net message.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoGetAlertsReq")]
    public class ProtoGetAlertsReq : global::ProtoBuf.IExtensible
    {
        public ProtoGetAlertsReq() {}

        /// <summary>
        /// A true value is written as varint 1 after key 0x08. False equals the default and is
        /// omitted, so a request with the flag off serializes to zero bytes.
        /// </summary>
        private bool _disableOldAlerts = default(bool);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"disableOldAlerts", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool disableOldAlerts
        {
            get { return _disableOldAlerts; }
            set { _disableOldAlerts = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
