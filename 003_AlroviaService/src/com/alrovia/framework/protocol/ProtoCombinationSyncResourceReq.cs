/*
 * Request message made only of a repeated list of ProtoSyncResourceInfo entries under tag 1.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoCombinationSyncResourceReq")]
    public class ProtoCombinationSyncResourceReq : global::ProtoBuf.IExtensible
    {
        public ProtoCombinationSyncResourceReq() {}

        /// <summary>
        /// Readonly and never null; protobuf-net appends each decoded entry, and entries are sent
        /// in the order they were added.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoSyncResourceInfo> _syncResourceInfo = new global::System.Collections.Generic.List<ProtoSyncResourceInfo>();
        [global::ProtoBuf.ProtoMember(1, Name=@"syncResourceInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoSyncResourceInfo> syncResourceInfo
        {
            get { return _syncResourceInfo; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
