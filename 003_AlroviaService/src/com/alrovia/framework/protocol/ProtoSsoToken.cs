/*
 * Defines a protobuf-net message wrapping a single string under field 1. An empty token equals the
 * declared default and is left off the wire, so with no unknown fields held, the message encodes
 * to zero bytes. Unknown fields are preserved in the extension object.
 */
using global::System.ComponentModel;

namespace com.alrovia.framework.protocol
{
  [global::ProtoBuf.ProtoContract(Name=@"ProtoSsoToken")]
  public class ProtoSsoToken : global::ProtoBuf.IExtensible
  {
    public ProtoSsoToken() {}
    
    private string _ssoToken = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"ssoToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string ssoToken
    {
      get { return _ssoToken; }
      set { _ssoToken = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
