/*
 * Asks for weather as a protobuf-net message made of a locale, an isCanadianCarrier flag and a
 * location given as a ProtoStop, at tags 1 to 3. Values equal to their DefaultValue are not
 * written, and unknown tags are kept.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoWeatherReq")]
    public class ProtoWeatherReq : global::ProtoBuf.IExtensible
    {
        public ProtoWeatherReq() {}

        private string _locale = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"locale", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string locale
        {
            get { return _locale; }
            set { _locale = value; }
        }
        /// <summary>
        /// A bool with DataFormat.Default is written as a varint 0 or 1; false equals the default,
        /// so only true is sent.
        /// </summary>
        private bool _isCanadianCarrier = default(bool);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"isCanadianCarrier", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool isCanadianCarrier
        {
            get { return _isCanadianCarrier; }
            set { _isCanadianCarrier = value; }
        }
        /// <summary>
        /// The location is null until set; a null location is left off the wire and comes back null
        /// on the reading side.
        /// </summary>
        private ProtoStop _location = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"location", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoStop location
        {
            get { return _location; }
            set { _location = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
