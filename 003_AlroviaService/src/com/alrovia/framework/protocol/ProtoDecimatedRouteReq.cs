/*
 * Asks for data identified by an integer route path id and a session string, encoded as tags 1 and
 * 2. Both fields start at their declared defaults, zero and the empty string, and protobuf-net
 * omits values equal to those defaults. An untouched request therefore serializes to an empty
 * message.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
	[global::ProtoBuf.ProtoContract(Name="ProtoDecimatedRouteReq")]
  public class ProtoDecimatedRouteReq : global::ProtoBuf.IExtensible
  {
    private int _routePathId;

    /// <summary>
    /// Initialised to "" so that it matches DefaultValue("") and a reader never sees null for a
    /// missing field.
    /// </summary>
    private string _navSessionID = "";

  	[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"routePathId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int routePathId
    {
      get { return _routePathId; }
      set { _routePathId = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"navSessionID", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
