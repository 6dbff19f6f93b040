/*
 * Represents one parse as a type value plus seven optional nested parse messages, one for each
 * kind, under tags 2 to 8. parseType is a plain enum field, and nothing in this class checks that
 * the populated nested message matches it or that only one is set. Readers choose which field to
 * read from parseType, so producers must keep the two consistent. Unknown fields are kept in the
 * extension object.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
	[global::ProtoBuf.ProtoContract(Name="ProtoParse")]
  public class ProtoParse : global::ProtoBuf.IExtensible
  {
		/// <summary>
		/// Members go on the wire as their numbers, 1 to 8, so changing a number breaks
		/// compatibility with existing peers, while the member names do not appear in the binary
		/// encoding.
		/// </summary>
		[global::ProtoBuf.ProtoContract(Name="ProtoParseType")]
    public enum ProtoParseType
    {
            [global::ProtoBuf.ProtoEnum(Name="TYPE_POI_QUERY")]
      TYPE_POI_QUERY = 1,
            
            [global::ProtoBuf.ProtoEnum(Name="TYPE_POI_RESULTS")]
      TYPE_POI_RESULTS = 2,
            
            [global::ProtoBuf.ProtoEnum(Name="TYPE_ADDRESS")]
      TYPE_ADDRESS = 3,
            
            [global::ProtoBuf.ProtoEnum(Name="TYPE_TRAFFIC")]
      TYPE_TRAFFIC = 4,
            
            [global::ProtoBuf.ProtoEnum(Name="TYPE_AIRPORT")]
      TYPE_AIRPORT = 5,
            
            [global::ProtoBuf.ProtoEnum(Name="TYPE_PERSONALIZED")]
      TYPE_PERSONALIZED = 6,
            
            [global::ProtoBuf.ProtoEnum(Name="TYPE_COMMAND")]
      TYPE_COMMAND = 7,
            
            [global::ProtoBuf.ProtoEnum(Name="TYPE_LIST_NUMBER")]
      TYPE_LIST_NUMBER = 8
    }
  
    /// <summary>
    /// TYPE_POI_QUERY is both the starting value and the DefaultValue, so a parse of that type
    /// omits tag 1 entirely, and a reader that sees no tag 1 gets TYPE_POI_QUERY back. For example,
    /// TYPE_ADDRESS writes tag 1 with the value 3, while TYPE_POI_QUERY writes nothing.
    /// </summary>
    private ProtoParseType _parseType = ProtoParseType.TYPE_POI_QUERY;
    /// <summary>
    /// Each nested parse starts as null and is written only when assigned, so an unset kind costs
    /// no bytes and reads back as null.
    /// </summary>
    private ProtoAddressParse _addressParse = null;
    private ProtoPersonalizedParse _personalizedParse = null;
    private ProtoPoiQueryParse _poiQueryParse = null;
    private ProtoPoiResultsParse _poiResulstParse = null;
    private ProtoAirportParse _airportParse = null;
    private ProtoCommandParse _commandParse = null;
    private ProtoListNumberParse _listNumberParse = null;

    [global::System.ComponentModel.DefaultValueAttribute(ProtoParseType.TYPE_POI_QUERY)]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"parseType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ProtoParseType parseType
    {
      get { return _parseType; }
      set { _parseType = value; }
    }
    /// <summary>
    /// Tags 2 to 8 pair one to one with the nested message types, so a new kind needs a new enum
    /// member and a tag not used elsewhere in this message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"addressParse", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(ProtoAddressParse))]
    public ProtoAddressParse addressParse
    {
      get { return _addressParse; }
      set { _addressParse = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"personalizedParse", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(ProtoPersonalizedParse))]
    public ProtoPersonalizedParse personalizedParse
    {
      get { return _personalizedParse; }
      set { _personalizedParse = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"poiQueryParse", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(ProtoPoiQueryParse))]
    public ProtoPoiQueryParse poiQueryParse
    {
      get { return _poiQueryParse; }
      set { _poiQueryParse = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"poiResulstParse", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(ProtoPoiResultsParse))]
    public ProtoPoiResultsParse poiResulstParse
    {
      get { return _poiResulstParse; }
      set { _poiResulstParse = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"airportParse", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(ProtoAirportParse))]
    public ProtoAirportParse airportParse
    {
      get { return _airportParse; }
      set { _airportParse = value; }
    }
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"commandParse", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(ProtoCommandParse))]
    public ProtoCommandParse commandParse
    {
      get { return _commandParse; }
      set { _commandParse = value; }
    }
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"listNumberParse", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(ProtoListNumberParse))]
    public ProtoListNumberParse listNumberParse
    {
      get { return _listNumberParse; }
      set { _listNumberParse = value; }
    }

      /// <summary>
      /// Created on demand by Extensible.GetExtensionObject, and holds any fields with tags this
      /// class does not declare.
      /// </summary>
      private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
