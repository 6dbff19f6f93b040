/*
 * Wraps the current weather as a protobuf-net message whose one member, at tag 1, is a
 * ProtoWeatherInfo. It is null and not written until set, and unknown tags are kept in the
 * extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoWeatherView")]
    public class ProtoWeatherView : global::ProtoBuf.IExtensible
    {
        public ProtoWeatherView() {}

        private ProtoWeatherInfo _currentWeatherInfo = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"currentWeatherInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoWeatherInfo currentWeatherInfo
        {
            get { return _currentWeatherInfo; }
            set { _currentWeatherInfo = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
