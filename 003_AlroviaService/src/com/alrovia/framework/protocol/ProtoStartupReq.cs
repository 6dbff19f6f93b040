/*
 * Defines a protobuf-net request message holding a 64-bit integer and an optional nested
 * ProtoSyncResourceReq. Zero and null equal their declared defaults and are omitted when writing.
 */
using global::System.ComponentModel;

namespace com.alrovia.framework.protocol
{
  [global::ProtoBuf.ProtoContract(Name=@"ProtoStartupReq")]
  public class ProtoStartupReq : global::ProtoBuf.IExtensible
  {
    public ProtoStartupReq() {}
    
    /// <summary>
    /// TwosComplement stores the long as a plain varint, so small positive values take few bytes
    /// while any negative value takes ten. A value of 0 is never written and reads back as 0.
    /// </summary>
    private long _sharedTime = default(long);
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"sharedTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(long))]
    public long sharedTime
    {
      get { return _sharedTime; }
      set { _sharedTime = value; }
    }
    private ProtoSyncResourceReq _syncResourceReq = null;
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"syncResourceReq", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    public ProtoSyncResourceReq syncResourceReq
    {
      get { return _syncResourceReq; }
      set { _syncResourceReq = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
