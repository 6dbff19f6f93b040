/*
 * Describes one field of an ACE40 template with seven optional protobuf members under tags 1 to 7:
 * five strings that start and default to empty, and two ints, line and maxLen, that start and
 * default to zero. protobuf-net builds it through the empty constructor and then sets each member
 * it finds on the wire. ProtoACE40Template holds a list of these.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoACE40Field")]
    public class ProtoACE40Field : global::ProtoBuf.IExtensible
    {
        public ProtoACE40Field() {}

        /// <summary>
        /// Each member pairs its initializer with a matching DefaultValue attribute, so
        /// protobuf-net leaves the member off the wire while it holds its default, and a reader
        /// that gets no tag 1 sees the same empty string the constructor set.
        /// </summary>
        private string _region = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"region", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string region
        {
            get { return _region; }
            set { _region = value; }
        }
        /// <summary>
        /// TwosComplement writes a plain varint: line = 5 takes one byte after the tag, while a
        /// negative value such as -1 is sign-extended and takes ten bytes.
        /// </summary>
        private int _line = 0;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"line", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        public int line
        {
            get { return _line; }
            set { _line = value; }
        }
        private string _name = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _hint = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"hint", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string hint
        {
            get { return _hint; }
            set { _hint = value; }
        }
        /// <summary>
        /// Zero is both the starting value and the omitted default, so a message cannot tell a
        /// maxLen sent as 0 from one never sent.
        /// </summary>
        private int _maxLen = 0;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"maxLen", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        public int maxLen
        {
            get { return _maxLen; }
            set { _maxLen = value; }
        }
        private string _autoSuggestDataSource = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"autoSuggestDataSource", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string autoSuggestDataSource
        {
            get { return _autoSuggestDataSource; }
            set { _autoSuggestDataSource = value; }
        }
        private string _autoSuggestFormat = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"autoSuggestFormat", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string autoSuggestFormat
        {
            get { return _autoSuggestFormat; }
            set { _autoSuggestFormat = value; }
        }
        /// <summary>
        /// Holds any tags this class does not declare, gathered during deserialization, so they are
        /// written back out when the object is serialized again; GetExtensionObject creates it only
        /// when asked with createIfMissing true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
