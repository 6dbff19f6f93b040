/*
 * Protocol-buffer response for an ad lookup, read and written by protobuf-net. It holds a status
 * and error message, the ad's id and source, brand and tagline text, a logo as a name and raw
 * bytes, the address as display text and as a nested ProtoStop, and a POI id. Numbers and strings
 * default to zero or the empty string, while the logo bytes and the nested address default to
 * null, so callers must check those two before use. Unknown fields survive a round trip through
 * the extension object.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace com.alrovia.framework.protocol {
  [global::ProtoBuf.ProtoContractAttribute(Name = @"ProtoAdsBasicResp")]
  public class ProtoAdsBasicResp : global::ProtoBuf.IExtensible {
    public ProtoAdsBasicResp() {}


    /// <summary>
    /// Encoded as a varint under field 1 and read from whatever the server sends.
    /// </summary>
    private int _status = default(int);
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

    private long _adsId = default(long);
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"adsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long adsId {
      get { return _adsId; }
      set { _adsId = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"adSource", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string adSource {
      get { return _adSource; }
      set { _adSource = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"brandName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string brandName {
      get { return _brandName; }
      set { _brandName = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"tagline", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string tagline {
      get { return _tagline; }
      set { _tagline = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name=@"logoName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string logoName {
      get { return _logoName; }
      set { _logoName = value; }
    }

    /// <summary>
    /// Null when the field was not present in the decoded message.
    /// </summary>
    private byte[] _logoImage = null;
    [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name=@"logoImage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public byte[] logoImage {
      get { return _logoImage; }
      set { _logoImage = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name=@"addressDisplay", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string addressDisplay {
      get { return _addressDisplay; }
      set { _addressDisplay = value; }
    }

    /// <summary>
    /// Serialized as an embedded message through ProtoStop's own contract; null when the field is
    /// absent.
    /// </summary>
    private com.alrovia.framework.protocol.ProtoStop _address = null;
    [global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name=@"address", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public com.alrovia.framework.protocol.ProtoStop address {
      get { return _address; }
      set { _address = value; }
    }

    private long _poiId = default(long);
    /// <summary>
    /// Eleven is the highest field number here; any new field needs a number this contract does not
    /// already use.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(11, IsRequired = false, Name=@"poiId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long poiId {
      get { return _poiId; }
      set { _poiId = value; }
    }

    /// <summary>
    /// Backing fields for the string properties; each starts empty, so those getters return null
    /// only if null is assigned.
    /// </summary>
    private string _errorMessage = "";
    private string _adSource = "";
    private string _brandName = "";
    private string _tagline = "";
    private string _logoName = "";
    private string _addressDisplay = "";
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#pragma warning restore 1591, 0612, 3021
#endregion
