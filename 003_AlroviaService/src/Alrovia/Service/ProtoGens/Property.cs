/*
 * A protobuf-net contract for one string key/value pair. PropertyStorage lists these pairs, and
 * UserHelper keeps setting values in them with the preference item id as the key text.
 */
namespace Alrovia.Service.ProtoGens
{
    using System.ComponentModel;
    using ProtoBuf;

    [global::ProtoBuf.ProtoContract(Name = @"Property")]
    public class Property : IExtensible
    {
        public Property() { }

        /// <summary>
        /// Both fields start as the empty string, matching their DefaultValue, so a field absent
        /// from the message reads back as empty, not null.
        /// </summary>
        private string _key = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }
        private string _value = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
        private IExtension extensionObject;
        /// <summary>
        /// Keeps fields this class does not declare, so they survive a read and write.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
