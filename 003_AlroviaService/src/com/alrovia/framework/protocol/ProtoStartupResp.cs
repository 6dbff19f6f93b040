/*
 * Defines a protobuf-net response message of sixteen fields: two integers, a bool, a repeated
 * string list and twelve strings. Every scalar has a declared default (0, false or ""), and
 * protobuf-net skips a member whose value matches its default. A response therefore carries only
 * the fields set to non-default values, and every other field reads back as its default. Unknown
 * fields are retained by the extension object and written again on re-serialization.
 */
using System.Collections.Generic;
using global::System.ComponentModel;

namespace com.alrovia.framework.protocol
{
  [global::ProtoBuf.ProtoContract(Name=@"ProtoStartupResp")]
  public class ProtoStartupResp : global::ProtoBuf.IExtensible
  {
    public ProtoStartupResp() {}
    
    /// <summary>
    /// Zero is the default and is never written, so a receiver cannot distinguish a sent status of
    /// 0 from an absent one.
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
    /// <summary>
    /// The upgrade fields 3 to 8 are independent strings. Nothing here requires them to be set
    /// together, so an empty upgradeUrl with a non-empty upgradeType is still a valid message to
    /// the serializer.
    /// </summary>
    private string _upgradeType = "";
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"upgradeType", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string upgradeType
    {
      get { return _upgradeType; }
      set { _upgradeType = value; }
    }
    private string _upgradeFileName = "";
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"upgradeFileName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string upgradeFileName
    {
      get { return _upgradeFileName; }
      set { _upgradeFileName = value; }
    }
    /// <summary>
    /// Kept as text. Comparing two versions as plain strings would order "10" before "9", so the
    /// value needs parsing before any ordering.
    /// </summary>
    private string _upgradeVersion = "";
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"upgradeVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string upgradeVersion
    {
      get { return _upgradeVersion; }
      set { _upgradeVersion = value; }
    }
    private string _upgradeUrl = "";
    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"upgradeUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string upgradeUrl
    {
      get { return _upgradeUrl; }
      set { _upgradeUrl = value; }
    }
    private string _upgradeSummary = "";
    [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name=@"upgradeSummary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string upgradeSummary
    {
      get { return _upgradeSummary; }
      set { _upgradeSummary = value; }
    }
    private string _upgradeBuildNumber = "";
    [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name=@"upgradeBuildNumber", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string upgradeBuildNumber
    {
      get { return _upgradeBuildNumber; }
      set { _upgradeBuildNumber = value; }
    }
    /// <summary>
    /// Written as a TwosComplement varint: a value such as 3 costs one byte, and a negative one
    /// costs ten.
    /// </summary>
    private int _sharedAddressNumber = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name=@"sharedAddressNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int sharedAddressNumber
    {
      get { return _sharedAddressNumber; }
      set { _sharedAddressNumber = value; }
    }
    /// <summary>
    /// false equals the default and is omitted, so only a true value appears on the wire, as field
    /// 10 with the single varint byte 1.
    /// </summary>
    private bool _needSyncResource = default(bool);
    [global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name=@"needSyncResource", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
    public bool needSyncResource
    {
      get { return _needSyncResource; }
      set { _needSyncResource = value; }
    }
    /// <summary>
    /// Filled in place on read because there is no setter. Merging two payloads into one instance
    /// concatenates their entries, and an empty list adds nothing to the output.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _browserPageVersions = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(11, Name=@"browserPageVersions", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> browserPageVersions
    {
      get { return _browserPageVersions; }
    }
  
    private string _applicationNum = "";
    [global::ProtoBuf.ProtoMemberAttribute(12, IsRequired = false, Name=@"applicationNum", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string applicationNum
    {
      get { return _applicationNum; }
      set { _applicationNum = value; }
    }
    private string _dataProvider = "";
    [global::ProtoBuf.ProtoMemberAttribute(13, IsRequired = false, Name=@"dataProvider", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string dataProvider
    {
      get { return _dataProvider; }
      set { _dataProvider = value; }
    }
    /// <summary>
    /// The minimum and maximum are separate strings with no ordering check here. An empty value
    /// cannot be told apart from one that was never sent.
    /// </summary>
    private string _minOSVersion = "";
    [global::ProtoBuf.ProtoMemberAttribute(14, IsRequired = false, Name=@"minOSVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string minOSVersion
    {
      get { return _minOSVersion; }
      set { _minOSVersion = value; }
    }
    private string _maxOSVersion = "";
    [global::ProtoBuf.ProtoMemberAttribute(15, IsRequired = false, Name=@"maxOSVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string maxOSVersion
    {
      get { return _maxOSVersion; }
      set { _maxOSVersion = value; }
    }
    private string _copyright = "";
    [global::ProtoBuf.ProtoMemberAttribute(16, IsRequired = false, Name=@"copyright", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string copyright
    {
      get { return _copyright; }
      set { _copyright = value; }
    }

    /// <summary>
    /// Left null until GetExtensionObject is called with createIfMissing true. It then holds fields
    /// whose numbers this class does not declare, such as any above 16, so they are written back
    /// out on re-serialization.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
