/*
 * Defines a protobuf-net message with two strings and three repeated string lists. The lists are
 * readonly and have no setters, so deserialization appends into the existing instances and callers
 * fill them through Add. An empty list writes nothing. Empty strings match the declared default
 * and are omitted, and unknown fields are held in the extension object for re-serialization.
 */
using System.Collections.Generic;
using global::System.ComponentModel;

namespace com.alrovia.framework.protocol
{
  [global::ProtoBuf.ProtoContract(Name=@"ProtoServiceItem")]
  public class ProtoServiceItem : global::ProtoBuf.IExtensible
  {
    public ProtoServiceItem() {}
    
    private string _serviceItemType = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"serviceItemType", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string serviceItemType
    {
      get { return _serviceItemType; }
      set { _serviceItemType = value; }
    }
    /// <summary>
    /// The list can only be changed in place. Merging a second payload into the same instance
    /// appends its entries after the current ones rather than replacing them, and duplicates are
    /// kept as separate entries.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _urlEntry = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(2, Name=@"urlEntry", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> urlEntry
    {
      get { return _urlEntry; }
    }
  
    private readonly global::System.Collections.Generic.List<string> _urlItem = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(3, Name=@"urlItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> urlItem
    {
      get { return _urlItem; }
    }
  
    private string _serviceDomainName = "";
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"serviceDomainName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string serviceDomainName
    {
      get { return _serviceDomainName; }
      set { _serviceDomainName = value; }
    }
    private readonly global::System.Collections.Generic.List<string> _actions = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(5, Name=@"actions", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> actions
    {
      get { return _actions; }
    }

    /// <summary>
    /// Created lazily on request; it keeps fields this class does not declare so they survive a
    /// read-then-write round trip.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
