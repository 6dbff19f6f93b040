/*
 * Wraps a single string under tag 1 so that it can travel as a nested message, as in the signal
 * field of ProtoDSRReq; an empty signal equals the declared default and is not written.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
	[global::ProtoBuf.ProtoContract(Name="ProtoDSRSignal")]
  public class ProtoDSRSignal : global::ProtoBuf.IExtensible
  {
    private string _signal = "";

  	[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"signal", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string signal
    {
      get { return _signal; }
      set { _signal = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
