/*
 * Carries one feedback submission tied to a single place: a nested ProtoFeedback, five text fields
 * describing the sender and the place, and a nested ProtoStop for its location, each under a fixed
 * protobuf tag from 1 to 8. protobuf-net fills an instance through the public setters when reading
 * and reads the getters when writing. Every member is optional, and unrecognised tags are held in
 * the extension object so they survive a read-then-write round trip.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiDetailFeedback")]
    public class ProtoPoiDetailFeedback : global::ProtoBuf.IExtensible
    {
        public ProtoPoiDetailFeedback() {}

        /// <summary>
        /// Stays null until it is set or read from the stream; with DefaultValue(null), a null
        /// feedback is left out of the output rather than written as an empty nested message.
        /// </summary>
        private ProtoFeedback _feedback = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"feedback", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoFeedback feedback
        {
            get { return _feedback; }
            set { _feedback = value; }
        }
        /// <summary>
        /// Starts empty rather than null, so callers can read any text field without a null check;
        /// a value equal to the declared default is not written, so an unset field and a
        /// default-valued one read back the same.
        /// </summary>
        private string _userAgent = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"userAgent", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string userAgent
        {
            get { return _userAgent; }
            set { _userAgent = value; }
        }
        private string _email = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"email", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }
        private string _poiID = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"poiID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string poiID
        {
            get { return _poiID; }
            set { _poiID = value; }
        }
        private string _poiName = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"poiName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string poiName
        {
            get { return _poiName; }
            set { _poiName = value; }
        }
        private string _transactionId = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"transactionId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string transactionId
        {
            get { return _transactionId; }
            set { _transactionId = value; }
        }
        private string _poiPhoneNumber = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"poiPhoneNumber", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string poiPhoneNumber
        {
            get { return _poiPhoneNumber; }
            set { _poiPhoneNumber = value; }
        }
        /// <summary>
        /// Nested messages are length-delimited: tag 8 with wire type 2 gives the key byte (8
        /// &lt;&lt; 3) | 2 = 0x42, followed by the byte length of the serialized ProtoStop and then
        /// its bytes.
        /// </summary>
        private ProtoStop _poiLocation = null;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"poiLocation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoStop poiLocation
        {
            get { return _poiLocation; }
            set { _poiLocation = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
