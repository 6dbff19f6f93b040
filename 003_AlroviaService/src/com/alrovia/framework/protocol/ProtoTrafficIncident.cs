/*
 * Describes one traffic incident as a protobuf-net message with a text message, a severity and a
 * type at tags 1 to 3. Zero ints and empty strings equal their DefaultValue, so they are not
 * written and read back unchanged, and unknown tags are kept in the extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoTrafficIncident")]
    public class ProtoTrafficIncident : global::ProtoBuf.IExtensible
    {
        public ProtoTrafficIncident() {}

        private string _msg = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        /// <summary>
        /// Severity and type are free ints with no range checked here, and 0 cannot be told apart
        /// on the wire from a field that was never set.
        /// </summary>
        private int _severity = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"severity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int severity
        {
            get { return _severity; }
            set { _severity = value; }
        }
        private int _type = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
