/*
 * Holds one weather reading as a protobuf-net message: an int weather code at tag 1 and a
 * temperature at tag 2, with unknown tags kept by the extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoWeatherInfo")]
    public class ProtoWeatherInfo : global::ProtoBuf.IExtensible
    {
        public ProtoWeatherInfo() {}

        /// <summary>
        /// A weather code of 0 equals its default and is omitted, so 0 cannot be told apart from no
        /// code.
        /// </summary>
        private int _weatherCode = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"weatherCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int weatherCode
        {
            get { return _weatherCode; }
            set { _weatherCode = value; }
        }
        /// <summary>
        /// The temperature is a string, so its unit and format are whatever the sender wrote; an
        /// empty string equals the DefaultValue and is not sent.
        /// </summary>
        private string _temp = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"temp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string temp
        {
            get { return _temp; }
            set { _temp = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
