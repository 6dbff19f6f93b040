/*
 * Defines a protobuf-net message pairing a version string with a repeated list of nested
 * ProtoServiceItem messages, each encoded as a length-delimited submessage under field 2. The list
 * has no setter, so readers fill it in place, and an empty list adds nothing to the output.
 */
using System.Collections.Generic;
using global::System.ComponentModel;

namespace com.alrovia.framework.protocol
{
  [global::ProtoBuf.ProtoContract(Name=@"ProtoServiceMapping")]
  public class ProtoServiceMapping : global::ProtoBuf.IExtensible
  {
    public ProtoServiceMapping() {}
    
    private string _serviceVersion = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"serviceVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string serviceVersion
    {
      get { return _serviceVersion; }
      set { _serviceVersion = value; }
    }
    /// <summary>
    /// Items keep their wire order, and a repeated item becomes a second entry rather than being
    /// merged into the first.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProtoServiceItem> _serviceItems = new global::System.Collections.Generic.List<ProtoServiceItem>();
    [global::ProtoBuf.ProtoMember(2, Name=@"serviceItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProtoServiceItem> serviceItems
    {
      get { return _serviceItems; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
