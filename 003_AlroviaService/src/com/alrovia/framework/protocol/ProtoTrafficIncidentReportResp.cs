/*
 * Returns only a status for a traffic incident report, as tag 1 of a protobuf-net message. A
 * status of 0 equals its DefaultValue and is not written, so an empty message reads back as status
 * 0; unknown tags are kept in the extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoTrafficIncidentReportResp")]
    public class ProtoTrafficIncidentReportResp : global::ProtoBuf.IExtensible
    {
        public ProtoTrafficIncidentReportResp() {}

        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
