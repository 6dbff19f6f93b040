/*
 * Carries two optional string fields through protobuf-net, name as field 1 and ptn as field 2, and
 * keeps any undeclared fields it reads in an extension store so that they are written back out.
 */
namespace com {
namespace alrovia {
namespace framework {
namespace protocol {
[global::ProtoBuf.ProtoContract(Name="ProtoContactInfo")]
public  class ProtoContactInfo : global::ProtoBuf.IExtensible
{
    private global::ProtoBuf.IExtension extensionObject;
    
    
    /// <summary>
    /// An empty name equals the DefaultValue and is left off the wire; a reader that finds no field
    /// 1 keeps this empty-string initializer.
    /// </summary>
    private string _name = "";
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string name
    {
        get { return _name; }
        set { _name = value; }
    }
    
    
    private string _ptn = "";
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="ptn", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string ptn
    {
        get { return _ptn; }
        set { _ptn = value; }
    }
    
    
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}
  
}
    }
}
}
