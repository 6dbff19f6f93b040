/*
 * Defines a protobuf-net message of twenty-eight fields: lat and lon, stopType and stopStatus, a
 * stored hashCode integer, two flags, a float score, a nested ProtoGeoCodeSubStatus and nineteen
 * address strings. ProtoShareAddressReq and ProtoStaticRouteReq embed it as a nested message. Each
 * member is optional with a default of 0, false, 0f, "" or null, and protobuf-net leaves default
 * values off the wire. So a stop with only non-zero coordinates serializes to just two small
 * fields. Unknown fields are kept in the extension object so they survive a round trip.
 */
using global::System.ComponentModel;

namespace com.alrovia.framework.protocol
{
  [global::ProtoBuf.ProtoContract(Name=@"ProtoStop")]
  public class ProtoStop : global::ProtoBuf.IExtensible
  {
    public ProtoStop() {}
    
    /// <summary>
    /// The class applies no scaling or range check to coordinates. A value of exactly 0 equals the
    /// default and is not written, so it reads back the same as a stop that carried no coordinate.
    /// Negative values are sign-extended under TwosComplement and take ten bytes each.
    /// </summary>
    private int _lat = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"lat", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int lat
    {
      get { return _lat; }
      set { _lat = value; }
    }
    private int _lon = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"lon", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int lon
    {
      get { return _lon; }
      set { _lon = value; }
    }
    /// <summary>
    /// stopType and stopStatus are plain integers with no enumeration or range check here. A value
    /// of 0 is omitted and reads back as 0.
    /// </summary>
    private int _stopType = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"stopType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int stopType
    {
      get { return _stopType; }
      set { _stopType = value; }
    }
    private int _stopStatus = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"stopStatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int stopStatus
    {
      get { return _stopStatus; }
      set { _stopStatus = value; }
    }
    /// <summary>
    /// Only true is written, as field 5 with varint 1, so false and absent read back the same.
    /// </summary>
    private bool _isGeocoded = default(bool);
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"isGeocoded", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
    public bool isGeocoded
    {
      get { return _isGeocoded; }
      set { _isGeocoded = value; }
    }
    /// <summary>
    /// A stored field, not an override of GetHashCode. The class never overrides GetHashCode or
    /// Equals, so ProtoStop instances compare by reference. The serializer neither computes nor
    /// checks this value, so it keeps whatever the sender set, and a value of 0 is not written.
    /// </summary>
    private int _hashCode = default(int);
    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"hashCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int hashCode
    {
      get { return _hashCode; }
      set { _hashCode = value; }
    }
    /// <summary>
    /// Nothing in the class ties this flag to the other fields. true is written as field 7, and
    /// false is omitted.
    /// </summary>
    private bool _isShareAddress = default(bool);
    [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name=@"isShareAddress", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
    public bool isShareAddress
    {
      get { return _isShareAddress; }
      set { _isShareAddress = value; }
    }
    /// <summary>
    /// Address text is spread over nineteen independent string fields, 8 through 27 except 20. The
    /// class does not assemble or validate them, so firstLine or lastLine can disagree with
    /// streetName, city or zip without any error.
    /// </summary>
    private string _label = "";
    [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name=@"label", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string label
    {
      get { return _label; }
      set { _label = value; }
    }
    private string _firstLine = "";
    [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name=@"firstLine", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string firstLine
    {
      get { return _firstLine; }
      set { _firstLine = value; }
    }
    private string _city = "";
    [global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name=@"city", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string city
    {
      get { return _city; }
      set { _city = value; }
    }
    private string _state = "";
    [global::ProtoBuf.ProtoMemberAttribute(11, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string state
    {
      get { return _state; }
      set { _state = value; }
    }
    private string _stopId = "";
    [global::ProtoBuf.ProtoMemberAttribute(12, IsRequired = false, Name=@"stopId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string stopId
    {
      get { return _stopId; }
      set { _stopId = value; }
    }
    /// <summary>
    /// Kept as a string, so a leading zero in a value like "0123" survives where an integer field
    /// would drop it.
    /// </summary>
    private string _zip = "";
    [global::ProtoBuf.ProtoMemberAttribute(13, IsRequired = false, Name=@"zip", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string zip
    {
      get { return _zip; }
      set { _zip = value; }
    }
    /// <summary>
    /// country (field 14) and county (field 15) are distinct fields whose names differ by one
    /// letter. Assigning one in place of the other compiles and serializes without complaint.
    /// </summary>
    private string _country = "";
    [global::ProtoBuf.ProtoMemberAttribute(14, IsRequired = false, Name=@"country", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string country
    {
      get { return _country; }
      set { _country = value; }
    }
    private string _county = "";
    [global::ProtoBuf.ProtoMemberAttribute(15, IsRequired = false, Name=@"county", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string county
    {
      get { return _county; }
      set { _county = value; }
    }
    private string _lastLine = "";
    [global::ProtoBuf.ProtoMemberAttribute(16, IsRequired = false, Name=@"lastLine", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string lastLine
    {
      get { return _lastLine; }
      set { _lastLine = value; }
    }
    private string _streetName = "";
    [global::ProtoBuf.ProtoMemberAttribute(17, IsRequired = false, Name=@"streetName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string streetName
    {
      get { return _streetName; }
      set { _streetName = value; }
    }
    private string _crossStreetName = "";
    [global::ProtoBuf.ProtoMemberAttribute(18, IsRequired = false, Name=@"crossStreetName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string crossStreetName
    {
      get { return _crossStreetName; }
      set { _crossStreetName = value; }
    }
    private string _door = "";
    [global::ProtoBuf.ProtoMemberAttribute(19, IsRequired = false, Name=@"door", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string door
    {
      get { return _door; }
      set { _door = value; }
    }
    /// <summary>
    /// Field 20 sits between the door and sublocality strings. Null is omitted and reads back as
    /// null, not as an empty ProtoGeoCodeSubStatus, so readers must test it before dereferencing.
    /// </summary>
    private ProtoGeoCodeSubStatus _geoCodeSubStatus = null;
    [global::ProtoBuf.ProtoMemberAttribute(20, IsRequired = false, Name=@"geoCodeSubStatus", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    public ProtoGeoCodeSubStatus geoCodeSubStatus
    {
      get { return _geoCodeSubStatus; }
      set { _geoCodeSubStatus = value; }
    }
    private string _sublocality = "";
    [global::ProtoBuf.ProtoMemberAttribute(21, IsRequired = false, Name=@"sublocality", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string sublocality
    {
      get { return _sublocality; }
      set { _sublocality = value; }
    }
    private string _locality = "";
    [global::ProtoBuf.ProtoMemberAttribute(22, IsRequired = false, Name=@"locality", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string locality
    {
      get { return _locality; }
      set { _locality = value; }
    }
    private string _subStreet = "";
    [global::ProtoBuf.ProtoMemberAttribute(23, IsRequired = false, Name=@"subStreet", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string subStreet
    {
      get { return _subStreet; }
      set { _subStreet = value; }
    }
    private string _addressId = "";
    [global::ProtoBuf.ProtoMemberAttribute(24, IsRequired = false, Name=@"addressId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string addressId
    {
      get { return _addressId; }
      set { _addressId = value; }
    }
    private string _buildingName = "";
    [global::ProtoBuf.ProtoMemberAttribute(25, IsRequired = false, Name=@"buildingName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string buildingName
    {
      get { return _buildingName; }
      set { _buildingName = value; }
    }
    /// <summary>
    /// A free string with no culture parsing here, so any text, valid tag or not, is stored and
    /// sent as is.
    /// </summary>
    private string _locale = "";
    [global::ProtoBuf.ProtoMemberAttribute(26, IsRequired = false, Name=@"locale", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string locale
    {
      get { return _locale; }
      set { _locale = value; }
    }
    private string _suite = "";
    [global::ProtoBuf.ProtoMemberAttribute(27, IsRequired = false, Name=@"suite", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string suite
    {
      get { return _suite; }
      set { _suite = value; }
    }
    /// <summary>
    /// FixedSize writes the float as four bytes under wire type 5, whatever its magnitude. 0f
    /// equals the default and is skipped, so a real score of zero reads back the same as no score.
    /// </summary>
    private float _addressScore = default(float);
    [global::ProtoBuf.ProtoMemberAttribute(28, IsRequired = false, Name=@"addressScore", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValueAttribute(default(float))]
    public float addressScore
    {
      get { return _addressScore; }
      set { _addressScore = value; }
    }

    /// <summary>
    /// Null until requested with createIfMissing true. It then buffers any field numbers this class
    /// does not map, such as 29 or higher, so they are emitted again when the stop is
    /// re-serialized.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
