/*
 * Returns a list of ProtoMovieItem records under field 1 as a protobuf-net message.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoMovieListResp")]
    public class ProtoMovieListResp : global::ProtoBuf.IExtensible
    {
        public ProtoMovieListResp() {}

        /// <summary>
        /// Binary reading matches on tag 1, not on the name moiveList. Renaming the property or the
        /// attribute Name therefore leaves existing data readable, while changing the tag does not.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoMovieItem> _moiveList = new global::System.Collections.Generic.List<ProtoMovieItem>();
        [global::ProtoBuf.ProtoMember(1, Name=@"moiveList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoMovieItem> moiveList
        {
            get { return _moiveList; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
