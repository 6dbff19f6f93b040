#pragma warning disable 1591

namespace com.alrovia.framework.protocol {
  
  
  /// <summary>
  /// PoI for BillBoard Ads.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoBillBoardAds")]
    public class ProtoBillBoardAds : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Declaration order is not wire order: geoFence is tag 6 but declared after the strings at
    /// tags 7 and 8. Only the attribute tag numbers matter, so fields can be reordered freely.
    /// Renumbering a tag already in use would make data written with the old number land in the
    /// wrong property or be dropped into the extension store.
    /// </summary>
    private long _adsId;
    /// <summary>
    /// The four time longs share one encoding and nothing here checks their unit or that they are
    /// ordered relative to each other, so any consistency between them is left to the code that
    /// fills them.
    /// </summary>
    private long _initialViewTime;
    private long _detailViewTime;
    private long _poiViewTime;
    private long _expirationTime;
    /// <summary>
    /// Strings start as "" to match DefaultValue(""), so a string that was never sent reads back as
    /// "" rather than null, and an empty string is left off the wire when writing.
    /// </summary>
    private string _adsUrl = "";
    private string _adsSource = "";
    /// <summary>
    /// Nested messages start null and are written only when set. When the tag is present on read,
    /// the serializer builds the ProtoGeoFence or ProtoBasePoi for this property.
    /// </summary>
    private ProtoGeoFence _geoFence;
    private ProtoBasePoi _poi;
    /// <summary>
    /// Storage for unknown fields. It stays null until GetExtensionObject is asked to create it, so
    /// a message that never meets an unknown tag carries no extra object.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    
    /// <summary>
    /// TwosComplement writes the value as a plain varint. For example, adsId = 300 becomes key byte
    /// 0x08 (tag 1, wire type 0) followed by 0xAC 0x02. A negative value such as -1 costs ten bytes
    /// because no zigzag step is applied. With DefaultValue(0), a zero is omitted, so 0 and "not
    /// sent" read back the same.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"adsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long adsId {
      get { return _adsId; }
      set { _adsId = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"initialViewTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long initialViewTime {
      get { return _initialViewTime; }
      set { _initialViewTime = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"detailViewTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long detailViewTime {
      get { return _detailViewTime; }
      set { _detailViewTime = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"poiViewTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long poiViewTime {
      get { return _poiViewTime; }
      set { _poiViewTime = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"expirationTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long expirationTime {
      get { return _expirationTime; }
      set { _expirationTime = value; }
    }
    
    /// <summary>
    /// geoFence keeps tag 6 even though it sits between the longs and the strings in the class. Its
    /// key byte is (6 &lt;&lt; 3) | 2 = 0x32, because nested messages use the length-delimited wire
    /// type.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"geoFence", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoGeoFence geoFence
    {
      get { return _geoFence; }
      set { _geoFence = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name=@"adsUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string adsUrl
    {
      get { return _adsUrl; }
      set { _adsUrl = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name=@"adsSource", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string adsSource
    {
      get { return _adsSource; }
      set { _adsSource = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name=@"poi", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBasePoi poi
    {
      get { return _poi; }
      set { _poi = value; }
    }

    /// <summary>
    /// This is an explicit interface implementation, so it is reachable only through an IExtensible
    /// reference. Passing the field by ref lets the library helper store a newly created extension
    /// back into this instance when createIfMissing is true, and otherwise return what is already
    /// there.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  /// <summary>
  /// Request to get BillBoard Ads.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoBillBoardAdsReq")]
    public class ProtoBillBoardAdsReq : global::ProtoBuf.IExtensible {
    private string _navSessionID = "";
    /// <summary>
    /// The list is readonly and has no property setter. Callers add points to the instance that
    /// already exists, and the deserializer appends to it as well, so reading into a reused object
    /// adds to the old contents instead of replacing them. Call Clear first to reset.
    /// </summary>
    private readonly System.Collections.Generic.List<ProtoPoint> _points = new System.Collections.Generic.List<ProtoPoint>();
    private long _routeId;
    private global::ProtoBuf.IExtension extensionObject;
    
    /// <summary>
    /// routeId is tag 1 although its field is declared last, which again shows that tag numbers,
    /// not field order, fix the layout.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"routeId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long routeId {
      get { return _routeId; }
      set { _routeId = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"navSessionID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string navSessionID
    {
      get { return _navSessionID; }
      set { _navSessionID = value; }
    }
    
    /// <summary>
    /// Repeated fields carry no IsRequired or DefaultValue. Each element goes out as its own tag-3
    /// entry in list order, and an empty list writes nothing. Three points give three separate
    /// length-delimited entries, each starting with key byte 0x1A, which is (3 &lt;&lt; 3) | 2.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, Name=@"points", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<ProtoPoint> points
    {
      get { return _points; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  /// <summary>
  /// status and errorMessage use the same tags as in the other Resp classes. No status codes are
  /// defined here, and a status of 0 equals the default, so it is omitted when writing and reads
  /// back as 0 whether or not it was sent.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoBillBoardAdsResp")]
    public class ProtoBillBoardAdsResp : global::ProtoBuf.IExtensible {
    private int _status;
    private string _errorMessage = "";
    private readonly System.Collections.Generic.List<ProtoBillBoardAds> _billBoardAds = new System.Collections.Generic.List<ProtoBillBoardAds>();
    private global::ProtoBuf.IExtension extensionObject;
    
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int status {
      get { return _status; }
      set { _status = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string errorMessage
    {
      get { return _errorMessage; }
      set { _errorMessage = value; }
    }
    
    /// <summary>
    /// Each ProtoBillBoardAds is written as a nested message under tag 3, and reading preserves the
    /// order in which the ads were added.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, Name=@"billBoardAds", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<ProtoBillBoardAds> billBoardAds
    {
      get { return _billBoardAds; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  /// <summary>
  /// Subscription Info
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoSubscriptionInfo")]
    public class ProtoSubscriptionInfo : global::ProtoBuf.IExtensible {
    private string _offerCode = "";
    /// <summary>
    /// features is readonly like the other lists: add to it or clear it, but it cannot be replaced.
    /// Each ProtoProperty goes out as its own tag-2 entry.
    /// </summary>
    private readonly System.Collections.Generic.List<ProtoProperty> _features = new System.Collections.Generic.List<ProtoProperty>();
    private global::ProtoBuf.IExtension extensionObject;
    
    /// <summary>
    /// offerCode is tag 1 here. ProtoCancellationReq spells its tag-1 field offercode, and in
    /// binary only the tag number counts, not the case of the name.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"offerCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string offerCode
    {
      get { return _offerCode; }
      set { _offerCode = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, Name=@"features", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<ProtoProperty> features
    {
      get { return _features; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  /// <summary>
  /// Business PoI.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoBizPoi")]
    public class ProtoBizPoi : global::ProtoBuf.IExtensible {
    /// <summary>
    /// All thirteen tags in ProtoBizPoi are 15 or below, so every key fits in one byte. A new field
    /// numbered 16 or higher would need a two-byte key.
    /// </summary>
    private string _brand = "";
    private string _phoneNumber = "";
    private string _categoryId = "";
    private int _groupID;
    /// <summary>
    /// A bool is written as a varint 0 or 1. false equals the default and is omitted. true costs
    /// two bytes: key 0x28, which is (5 &lt;&lt; 3) | 0, then 0x01.
    /// </summary>
    private bool _navigable;
    /// <summary>
    /// distance is an int with no unit or range enforced here. Like the other TwosComplement ints,
    /// a negative value takes ten bytes on the wire.
    /// </summary>
    private int _distance;
    /// <summary>
    /// Both string lists use the same wire type, so only tags 7 and 8 keep them apart. Swapping
    /// those numbers would silently swap the contents between the two lists on read.
    /// </summary>
    private readonly System.Collections.Generic.List<string> _supportInfos = new System.Collections.Generic.List<string>();
    private readonly System.Collections.Generic.List<string> _supplementalInfos = new System.Collections.Generic.List<string>();
    private string _parentCatName = "";
    /// <summary>
    /// price is text, so this class does no numeric parsing or currency handling, and any format
    /// rules belong to whoever writes or reads it.
    /// </summary>
    private string _price = "";
    private int _layout;
    private string _vendorCode = "";
    /// <summary>
    /// address reuses ProtoStop, the same type that ProtoBusReq uses for start and end. It stays
    /// null unless tag 13 arrives.
    /// </summary>
    private ProtoStop _address;
    private global::ProtoBuf.IExtension extensionObject;
    
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"brand", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string brand
    {
      get { return _brand; }
      set { _brand = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"phoneNumber", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string phoneNumber
    {
      get { return _phoneNumber; }
      set { _phoneNumber = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"categoryId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string categoryId
    {
      get { return _categoryId; }
      set { _categoryId = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"groupID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int groupID {
      get { return _groupID; }
      set { _groupID = value; }
    }
    
    /// <summary>
    /// DataFormat.Default is the only choice that fits a bool, unlike the ints, which name
    /// TwosComplement explicitly.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"navigable", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool navigable {
      get { return _navigable; }
      set { _navigable = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"distance", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int distance {
      get { return _distance; }
      set { _distance = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(7, Name=@"supportInfos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<string> supportInfos
    {
      get { return _supportInfos; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(8, Name=@"supplementalInfos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<string> supplementalInfos
    {
      get { return _supplementalInfos; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name=@"parentCatName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string parentCatName
    {
      get { return _parentCatName; }
      set { _parentCatName = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name=@"price", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string price
    {
      get { return _price; }
      set { _price = value; }
    }
    
    /// <summary>
    /// layout is tag 11, so its key byte is (11 &lt;&lt; 3) | 0 = 0x58. Its values have no meaning
    /// defined here, and 0 cannot be told apart from "not sent".
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(11, IsRequired = false, Name=@"layout", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int layout {
      get { return _layout; }
      set { _layout = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(12, IsRequired = false, Name=@"vendorCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string vendorCode
    {
      get { return _vendorCode; }
      set { _vendorCode = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(13, IsRequired = false, Name=@"address", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoStop address
    {
      get { return _address; }
      set { _address = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  /// <summary>
  /// Request for planning a bus trip from start to end.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoBusReq")]
    public class ProtoBusReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// start and end both begin null and are written only when set, so a request built without them
    /// goes out with neither tag present.
    /// </summary>
    private ProtoStop _start;
    private ProtoStop _end;
    private int _routeStyle;
    /// <summary>
    /// maxCount and routeStyle are plain ints with DefaultValue 0. A caller who sets 0 sends the
    /// same bytes as one who never set the field.
    /// </summary>
    private int _maxCount;
    private string _descriptionFormat = "";
    private global::ProtoBuf.IExtension extensionObject;
    
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"start", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoStop start
    {
      get { return _start; }
      set { _start = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"end", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoStop end
    {
      get { return _end; }
      set { _end = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"routeStyle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int routeStyle {
      get { return _routeStyle; }
      set { _routeStyle = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"maxCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int maxCount {
      get { return _maxCount; }
      set { _maxCount = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"descriptionFormat", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string descriptionFormat
    {
      get { return _descriptionFormat; }
      set { _descriptionFormat = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoBusResp")]
    public class ProtoBusResp : global::ProtoBuf.IExtensible {
    private int _status;
    private string _errorMessage = "";
    /// <summary>
    /// busRouteResponse stays null when tag 3 is absent, so callers reading a response should check
    /// status and this property separately.
    /// </summary>
    private ProtoMultiBusRoute _busRouteResponse;
    private global::ProtoBuf.IExtension extensionObject;
    
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int status {
      get { return _status; }
      set { _status = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string errorMessage
    {
      get { return _errorMessage; }
      set { _errorMessage = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"busRouteResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoMultiBusRoute busRouteResponse
    {
      get { return _busRouteResponse; }
      set { _busRouteResponse = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoBusRoute")]
    public class ProtoBusRoute : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Lengths, times, and transfer information are all strings, so no arithmetic or unit
    /// conversion happens here. busLineID is the only numeric field in the route.
    /// </summary>
    private int _busLineID;
    private string _busLineTitle = "";
    private string _busLineTotalLength = "";
    private string _busLineTotalTime = "";
    private string _busLineTransferInfo = "";
    private string _busLineTotalPedestrianLength = "";
    /// <summary>
    /// Segments keep the order in which they were added. Readers get them back in that same
    /// sequence because each segment is written as its own tag-7 entry.
    /// </summary>
    private readonly System.Collections.Generic.List<ProtoBusRouteSegment> _segments = new System.Collections.Generic.List<ProtoBusRouteSegment>();
    private global::ProtoBuf.IExtension extensionObject;
    
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"busLineID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int busLineID {
      get { return _busLineID; }
      set { _busLineID = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"busLineTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string busLineTitle
    {
      get { return _busLineTitle; }
      set { _busLineTitle = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"busLineTotalLength", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string busLineTotalLength
    {
      get { return _busLineTotalLength; }
      set { _busLineTotalLength = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"busLineTotalTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string busLineTotalTime
    {
      get { return _busLineTotalTime; }
      set { _busLineTotalTime = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"busLineTransferInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string busLineTransferInfo
    {
      get { return _busLineTransferInfo; }
      set { _busLineTransferInfo = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"busLineTotalPedestrianLength", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string busLineTotalPedestrianLength
    {
      get { return _busLineTotalPedestrianLength; }
      set { _busLineTotalPedestrianLength = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(7, Name=@"segments", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<ProtoBusRouteSegment> segments
    {
      get { return _segments; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoBusRouteSegment")]
    public class ProtoBusRouteSegment : global::ProtoBuf.IExtensible {
    private string _segmentType = "";
    private string _segmentTitle = "";
    private string _segmentLengthInfo = "";
    private string _segmentTimeInfo = "";
    /// <summary>
    /// points (tag 5) and segmentDescription (tag 6) are independent lists. Nothing ties the number
    /// of descriptions to the number of points or enforces a pairing between them.
    /// </summary>
    private readonly System.Collections.Generic.List<ProtoPoint> _points = new System.Collections.Generic.List<ProtoPoint>();
    private readonly System.Collections.Generic.List<string> _segmentDescription = new System.Collections.Generic.List<string>();
    private global::ProtoBuf.IExtension extensionObject;
    
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"segmentType", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string segmentType
    {
      get { return _segmentType; }
      set { _segmentType = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"segmentTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string segmentTitle
    {
      get { return _segmentTitle; }
      set { _segmentTitle = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"segmentLengthInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string segmentLengthInfo
    {
      get { return _segmentLengthInfo; }
      set { _segmentLengthInfo = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"segmentTimeInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string segmentTimeInfo
    {
      get { return _segmentTimeInfo; }
      set { _segmentTimeInfo = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(5, Name=@"points", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<ProtoPoint> points
    {
      get { return _points; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(6, Name=@"segmentDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<string> segmentDescription
    {
      get { return _segmentDescription; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoCacheCitiesReq")]
    public class ProtoCacheCitiesReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Latitude and longitude travel as strings, so this class does no parsing or range checking,
    /// and the text format is whatever the sender chose.
    /// </summary>
    private string _lat = "";
    private string _lon = "";
    private global::ProtoBuf.IExtension extensionObject;
    
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"lat", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string lat
    {
      get { return _lat; }
      set { _lat = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"lon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string lon
    {
      get { return _lon; }
      set { _lon = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoCacheCitiesResp")]
    public class ProtoCacheCitiesResp : global::ProtoBuf.IExtensible {
    private int _status;
    private string _errorMessage = "";
    private string _lat = "";
    private string _lon = "";
    /// <summary>
    /// radius is also a string, so its unit and format are not fixed by this class.
    /// </summary>
    private string _radius = "";
    /// <summary>
    /// The default is a null array, matching DefaultValue(default(byte[])), so a response without
    /// tag 6 leaves cityData null rather than empty.
    /// </summary>
    private byte[] _cityData = default(byte[]);
    private global::ProtoBuf.IExtension extensionObject;
    
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int status {
      get { return _status; }
      set { _status = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string errorMessage
    {
      get { return _errorMessage; }
      set { _errorMessage = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"lat", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string lat
    {
      get { return _lat; }
      set { _lat = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"lon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string lon
    {
      get { return _lon; }
      set { _lon = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"radius", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string radius
    {
      get { return _radius; }
      set { _radius = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"cityData", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(byte[]))]
    public byte[] cityData
    {
      // The getter returns the stored array itself, not a copy, so changing its bytes changes what
      // this message holds and what it will write.
      get { return _cityData; }
      set { _cityData = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoCallInStopReq")]
    public class ProtoCallInStopReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Unlike every other string here, token has no initializer and starts null.
    /// </summary>
    private string _token;
    private global::ProtoBuf.IExtension extensionObject;
    
    /// <summary>
    /// IsRequired = true with no DefaultValue makes the serializer write token even when it is
    /// empty. An empty token still costs two bytes: key 0x0A, then length 0x00.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"token", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string token
    {
      get { return _token; }
      set { _token = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoCallInStopResp")]
    public class ProtoCallInStopResp : global::ProtoBuf.IExtensible {
    private int _status;
    private string _errorMessage = "";
    /// <summary>
    /// destination is a single nested wrapper that stays null when absent. viaPoints uses the same
    /// ProtoStopPoiWrapper type as a repeated tag-4 field.
    /// </summary>
    private ProtoStopPoiWrapper _destination;
    private readonly System.Collections.Generic.List<ProtoStopPoiWrapper> _viaPoints = new System.Collections.Generic.List<ProtoStopPoiWrapper>();
    private int _routeStyle;
    private global::ProtoBuf.IExtension extensionObject;
    
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int status {
      get { return _status; }
      set { _status = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string errorMessage
    {
      get { return _errorMessage; }
      set { _errorMessage = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"destination", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoStopPoiWrapper destination
    {
      get { return _destination; }
      set { _destination = value; }
    }
    
    [global::ProtoBuf.ProtoMemberAttribute(4, Name=@"viaPoints", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<ProtoStopPoiWrapper> viaPoints
    {
      get { return _viaPoints; }
    }
    
    /// <summary>
    /// routeStyle follows the list at tag 5. Because tags rather than positions are read, its place
    /// after viaPoints in the class changes nothing on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"routeStyle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int routeStyle {
      get { return _routeStyle; }
      set { _routeStyle = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  [global::ProtoBuf.ProtoContractAttribute(Name=@"ProtoCancellationReq")]
    public class ProtoCancellationReq : global::ProtoBuf.IExtensible {
    /// <summary>
    /// offercode starts as "" and is omitted on write when empty, so a cancellation request with no
    /// code set produces a message with no fields at all.
    /// </summary>
    private string _offercode = "";
    private global::ProtoBuf.IExtension extensionObject;
    
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"offercode", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string offercode
    {
      get { return _offercode; }
      set { _offercode = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
}

#pragma warning restore 1591
