/*
 * Four kinds numbered 0 to 3 on the wire; renumbering or reordering the values changes their
 * meaning in data already written.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoStopPoiType")]
    public enum ProtoStopPoiType
    {
        [global::ProtoBuf.ProtoEnum(Name=@"PROTO_STOP")]
        PROTO_STOP = 0,
        [global::ProtoBuf.ProtoEnum(Name=@"PROTO_POI")]
        PROTO_POI = 1,
        [global::ProtoBuf.ProtoEnum(Name=@"PROTO_STOP_RECENT")]
        PROTO_STOP_RECENT = 2,
        [global::ProtoBuf.ProtoEnum(Name=@"PROTO_POI_RECENT")]
        PROTO_POI_RECENT = 3
    }
}
