/*
 * Sends a repeated list of ProtoProperty messages under tag 1 and nothing else. The list is
 * created once and exposed without a setter, so it is populated with Add, and deserialization
 * appends into it.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace com.alrovia.framework.protocol
{
	[global::ProtoBuf.ProtoContract(Name="ProtoDsmReq")]
  public class ProtoDsmReq : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// An empty list writes nothing, so a request with no properties serializes to zero bytes.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProtoProperty> _dsmProperty = new global::System.Collections.Generic.List<ProtoProperty>();
  	[global::ProtoBuf.ProtoMember(1, Name=@"dsmProperty", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProtoProperty> dsmProperty
    {
      get { return _dsmProperty; }
    }
  

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
