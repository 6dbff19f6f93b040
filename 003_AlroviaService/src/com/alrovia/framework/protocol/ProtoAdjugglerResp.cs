/*
 * Response message whose only content is a repeated list of ProtoAdsResult entries under tag 1.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoAdjugglerResp")]
    public class ProtoAdjugglerResp : global::ProtoBuf.IExtensible
    {
        public ProtoAdjugglerResp() {}

        /// <summary>
        /// Never null, even when the response had no tag 1; in that case the list is simply empty,
        /// so callers can iterate it without a check.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoAdsResult> _result = new global::System.Collections.Generic.List<ProtoAdsResult>();
        [global::ProtoBuf.ProtoMember(1, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoAdsResult> result
        {
            get { return _result; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
