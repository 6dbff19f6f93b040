/*
 * Defines a protobuf-net response message with an integer status and an error string. A status of
 * zero and an empty message equal their defaults and are not written. So a payload with neither
 * field decodes to status 0 and "", exactly as one that carried those values.
 */
using global::System.ComponentModel;

namespace com.alrovia.framework.protocol
{
  [global::ProtoBuf.ProtoContract(Name=@"ProtoShareAddressResp")]
  public class ProtoShareAddressResp : global::ProtoBuf.IExtensible
  {
    public ProtoShareAddressResp() {}
    
    /// <summary>
    /// Encoded as a plain varint, so a negative status occupies ten bytes on the wire.
    /// </summary>
    private int _status = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int status
    {
      get { return _status; }
      set { _status = value; }
    }
    private string _errorMessage = "";
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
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
