/*
 * Pairs a version string under tag 1 with a repeated list of ProtoACE40Field entries under tag 2;
 * unknown tags are kept in the extension object for the next serialization.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoACE40Template")]
    public class ProtoACE40Template : global::ProtoBuf.IExtensible
    {
        public ProtoACE40Template() {}

        private string _version = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        /// <summary>
        /// The list is readonly and created with the object, so it is never null; protobuf-net
        /// appends decoded entries to it, and an empty list puts nothing on the wire.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoACE40Field> _field = new global::System.Collections.Generic.List<ProtoACE40Field>();
        [global::ProtoBuf.ProtoMember(2, Name=@"field", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoACE40Field> field
        {
            get { return _field; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
