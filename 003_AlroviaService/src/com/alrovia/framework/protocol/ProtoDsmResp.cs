/*
 * Replies with a status code under tag 1 and error text under tag 2. A zero status with empty text
 * writes no bytes, and an empty message decodes back to that same pair.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
	[global::ProtoBuf.ProtoContract(Name="ProtoDsmResp")]
  public class ProtoDsmResp : global::ProtoBuf.IExtensible
  {
    private int _status;
    private string _errorMessage = "";

  	[global::System.ComponentModel.DefaultValueAttribute(default(int))]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int status
    {
      get { return _status; }
      set { _status = value; }
    }

    [global::System.ComponentModel.DefaultValueAttribute("")]
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string errorMessage
    {
      get { return _errorMessage; }
      set { _errorMessage = value; }
    }

    /// <summary>
    /// Keeps fields with undeclared tags so they are written again when this reply is
    /// re-serialized.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
