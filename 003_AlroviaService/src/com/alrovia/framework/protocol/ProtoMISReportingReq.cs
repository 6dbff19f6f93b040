/*
 * Sends a session id string with two batches of report records in one protobuf-net request. A
 * ProtoAdsReport list goes under field 2 and a ProtoMISReport list under field 3.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoMISReportingReq")]
    public class ProtoMISReportingReq : global::ProtoBuf.IExtensible
    {
        public ProtoMISReportingReq() {}

        /// <summary>
        /// An empty session id is not written, so a receiver sees "" for both an empty and a
        /// missing id.
        /// </summary>
        private string _sessionID = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"sessionID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string sessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }
        /// <summary>
        /// The two lists are independent repeated fields, and either may be empty. If records of
        /// the two kinds arrive interleaved on the wire, each list still keeps its own order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoAdsReport> _adsReport = new global::System.Collections.Generic.List<ProtoAdsReport>();
        [global::ProtoBuf.ProtoMember(2, Name=@"adsReport", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoAdsReport> adsReport
        {
            get { return _adsReport; }
        }
        private readonly global::System.Collections.Generic.List<ProtoMISReport> _misReport = new global::System.Collections.Generic.List<ProtoMISReport>();
        [global::ProtoBuf.ProtoMember(3, Name=@"misReport", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoMISReport> misReport
        {
            get { return _misReport; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
