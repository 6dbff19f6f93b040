/*
 * Carries the same five request fields as ProtoDecimatedMultiRouteReq, with the same numbers and
 * wire formats, so bytes written from either type read back field for field into the other. Only
 * the contract name differs between the two.
 */
namespace com {
namespace alrovia {
namespace framework {
namespace protocol {
[global::ProtoBuf.ProtoContract(Name="ProtoDecimatedMultiRouteWithSegmentReq")]
public  class ProtoDecimatedMultiRouteWithSegmentReq : global::ProtoBuf.IExtensible
{
    private global::ProtoBuf.IExtension extensionObject;
    
    
    /// <summary>
    /// Null is the default, and a null stop is omitted. When set, the stop is written under field 1
    /// as a length-prefixed nested message.
    /// </summary>
    private ProtoStop _destStop = null;
    [global::System.ComponentModel.DefaultValue(null)]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="destStop", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ProtoStop destStop
    {
        get { return _destStop; }
        set { _destStop = value; }
    }
    
    
    /// <summary>
    /// This string and navSessionID are both skipped when empty and read back as empty when absent,
    /// so empty and unset look the same to a reader.
    /// </summary>
    private string _lastKnownHeading = "";
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="lastKnownHeading", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string lastKnownHeading
    {
        get { return _lastKnownHeading; }
        set { _lastKnownHeading = value; }
    }
    
    
    private int _routeStyle = default(int);
    [global::System.ComponentModel.DefaultValue(default(int))]
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="routeStyle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int routeStyle
    {
        get { return _routeStyle; }
        set { _routeStyle = value; }
    }
    /// <summary>
    /// Zero is skipped, and a negative value is sign-extended to a ten-byte varint.
    /// </summary>
    private int _avoidSetting = default(int);
    [global::System.ComponentModel.DefaultValue(default(int))]
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="avoidSetting", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int avoidSetting
    {
        get { return _avoidSetting; }
        set { _avoidSetting = value; }
    }
    
    
    private string _navSessionID = "";
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="navSessionID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string navSessionID
    {
        get { return _navSessionID; }
        set { _navSessionID = value; }
    }
    
    
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}
  
}
    }
}
}
