/*
 * Defines a protobuf-net request message with two nested ProtoStop messages, two integers and a
 * string. dest takes field 1 and orig field 2, so swapping those numbers would silently exchange
 * the two stops in every existing payload. Defaults are omitted when writing, and unknown fields
 * are kept in the extension object.
 */
using global::System.ComponentModel;

namespace com.alrovia.framework.protocol
{
  [global::ProtoBuf.ProtoContract(Name=@"ProtoStaticRouteReq")]
  public class ProtoStaticRouteReq : global::ProtoBuf.IExtensible
  {
    public ProtoStaticRouteReq() {}
    
    /// <summary>
    /// A null stop is not written at all, and the reader then gets null rather than an empty
    /// ProtoStop. Reading lat or lon through a missing dest or orig therefore throws
    /// NullReferenceException.
    /// </summary>
    private ProtoStop _dest = null;
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"dest", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    public ProtoStop dest
    {
      get { return _dest; }
      set { _dest = value; }
    }
    private ProtoStop _orig = null;
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"orig", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    public ProtoStop orig
    {
      get { return _orig; }
      set { _orig = value; }
    }
    /// <summary>
    /// routeStyle and avoidSetting are plain integers with no range check in this class. A value of
    /// 0 is the default: it is not sent and reads back as 0.
    /// </summary>
    private int _routeStyle = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"routeStyle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int routeStyle
    {
      get { return _routeStyle; }
      set { _routeStyle = value; }
    }
    private int _avoidSetting = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"avoidSetting", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int avoidSetting
    {
      get { return _avoidSetting; }
      set { _avoidSetting = value; }
    }
    /// <summary>
    /// An empty session id equals the default and is not written, so it reads back as "" instead of
    /// null.
    /// </summary>
    private string _navSessionID = "";
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"navSessionID", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
