/*
 * Replies to a weather request as a protobuf-net message holding a status, error text and a
 * ProtoWeatherView at tags 1 to 3, with unknown tags kept in the extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoWeatherResp")]
    public class ProtoWeatherResp : global::ProtoBuf.IExtensible
    {
        public ProtoWeatherResp() {}

        /// <summary>
        /// The nested Status enum defines OK = 0 as its only value and is sent as that int value.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"Status")]
        public enum Status
        {
            [global::ProtoBuf.ProtoEnum(Name=@"OK")]
            OK = 0
        }

        /// <summary>
        /// OK is both the starting value and the DefaultValue, so an OK status is never written and
        /// a reply with no tag 1 reads back as OK.
        /// </summary>
        private Status _status = Status.OK;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(Status.OK)]
        public Status status
        {
            get { return _status; }
            set { _status = value; }
        }
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string errorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
        /// <summary>
        /// view is null until set and is omitted when null, so a reader must check it before
        /// reaching currentWeatherInfo.
        /// </summary>
        private ProtoWeatherView _view = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"view", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoWeatherView view
        {
            get { return _view; }
            set { _view = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
