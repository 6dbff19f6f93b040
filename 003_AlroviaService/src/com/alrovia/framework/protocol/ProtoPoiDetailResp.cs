/*
 * Response to a place detail lookup, assembling main, menu and review sections as nested messages,
 * plus repeated gas price and deal entries and an error text. The nested parts default to null and
 * are omitted when unset. The two lists start empty and protobuf-net fills them by appending one
 * element per occurrence of tags 4 and 5.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiDetailResp")]
    public class ProtoPoiDetailResp : global::ProtoBuf.IExtensible
    {
        public ProtoPoiDetailResp() {}

        /// <summary>
        /// Callers must check main, menu and review for null before use, since a stream without
        /// tags 1 to 3 leaves them null.
        /// </summary>
        private ProtoPoiDetailMain _main = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"main", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoPoiDetailMain main
        {
            get { return _main; }
            set { _main = value; }
        }
        private ProtoPoiDetailMenu _menu = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"menu", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoPoiDetailMenu menu
        {
            get { return _menu; }
            set { _menu = value; }
        }
        private ProtoPoiDetailReview _review = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"review", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoPoiDetailReview review
        {
            get { return _review; }
            set { _review = value; }
        }
        /// <summary>
        /// Each gas price entry is written as its own tag-4 record with key byte 0x22; an empty
        /// list writes nothing, and reading appends to whatever the list already holds.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoPoiDetailGasPrice> _gasPrice = new global::System.Collections.Generic.List<ProtoPoiDetailGasPrice>();
        [global::ProtoBuf.ProtoMember(4, Name=@"gasPrice", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoPoiDetailGasPrice> gasPrice
        {
            get { return _gasPrice; }
        }
        private readonly global::System.Collections.Generic.List<ProtoPoiDetailDeal> _deal = new global::System.Collections.Generic.List<ProtoPoiDetailDeal>();
        [global::ProtoBuf.ProtoMember(5, Name=@"deal", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoPoiDetailDeal> deal
        {
            get { return _deal; }
        }
        /// <summary>
        /// Defaults to empty; a filled error text travels alongside whatever sections are set,
        /// since nothing in this type makes it exclusive with them.
        /// </summary>
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string errorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
