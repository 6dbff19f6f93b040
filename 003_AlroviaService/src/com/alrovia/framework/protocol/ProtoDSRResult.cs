/*
 * Describes one entry made of a confidence value, literal text and a repeated list of ProtoParse
 * messages, under tags 1 to 3. Each ProtoParse in parses is written as its own length-delimited
 * entry under tag 3, in list order, and read back in the same order.
 */
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
	[global::ProtoBuf.ProtoContract(Name="ProtoDSRResult")]
  public class ProtoDSRResult : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Starts as the empty string to match its DefaultValue, so an unset literal is not serialized
    /// and deserializes to "" rather than null.
    /// </summary>
    private string _literal = "";
    private double _confidence;

    /// <summary>
    /// Has no setter, so parses are added with Add, and deserialization appends into this same
    /// instance.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProtoParse> _parses = new global::System.Collections.Generic.List<ProtoParse>();

  	[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"confidence", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(double))]
    public double confidence
    {
      get { return _confidence; }
      set { _confidence = value; }
    }

  	[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"literal", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string literal
    {
      get { return _literal; }
      set { _literal = value; }
    }
  	[global::ProtoBuf.ProtoMember(3, Name=@"parses", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProtoParse> parses
    {
      get { return _parses; }
    }
  

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
