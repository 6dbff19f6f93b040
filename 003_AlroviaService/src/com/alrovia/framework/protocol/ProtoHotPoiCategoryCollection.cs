/*
 * Holds the top-level list of ProtoHotPoiCategory trees together with a version string, as one
 * protobuf-net message.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoHotPoiCategoryCollection")]
    public class ProtoHotPoiCategoryCollection : global::ProtoBuf.IExtensible
    {
        public ProtoHotPoiCategoryCollection() {}

        /// <summary>
        /// Only the root categories live here. Child categories are reached through each root's
        /// subHotCategories, so counting all categories means walking every tree.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoHotPoiCategory> _hotCategories = new global::System.Collections.Generic.List<ProtoHotPoiCategory>();
        [global::ProtoBuf.ProtoMember(1, Name=@"hotCategories", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoHotPoiCategory> hotCategories
        {
            get { return _hotCategories; }
        }
        /// <summary>
        /// Written after the list because of its higher tag. An empty version is omitted and reads
        /// back as "".
        /// </summary>
        private string _version = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
