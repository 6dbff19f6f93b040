/*
 * Protocol-buffer request with two string fields, ptn as field 1 and userId as field 2, both empty
 * by default. protobuf-net serializes them by field number, and the extension object holds any
 * fields it does not recognize.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace com.alrovia.framework.protocol {
  [global::ProtoBuf.ProtoContractAttribute(Name = @"ProtoSyncDSMContextReq")]
  public class ProtoSyncDSMContextReq : global::ProtoBuf.IExtensible {
    public ProtoSyncDSMContextReq() {}

    /// <summary>
    /// The initializer and the DefaultValue attribute both use the empty string; keep them equal
    /// when editing.
    /// </summary>
    private string _ptn = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"ptn", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ptn {
      get { return _ptn; }
      set { _ptn = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"userId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string userId {
      get { return _userId; }
      set { _userId = value; }
    }

    /// <summary>
    /// Backing field for userId, declared after its property and starting empty.
    /// </summary>
    private string _userId = "";
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#pragma warning restore 1591, 0612, 3021
#endregion
