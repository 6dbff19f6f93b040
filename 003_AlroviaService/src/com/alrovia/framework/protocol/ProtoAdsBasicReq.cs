/*
 * Protocol-buffer request carrying one ad identifier as field 1, encoded as a signed varint;
 * unknown fields are kept in the extension object.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace com.alrovia.framework.protocol {
  [global::ProtoBuf.ProtoContractAttribute(Name = @"ProtoAdsBasicReq")]
  public class ProtoAdsBasicReq : global::ProtoBuf.IExtensible {
    public ProtoAdsBasicReq() {}


    /// <summary>
    /// Zero is both the initial value and the declared default.
    /// </summary>
    private long _adsId = default(long);
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"adsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long adsId {
      get { return _adsId; }
      set { _adsId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#pragma warning restore 1591, 0612, 3021
#endregion
