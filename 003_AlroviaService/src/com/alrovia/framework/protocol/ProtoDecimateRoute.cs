/*
 * Describes one route entry as seven optional protobuf fields: int and long counters, a byte
 * array, a string and another int. ProtoDecimatedMultiRouteResp.decimateRoutes holds instances of
 * it. No member depends on another, so the fields can be set in any order, either by setters or by
 * deserialization.
 */
namespace com {
namespace alrovia {
namespace framework {
namespace protocol {
[global::ProtoBuf.ProtoContract(Name="ProtoDecimateRoute")]
public  class ProtoDecimateRoute : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Holds fields read with numbers this contract does not declare. GetExtensionObject creates
    /// the store lazily when createIfMissing is true, and the serializer writes its contents back
    /// out, so such fields survive a read-then-write round trip.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    
    
    /// <summary>
    /// TwosComplement writes a plain varint. A value of 5 takes one byte, while -1 is sign-extended
    /// to ten bytes. A value of 0 matches the default and is not written at all, and the same holds
    /// for the other int and long fields here.
    /// </summary>
    private int _routePathId = default(int);
    [global::System.ComponentModel.DefaultValue(default(int))]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="routePathId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int routePathId
    {
        get { return _routePathId; }
        set { _routePathId = value; }
    }
    private long _staticETA = default(long);
    [global::System.ComponentModel.DefaultValue(default(long))]
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="staticETA", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long staticETA
    {
        get { return _staticETA; }
        set { _staticETA = value; }
    }
    private long _delayTime = default(long);
    [global::System.ComponentModel.DefaultValue(default(long))]
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="delayTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long delayTime
    {
        get { return _delayTime; }
        set { _delayTime = value; }
    }
    private int _totalDistance = default(int);
    [global::System.ComponentModel.DefaultValue(default(int))]
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="totalDistance", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int totalDistance
    {
        get { return _totalDistance; }
        set { _totalDistance = value; }
    }
    
    
    /// <summary>
    /// The array stays null, and unwritten, until it is set. When set, it is written as one
    /// length-prefixed field, and this class does not interpret the bytes.
    /// </summary>
    private byte[] _routeBin = null;
    [global::System.ComponentModel.DefaultValue(null)]
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="routeBin", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] routeBin
    {
        get { return _routeBin; }
        set { _routeBin = value; }
    }
    
    
    private string _notused1 = "";
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="notused1", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string notused1
    {
        get { return _notused1; }
        set { _notused1 = value; }
    }
    
    
    private int _notused2 = default(int);
    [global::System.ComponentModel.DefaultValue(default(int))]
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="notused2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int notused2
    {
        get { return _notused2; }
        set { _notused2 = value; }
    }
    
    
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}
  
}
    }
}
}
