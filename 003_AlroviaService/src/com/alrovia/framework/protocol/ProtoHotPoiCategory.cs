/*
 * Describes one node in a tree of categories: an id, a name and an imageId string, plus child
 * nodes of the same type. Each child is nested inside its parent's field 4 when serialized.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoHotPoiCategory")]
    public class ProtoHotPoiCategory : global::ProtoBuf.IExtensible
    {
        public ProtoHotPoiCategory() {}

        /// <summary>
        /// An id of 0 is the default and is not written, so a node whose id is 0 reads back the
        /// same as one with no id.
        /// </summary>
        private long _id = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _imageId = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"imageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string imageId
        {
            get { return _imageId; }
            set { _imageId = value; }
        }
        /// <summary>
        /// This list refers to its own type, and each level of the tree adds one nested message.
        /// The structure must therefore be a tree: a node that appears among its own descendants
        /// cannot be written as nested messages.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoHotPoiCategory> _subHotCategories = new global::System.Collections.Generic.List<ProtoHotPoiCategory>();
        [global::ProtoBuf.ProtoMember(4, Name=@"subHotCategories", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoHotPoiCategory> subHotCategories
        {
            get { return _subHotCategories; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
