/*
 * Carries two independent repeated members, a list of longs under tag 1 and a list of strings
 * under tag 2; nothing in the class ties an entry of one list to an entry of the other or checks
 * that their lengths match.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoAdsReport")]
    public class ProtoAdsReport : global::ProtoBuf.IExtensible
    {
        public ProtoAdsReport() {}

        /// <summary>
        /// No packing option is set, so each long goes out as its own tagged varint; a negative key
        /// takes ten bytes apiece.
        /// </summary>
        private readonly global::System.Collections.Generic.List<long> _key = new global::System.Collections.Generic.List<long>();
        [global::ProtoBuf.ProtoMember(1, Name=@"key", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<long> key
        {
            get { return _key; }
        }
        /// <summary>
        /// Each string becomes one length-delimited entry with tag 2, in list order; an empty list
        /// writes nothing.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _data = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(2, Name=@"data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> data
        {
            get { return _data; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
