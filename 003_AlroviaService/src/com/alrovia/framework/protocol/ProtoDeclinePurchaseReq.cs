/*
 * Sends a single 64-bit orderId under tag 1. An orderId of zero equals the declared default and is
 * omitted, so the receiver sees the same zero it would get from an empty message.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
	[global::ProtoBuf.ProtoContract(Name="ProtoDeclinePurchaseReq")]
  public class ProtoDeclinePurchaseReq : global::ProtoBuf.IExtensible
  {
    private long _orderId;
		
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"orderId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(long))]
    public long orderId
    {
      get { return _orderId; }
      set { _orderId = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
