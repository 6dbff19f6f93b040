/*
 * Enumerates one status, OK, carried on the wire as 0.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoStatusCode")]
    public enum ProtoStatusCode
    {
        [global::ProtoBuf.ProtoEnum(Name=@"OK")]
        OK = 0
    }
}
