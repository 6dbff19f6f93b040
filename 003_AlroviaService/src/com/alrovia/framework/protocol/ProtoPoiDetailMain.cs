/*
 * Describes the main detail block of a place: an open flag, descriptive and hours text, a list of
 * hours lines, raw logo bytes and an ad source. protobuf-net maps the members to tags 1 through 6,
 * skips values equal to their declared defaults, and keeps unrecognised tags in the extension
 * object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiDetailMain")]
    public class ProtoPoiDetailMain : global::ProtoBuf.IExtensible
    {
        public ProtoPoiDetailMain() {}

        /// <summary>
        /// Because false is the declared default, a false isOpen is never written; a reader gets
        /// false either way, so a false value and a missing field look identical.
        /// </summary>
        private bool _isOpen = default(bool);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"isOpen", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool isOpen
        {
            get { return _isOpen; }
            set { _isOpen = value; }
        }
        private string _description = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _businessHours = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"businessHours", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string businessHours
        {
            get { return _businessHours; }
            set { _businessHours = value; }
        }
        /// <summary>
        /// Readonly with no setter: protobuf-net appends each incoming tag-4 string to this
        /// existing list, so deserializing into an instance that already holds entries adds to them
        /// instead of replacing them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _fullBusinessHours = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(4, Name=@"fullBusinessHours", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> fullBusinessHours
        {
            get { return _fullBusinessHours; }
        }
        /// <summary>
        /// Written as a length-delimited byte blob; when null the field is left out entirely, so
        /// readers must null-check before using it.
        /// </summary>
        private byte[] _logoImage = null;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"logoImage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] logoImage
        {
            get { return _logoImage; }
            set { _logoImage = value; }
        }
        private string _adSource = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"adSource", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string adSource
        {
            get { return _adSource; }
            set { _adSource = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
