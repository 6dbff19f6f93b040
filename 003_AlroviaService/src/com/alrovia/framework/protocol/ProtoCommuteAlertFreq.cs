/*
 * Wraps one optional byte array under tag 1, nested in ProtoCommuteAlertInfo as its freq member.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoCommuteAlertFreq")]
    public class ProtoCommuteAlertFreq : global::ProtoBuf.IExtensible
    {
        public ProtoCommuteAlertFreq() {}

        /// <summary>
        /// Left null until set; a null array is omitted, so after reading a message without tag 1,
        /// days is null rather than an empty array.
        /// </summary>
        private byte[] _days = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"days", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] days
        {
            get { return _days; }
            set { _days = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
