/*
 * Protocol-buffer response carrying a status code as field 1 and an error message as field 2,
 * defaulting to zero and the empty string. protobuf-net reads and writes it by field number and
 * keeps unknown fields in the extension object.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace com.alrovia.framework.protocol {
  [global::ProtoBuf.ProtoContractAttribute(Name = @"ProtoSyncDSMContextResp")]
  public class ProtoSyncDSMContextResp : global::ProtoBuf.IExtensible {
    public ProtoSyncDSMContextResp() {}


    private int _status = default(int);
    /// <summary>
    /// Encoded as a varint; a negative status takes ten bytes on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int status {
      get { return _status; }
      set { _status = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string errorMessage {
      get { return _errorMessage; }
      set { _errorMessage = value; }
    }

    /// <summary>
    /// Starts empty, so errorMessage is not null on a new message or on a decoded one that lacks
    /// field 2.
    /// </summary>
    private string _errorMessage = "";
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#pragma warning restore 1591, 0612, 3021
#endregion
