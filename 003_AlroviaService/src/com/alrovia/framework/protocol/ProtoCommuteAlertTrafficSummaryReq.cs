/*
 * Request with two int members, distanceUnit and alertId, under tags 1 and 2.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoCommuteAlertTrafficSummaryReq")]
    public class ProtoCommuteAlertTrafficSummaryReq : global::ProtoBuf.IExtensible
    {
        public ProtoCommuteAlertTrafficSummaryReq() {}

        /// <summary>
        /// distanceUnit is an int code whose values are not defined in this class; 0 is the default
        /// and is left off the wire.
        /// </summary>
        private int _distanceUnit = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"distanceUnit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int distanceUnit
        {
            get { return _distanceUnit; }
            set { _distanceUnit = value; }
        }
        /// <summary>
        /// An alertId of 0 is not written, so the receiver sees the field as absent rather than as
        /// 0.
        /// </summary>
        private int _alertId = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"alertId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int alertId
        {
            get { return _alertId; }
            set { _alertId = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
