/*
 * Extends the route entry with a list of ProtoRouteSegment items and two bool flags in fields 6 to
 * 8, while fields 1 to 5 keep the same numbers and formats as ProtoDecimateRoute.
 * ProtoDecimatedMultiRouteWithSegmentResp.decimateRoutes collects these entries. The segments list
 * is created along with the object and filled in place, so callers add to it rather than assign
 * it.
 */
namespace com {
namespace alrovia {
namespace framework {
namespace protocol {

using System.Collections.Generic;


[global::ProtoBuf.ProtoContract(Name="ProtoDecimateRouteWithSegment")]
public  class ProtoDecimateRouteWithSegment : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Works as in the other contracts: it receives undeclared fields on read and replays them on
    /// write.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    
    
    private int _routePathId = default(int);
    [global::System.ComponentModel.DefaultValue(default(int))]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="routePathId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int routePathId
    {
        get { return _routePathId; }
        set { _routePathId = value; }
    }
    /// <summary>
    /// Written as a varint. Zero is the default and is skipped, and under TwosComplement a negative
    /// value costs ten bytes.
    /// </summary>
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
    
    
    private byte[] _routeBin = null;
    [global::System.ComponentModel.DefaultValue(null)]
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="routeBin", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] routeBin
    {
        get { return _routeBin; }
        set { _routeBin = value; }
    }
    
    
    /// <summary>
    /// The list is readonly and getter-only, so it is never null and never replaced, and the
    /// serializer appends each incoming element to it. Deserializing three segments into an object
    /// that already holds two therefore leaves five. Each element is written as its own field-6
    /// entry, and an empty list writes nothing.
    /// </summary>
    private readonly List<ProtoRouteSegment> _segments = new List<ProtoRouteSegment>();
    [global::ProtoBuf.ProtoMember(6, Name="segments", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<ProtoRouteSegment> segments
    {
        get { return _segments; }
    }
    /// <summary>
    /// False equals the default and is omitted. True is written as a one-byte varint of 1, and
    /// ferryRoute behaves the same way.
    /// </summary>
    private bool _tollRoute = default(bool);
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="tollRoute", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool tollRoute
    {
        get { return _tollRoute; }
        set { _tollRoute = value; }
    }
    private bool _ferryRoute = default(bool);
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="ferryRoute", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool ferryRoute
    {
        get { return _ferryRoute; }
        set { _ferryRoute = value; }
    }
    
    
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}
  
}
    }
}
}
