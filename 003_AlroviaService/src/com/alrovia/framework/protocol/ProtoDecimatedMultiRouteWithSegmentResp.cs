/*
 * Returns an int status, an error string, a list of ProtoDecimateRouteWithSegment entries and the
 * session id as fields 1 to 4, numbered like ProtoDecimatedMultiRouteResp. A status of 0 and empty
 * strings are left off the wire, so a response that sets none of them serializes only its routes.
 */
namespace com {
namespace alrovia {
namespace framework {
namespace protocol {

using System.Collections.Generic;


[global::ProtoBuf.ProtoContract(Name="ProtoDecimatedMultiRouteWithSegmentResp")]
public  class ProtoDecimatedMultiRouteWithSegmentResp : global::ProtoBuf.IExtensible
{
    private global::ProtoBuf.IExtension extensionObject;
    
    
    private int _status = default(int);
    [global::System.ComponentModel.DefaultValue(default(int))]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int status
    {
        get { return _status; }
        set { _status = value; }
    }
    
    
    private string _errorMessage = "";
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string errorMessage
    {
        get { return _errorMessage; }
        set { _errorMessage = value; }
    }
    
    
    /// <summary>
    /// The list exists from construction and cannot be swapped. Deserialization appends one
    /// ProtoDecimateRouteWithSegment per field-3 entry, so reading two messages into the same
    /// instance concatenates their routes.
    /// </summary>
    private readonly List<ProtoDecimateRouteWithSegment> _decimateRoutes = new List<ProtoDecimateRouteWithSegment>();
    [global::ProtoBuf.ProtoMember(3, Name="decimateRoutes", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<ProtoDecimateRouteWithSegment> decimateRoutes
    {
        get { return _decimateRoutes; }
    }
    
    
    private string _navSessionID = "";
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="navSessionID", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
