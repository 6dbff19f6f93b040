/*
 * Returns a status code, error text, a byte array and a session string under tags 1 to 4. binData
 * is carried as an opaque length-prefixed bytes field, and nothing in this class inspects its
 * contents.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
	[global::ProtoBuf.ProtoContract(Name="ProtoDecimatedRouteResp")]
  public class ProtoDecimatedRouteResp : global::ProtoBuf.IExtensible
  {
    private int _status;
    private string _errorMessage = "";
    /// <summary>
    /// Null by default, matching DefaultValue(null), so no tag 3 is written unless an array is
    /// assigned. Callers must check for null before reading it.
    /// </summary>
    private byte[] _binData = default(byte[]);
    /// <summary>
    /// Uses tag 4 here but tag 2 in ProtoDecimatedRouteReq. Tag numbers belong to each message on
    /// its own, so each class must keep its own number to stay compatible with peers.
    /// </summary>
    private string _navSessionID = "";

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

    [global::System.ComponentModel.DefaultValueAttribute(null)]
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"binData", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] binData
    {
      get { return _binData; }
      set { _binData = value; }
    }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"navSessionID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string navSessionID
    {
      get { return _navSessionID; }
      set { _navSessionID = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
