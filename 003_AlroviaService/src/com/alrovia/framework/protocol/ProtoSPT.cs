/*
 * Defines a protobuf-net message holding four integers and a byte array under field numbers 1 to
 * 5. Every member is optional with a declared default, and protobuf-net leaves a value equal to
 * its default off the wire. So zero integers and a null array are not written, and they read back
 * as those defaults. Fields this class does not map are kept in the extension object and written
 * out again.
 */
using global::System.ComponentModel;

namespace com.alrovia.framework.protocol
{
  [global::ProtoBuf.ProtoContract(Name=@"ProtoSPT")]
  public class ProtoSPT : global::ProtoBuf.IExtensible
  {
    public ProtoSPT() {}
    
    /// <summary>
    /// The field number, not the property name, identifies the value on the wire, so renumbering a
    /// member breaks payloads already encoded with the old number. TwosComplement writes a plain
    /// varint: 5 takes one byte, while -1 is sign-extended and takes ten.
    /// </summary>
    private int _selectedRoutePathId = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"selectedRoutePathId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int selectedRoutePathId
    {
      get { return _selectedRoutePathId; }
      set { _selectedRoutePathId = value; }
    }
    private int _edgeStartIndex = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"edgeStartIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int edgeStartIndex
    {
      get { return _edgeStartIndex; }
      set { _edgeStartIndex = value; }
    }
    private int _edgeEndIndex = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"edgeEndIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int edgeEndIndex
    {
      get { return _edgeEndIndex; }
      set { _edgeEndIndex = value; }
    }
    private int _rawSPTSize = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"rawSPTSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int rawSPTSize
    {
      get { return _rawSPTSize; }
      set { _rawSPTSize = value; }
    }
    /// <summary>
    /// The getter returns the stored array itself rather than a copy, so changing its bytes changes
    /// the message.
    /// </summary>
    private byte[] _binData = null;
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"binData", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    public byte[] binData
    {
      get { return _binData; }
      set { _binData = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
