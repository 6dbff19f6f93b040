/*
 * Sends a traffic incident report as a protobuf-net message: an int position (lat, lon), a heading
 * and an incident type string, at tags 1 to 4. Each value equal to its DefaultValue (zero or "")
 * is left off the wire, so a reader cannot tell a report at lat 0 from one with no lat.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoTrafficIncidentReportReq")]
    public class ProtoTrafficIncidentReportReq : global::ProtoBuf.IExtensible
    {
        public ProtoTrafficIncidentReportReq() {}

        /// <summary>
        /// Position is carried as plain ints, not doubles; the scale that turns them into degrees
        /// is not set by this class, so writer and reader must agree on it.
        /// </summary>
        private int _lat = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"lat", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int lat
        {
            get { return _lat; }
            set { _lat = value; }
        }
        private int _lon = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"lon", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int lon
        {
            get { return _lon; }
            set { _lon = value; }
        }
        private int _heading = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"heading", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int heading
        {
            get { return _heading; }
            set { _heading = value; }
        }
        /// <summary>
        /// The incident type is a string here, whereas ProtoTrafficIncident carries its type as an
        /// int.
        /// </summary>
        private string _incidentType = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"incidentType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string incidentType
        {
            get { return _incidentType; }
            set { _incidentType = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
