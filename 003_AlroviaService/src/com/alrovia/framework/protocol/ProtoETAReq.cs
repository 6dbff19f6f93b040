/*
 * An ETA request: one avoidSetting string at the request level and a repeated list of
 * ProtoETAReqItem entries, each describing one route to estimate.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoETAReq")]
    public class ProtoETAReq : global::ProtoBuf.IExtensible
    {
        public ProtoETAReq() {}

        /// <summary>
        /// A single setting for the whole request; individual items carry no avoid value of their
        /// own, and an empty string is omitted.
        /// </summary>
        private string _avoidSetting = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"avoidSetting", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string avoidSetting
        {
            get { return _avoidSetting; }
            set { _avoidSetting = value; }
        }
        /// <summary>
        /// The list starts empty and is never null; an empty list puts no tag 2 on the wire, and
        /// items are sent in the order they were added.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoETAReqItem> _etaReqItems = new global::System.Collections.Generic.List<ProtoETAReqItem>();
        [global::ProtoBuf.ProtoMember(2, Name=@"etaReqItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoETAReqItem> etaReqItems
        {
            get { return _etaReqItems; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
