/*
 * Request message whose only content is a repeated list of ProtoAdsType entries under tag 1.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoAdjugglerReq")]
    public class ProtoAdjugglerReq : global::ProtoBuf.IExtensible
    {
        public ProtoAdjugglerReq() {}

        /// <summary>
        /// Readonly and created up front, so callers add items to it instead of assigning a new
        /// list; entries are written in the order they were added.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoAdsType> _AdsType = new global::System.Collections.Generic.List<ProtoAdsType>();
        [global::ProtoBuf.ProtoMember(1, Name=@"AdsType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoAdsType> AdsType
        {
            get { return _AdsType; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
