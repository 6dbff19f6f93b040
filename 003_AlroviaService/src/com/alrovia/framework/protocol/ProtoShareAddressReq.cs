/*
 * Defines a protobuf-net request message made of three strings, two optional nested messages
 * (ProtoStop and ProtoBasePoi) and a repeated list of ProtoContactInfo. Null nested messages and
 * empty strings equal their declared defaults and are not written. As a result, a reader cannot
 * tell an explicitly empty string from an absent one. contactList is filled in place because it
 * has no setter, and unrecognised fields survive a round trip through the extension object.
 */
using System.Collections.Generic;
using global::System.ComponentModel;

namespace com.alrovia.framework.protocol
{
  [global::ProtoBuf.ProtoContract(Name=@"ProtoShareAddressReq")]
  public class ProtoShareAddressReq : global::ProtoBuf.IExtensible
  {
    public ProtoShareAddressReq() {}
    
    private string _label = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"label", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string label
    {
      get { return _label; }
      set { _label = value; }
    }
    private string _senderPTN = "";
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"senderPTN", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string senderPTN
    {
      get { return _senderPTN; }
      set { _senderPTN = value; }
    }
    /// <summary>
    /// stop and poi are independent fields. The class does not check whether one, both or neither
    /// is set, and a field that was not sent reads back as null.
    /// </summary>
    private ProtoStop _stop = null;
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"stop", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    public ProtoStop stop
    {
      get { return _stop; }
      set { _stop = value; }
    }
    private ProtoBasePoi _poi = null;
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"poi", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    public ProtoBasePoi poi
    {
      get { return _poi; }
      set { _poi = value; }
    }
    /// <summary>
    /// On read, each contact arriving under field 5 is appended in order. Reading into an instance
    /// that already holds contacts adds to them instead of replacing them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProtoContactInfo> _contactList = new global::System.Collections.Generic.List<ProtoContactInfo>();
    [global::ProtoBuf.ProtoMember(5, Name=@"contactList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProtoContactInfo> contactList
    {
      get { return _contactList; }
    }
  
    private string _serverSendMode = "";
    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"serverSendMode", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string serverSendMode
    {
      get { return _serverSendMode; }
      set { _serverSendMode = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
