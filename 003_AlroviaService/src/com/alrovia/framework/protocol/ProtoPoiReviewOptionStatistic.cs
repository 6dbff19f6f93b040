/*
 * Holds a name, a value string and an integer count as a protobuf-net message with fields 1 to 3.
 * Each field is optional and its initializer matches its DefaultValue, so a value left at its
 * default is not written, and a reader that never receives it keeps that same default.
 */
namespace com.alrovia.framework.protocol
{
    
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiReviewOptionStatistic")]
    public class ProtoPoiReviewOptionStatistic : global::ProtoBuf.IExtensible
    {
        private string _name = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _value = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
        private int _count;
        /// <summary>
        /// Varint encoding: zero is omitted, while a negative count takes ten bytes on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int count
        {
            get { return _count; }
            set { _count = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Keeps fields with numbers this contract does not declare, and creates the store only
        /// when createIfMissing is true.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    
    }    
}
