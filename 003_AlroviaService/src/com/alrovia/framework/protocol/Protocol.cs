/*
 * Defines protobuf-net wire contracts for purchase, location, reverse-geocoding, route and audio
 * messages, each a plain class whose tagged properties protobuf-net reads and writes. Scalars and
 * strings carry a DefaultValue, so a value equal to its default is left off the wire and reads
 * back as that default. Repeated fields are get-only lists that the serializer fills by adding to
 * them. A recursive audio tree runs ProtoPromptItem → ProtoAudioElement → ProtoAudioMessage or
 * ProtoAudioRule → ProtoAudioElement again. Every class implements IExtensible, so fields with
 * unknown tags survive a read-then-write round trip.
 */
namespace com.alrovia.framework.protocol
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using ProtoBuf;

    /// <summary>
    /// Reply carrying status in tag 1, errorMessage in tag 2 and orderId in tag 3. The Name given
    /// to ProtoContract is the message name protobuf-net uses when it builds a schema; the wire
    /// bytes themselves hold only tag numbers, so renaming a property is harmless but changing a
    /// tag breaks compatibility with existing peers.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoPreparePurchaseResp")]
    public class ProtoPreparePurchaseResp : IExtensible
    {
        public ProtoPreparePurchaseResp() { }

        /// <summary>
        /// Written as a varint under key (1&lt;&lt;3)|0 = 0x08, so a status of 5 goes out as bytes
        /// 08 05. A status of 0 equals the DefaultValue and is not written at all, so a reader
        /// cannot tell an explicit 0 from a missing field.
        /// </summary>
        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// Starts as "" rather than null, so reading a message that lacks tag 2 leaves an empty
        /// string. An empty string matches the default and is skipped on write; any other text goes
        /// out under key (2&lt;&lt;3)|2 = 0x12, then its UTF-8 length, then the bytes.
        /// </summary>
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string errorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
        /// <summary>
        /// A long in plain varint form under key 0x18: an orderId of 300 encodes as 18 AC 02.
        /// Because the format is TwosComplement and not ZigZag, any negative value takes the full
        /// ten varint bytes.
        /// </summary>
        private long _orderId = default(long);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"orderId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long orderId
        {
            get { return _orderId; }
            set { _orderId = value; }
        }
        /// <summary>
        /// Holds the fields read from the wire whose tags this class does not declare, so writing
        /// the object back keeps them. It stays null until GetExtensionObject is called with
        /// createIfMissing true.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// An explicit interface implementation, reachable only through an IExtensible reference.
        /// It passes the field by ref so that the helper can create and store the extension object
        /// on first use.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Root of the audio prompt tree: a single repeated tag 1 of ProtoAudioElement, each of which
    /// may branch further through messages and rules.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoPromptItem")]
    public class ProtoPromptItem : IExtensible
    {
        public ProtoPromptItem() { }

        /// <summary>
        /// The list is readonly and has no setter, so the serializer appends each decoded element
        /// to this instance. Deserializing into a fresh object starts from empty. Merging into an
        /// object that already holds elements adds to them instead of replacing them.
        /// </summary>
        private readonly List<ProtoAudioElement> _elements = new List<ProtoAudioElement>();

        /// <summary>
        /// Each element is written as its own length-delimited entry under key 0x0A, in list order,
        /// and read back in that order. An empty list writes nothing and reads back as an empty
        /// list, not null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"elements", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoAudioElement> elements
        {
            get { return _elements; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Tree node that can carry a message, a rule, both or neither; nothing in the class forces
    /// exactly one. Consumers have to null-check each branch.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoAudioElement")]
    public class ProtoAudioElement : IExtensible
    {
        public ProtoAudioElement() { }

        /// <summary>
        /// A null message is not written. When tag 1 is absent on read, the property stays null.
        /// When present, the nested object is written length-prefixed under key 0x0A.
        /// </summary>
        private ProtoAudioMessage _message;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"message", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoAudioMessage message
        {
            get { return _message; }
            set { _message = value; }
        }
        /// <summary>
        /// Same handling as message, under tag 2 with key 0x12. A rule reached here can itself hold
        /// further elements, so trees of any depth serialize recursively.
        /// </summary>
        private ProtoAudioRule _rule;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"rule", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoAudioRule rule
        {
            get { return _rule; }
            set { _rule = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Pairs one ProtoResourceInfo with child elements. Those children are ProtoAudioElement again,
    /// which is what makes the audio structure recursive rather than flat.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoAudioMessage")]
    public class ProtoAudioMessage : IExtensible
    {
        public ProtoAudioMessage() { }

        /// <summary>
        /// Null until set or read. When present, it is a nested length-delimited message under tag
        /// 1.
        /// </summary>
        private ProtoResourceInfo _info;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoResourceInfo info
        {
            get { return _info; }
            set { _info = value; }
        }
        /// <summary>
        /// Child nodes under tag 2. Like every list in this file, it is filled by appending and
        /// keeps wire order.
        /// </summary>
        private readonly List<ProtoAudioElement> _elements = new List<ProtoAudioElement>();

        [global::ProtoBuf.ProtoMember(2, Name = @"elements", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoAudioElement> elements
        {
            get { return _elements; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// A rule node holding an integer id, a list of integer arguments and child elements. How id
    /// selects behaviour and how intArgs is read are up to the code that consumes the message.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoAudioRule")]
    public class ProtoAudioRule : IExtensible
    {
        public ProtoAudioRule() { }

        /// <summary>
        /// The default is 0, so id 0 is never written and a rule without tag 1 reads back as id 0.
        /// </summary>
        private int _id = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Not marked packed, so each value is written as its own key-value pair under key 0x10:
        /// the list [3, 7] becomes 10 03 10 07. Negative arguments each cost ten bytes plus the
        /// key, because of TwosComplement.
        /// </summary>
        private readonly List<int> _intArgs = new List<int>();

        [global::ProtoBuf.ProtoMember(2, Name = @"intArgs", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> intArgs
        {
            get { return _intArgs; }
        }

        /// <summary>
        /// Child elements under tag 3, key 0x1A. A rule can therefore nest whole sub-trees.
        /// </summary>
        private readonly List<ProtoAudioElement> _elements = new List<ProtoAudioElement>();

        [global::ProtoBuf.ProtoMember(3, Name = @"elements", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoAudioElement> elements
        {
            get { return _elements; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Identifies a resource by id and version and may carry its raw bytes inline.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoResourceInfo")]
    public class ProtoResourceInfo : IExtensible
    {
        public ProtoResourceInfo() { }

        /// <summary>
        /// Zero is the default and is omitted on write.
        /// </summary>
        private int _id = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Zero is the default and is omitted on write, so a version 0 resource and one that never
        /// set the version look the same to a reader.
        /// </summary>
        private int _version = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int version
        {
            get { return _version; }
            set { _version = value; }
        }
        /// <summary>
        /// Holds whatever array reference is assigned, since the setter only stores value. A caller
        /// that changes the array after assigning it also changes what will be serialized. A null
        /// array is not written and reads back as null.
        /// </summary>
        private byte[] _data;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public byte[] data
        {
            get { return _data; }
            set { _data = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// A string key-value pair; both fields default to "" and are skipped when empty.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoProperty")]
    public class ProtoProperty : IExtensible
    {
        public ProtoProperty() { }

        /// <summary>
        /// An empty key is omitted on write and reads back as "". Nothing here checks for duplicate
        /// keys across a list of these.
        /// </summary>
        private string _key = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }
        private string _value = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Request keyed by phoneNumber, with a long locationValidateTime and the two flags
    /// needNewRequest and needRgc.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoPtnLocationReq")]
    public class ProtoPtnLocationReq : IExtensible
    {
        public ProtoPtnLocationReq() { }

        /// <summary>
        /// An empty number is not written; any other value is sent as UTF-8 under key 0x0A without
        /// validation in this class.
        /// </summary>
        private string _phoneNumber = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"phoneNumber", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string phoneNumber
        {
            get { return _phoneNumber; }
            set { _phoneNumber = value; }
        }
        /// <summary>
        /// A long varint under tag 2. Zero is the default and is not sent.
        /// </summary>
        private long _locationValidateTime = default(long);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"locationValidateTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long locationValidateTime
        {
            get { return _locationValidateTime; }
            set { _locationValidateTime = value; }
        }
        /// <summary>
        /// A false value is never written. A true value encodes as 18 01 here and 20 01 for needRgc
        /// at tag 4. A missing flag therefore always reads as false.
        /// </summary>
        private bool _needNewRequest = default(bool);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"needNewRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(default(bool))]
        public bool needNewRequest
        {
            get { return _needNewRequest; }
            set { _needNewRequest = value; }
        }
        private bool _needRgc = default(bool);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"needRgc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(default(bool))]
        public bool needRgc
        {
            get { return _needRgc; }
            set { _needRgc = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Reply with status and errorMessage in tags 1 and 2, a nested ProtoStop in tag 3, a long
    /// timestamp in tag 4 and a string locationStatus in tag 5.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoPtnLocationResp")]
    public class ProtoPtnLocationResp : IExtensible
    {
        public ProtoPtnLocationResp() { }

        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string errorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
        /// <summary>
        /// Null unless the reply contains tag 3, so callers must check before using it.
        /// </summary>
        private ProtoStop _stop;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"stop", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoStop stop
        {
            get { return _stop; }
            set { _stop = value; }
        }
        /// <summary>
        /// A long varint. 0 is the default and is omitted, so an unset timestamp reads back as 0.
        /// </summary>
        private long _locationTimeStamp = default(long);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"locationTimeStamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long locationTimeStamp
        {
            get { return _locationTimeStamp; }
            set { _locationTimeStamp = value; }
        }
        /// <summary>
        /// Free text carried under tag 5. It defaults to "", and an empty value is not sent.
        /// </summary>
        private string _locationStatus = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"locationStatus", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string locationStatus
        {
            get { return _locationStatus; }
            set { _locationStatus = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Request with a single offerCode. With offerCode left at "", the whole message serializes to
    /// zero bytes.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoPurchaseReq")]
    public class ProtoPurchaseReq : IExtensible
    {
        public ProtoPurchaseReq() { }

        /// <summary>
        /// A UTF-8 string under key 0x0A, omitted when empty.
        /// </summary>
        private string _offerCode = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"offerCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string offerCode
        {
            get { return _offerCode; }
            set { _offerCode = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Has only status and errorMessage, with the same tags and types as the first two fields of
    /// the other responses. Bytes of a ProtoPreparePurchaseResp read as this type yield the same
    /// status and errorMessage and put orderId into the extension storage.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoPurchaseResp")]
    public class ProtoPurchaseResp : IExtensible
    {
        public ProtoPurchaseResp() { }

        /// <summary>
        /// 0 is the default and is not written, so a missing status and an explicit 0 read back the
        /// same.
        /// </summary>
        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string errorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Coordinates are whole longs, so any scaling of fractional degrees into integers happens in
    /// the code that fills this message. Negative values take ten varint bytes each.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoReverseGeocodingReq")]
    public class ProtoReverseGeocodingReq : IExtensible
    {
        public ProtoReverseGeocodingReq() { }

        private long _latitude = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"latitude", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long latitude
        {
            get { return _latitude; }
            set { _latitude = value; }
        }
        private long _longitude = default(long);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"longitude", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long longitude
        {
            get { return _longitude; }
            set { _longitude = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Reply shaped like ProtoPtnLocationResp minus the timestamp and locationStatus: status,
    /// errorMessage and an optional nested stop.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoReverseGeocodingResp")]
    public class ProtoReverseGeocodingResp : IExtensible
    {
        public ProtoReverseGeocodingResp() { }

        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string errorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
        /// <summary>
        /// Null when tag 3 is absent from the reply.
        /// </summary>
        private ProtoStop _stop;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"stop", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoStop stop
        {
            get { return _stop; }
            set { _stop = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Route header with ints originVn and originVe, a long originTimeStamp, int routeId, long
    /// delayTime and a repeated list of segments under tag 6.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoRoute")]
    public class ProtoRoute : IExtensible
    {
        public ProtoRoute() { }

        /// <summary>
        /// Tag 1. A value of 0 is omitted and read back as 0.
        /// </summary>
        private int _originVn = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"originVn", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int originVn
        {
            get { return _originVn; }
            set { _originVn = value; }
        }
        private int _originVe = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"originVe", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int originVe
        {
            get { return _originVe; }
            set { _originVe = value; }
        }
        /// <summary>
        /// A long varint under tag 3, omitted when 0.
        /// </summary>
        private long _originTimeStamp = default(long);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"originTimeStamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long originTimeStamp
        {
            get { return _originTimeStamp; }
            set { _originTimeStamp = value; }
        }
        private int _routeId = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"routeId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int routeId
        {
            get { return _routeId; }
            set { _routeId = value; }
        }
        /// <summary>
        /// A long under tag 5. Zero is the default and is not written; a negative delay costs ten
        /// bytes.
        /// </summary>
        private long _delayTime = default(long);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"delayTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long delayTime
        {
            get { return _delayTime; }
            set { _delayTime = value; }
        }
        /// <summary>
        /// Segments are written one length-delimited entry each under key 0x32, in list order, and
        /// are appended on read.
        /// </summary>
        private readonly List<ProtoRouteSegment> _segments = new List<ProtoRouteSegment>();

        [global::ProtoBuf.ProtoMember(6, Name = @"segments", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoRouteSegment> segments
        {
            get { return _segments; }
        }

        private string _notused1 = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"notused1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string notused1
        {
            get { return _notused1; }
            set { _notused1 = value; }
        }
        private int _notused2 = default(int);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"notused2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int notused2
        {
            get { return _notused2; }
            set { _notused2 = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Audio for a route: per-path dynamicAudios under tag 1 and a destAudio list under tag 2. Both
    /// start empty and are filled by appending.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoRouteAudio")]
    public class ProtoRouteAudio : IExtensible
    {
        public ProtoRouteAudio() { }

        private readonly List<ProtoDynamicAudio> _dynamicAudios = new List<ProtoDynamicAudio>();

        [global::ProtoBuf.ProtoMember(1, Name = @"dynamicAudios", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoDynamicAudio> dynamicAudios
        {
            get { return _dynamicAudios; }
        }

        private readonly List<ProtoAudioData> _destAudio = new List<ProtoAudioData>();

        [global::ProtoBuf.ProtoMember(2, Name = @"destAudio", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoAudioData> destAudio
        {
            get { return _destAudio; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Groups segment audio under one routePathId. A routePathId of 0 is not written, so a path
    /// with id 0 is indistinguishable from one with no id.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoDynamicAudio")]
    public class ProtoDynamicAudio : IExtensible
    {
        public ProtoDynamicAudio() { }

        private int _routePathId = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"routePathId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int routePathId
        {
            get { return _routePathId; }
            set { _routePathId = value; }
        }
        /// <summary>
        /// One entry per segment, kept in wire order. Nothing here enforces unique segmentId
        /// values.
        /// </summary>
        private readonly List<ProtoSegmentAudio> _segmentAudios = new List<ProtoSegmentAudio>();

        [global::ProtoBuf.ProtoMember(2, Name = @"segmentAudios", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoSegmentAudio> segmentAudios
        {
            get { return _segmentAudios; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Audio for one segment, in four separate ProtoAudioData lists under tags 2, 3, 4 and 7.
    /// Because each list has its own tag, an item keeps the list it came from across a round trip
    /// even though all four share one type.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoSegmentAudio")]
    public class ProtoSegmentAudio : IExtensible
    {
        public ProtoSegmentAudio() { }

        /// <summary>
        /// Tag 1. A segmentId of 0 is not written.
        /// </summary>
        private int _segmentId = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"segmentId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int segmentId
        {
            get { return _segmentId; }
            set { _segmentId = value; }
        }
        private readonly List<ProtoAudioData> _audioDatas = new List<ProtoAudioData>();

        [global::ProtoBuf.ProtoMember(2, Name = @"audioDatas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoAudioData> audioDatas
        {
            get { return _audioDatas; }
        }

        private readonly List<ProtoAudioData> _prepAudioDatas = new List<ProtoAudioData>();

        [global::ProtoBuf.ProtoMember(3, Name = @"prepAudioDatas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoAudioData> prepAudioDatas
        {
            get { return _prepAudioDatas; }
        }

        private readonly List<ProtoAudioData> _infoAudioDatas = new List<ProtoAudioData>();

        [global::ProtoBuf.ProtoMember(4, Name = @"infoAudioDatas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoAudioData> infoAudioDatas
        {
            get { return _infoAudioDatas; }
        }

        /// <summary>
        /// Navigation entries under tag 5, each of which carries its own audio list.
        /// </summary>
        private readonly List<ProtoSegmentNavInfo> _navInfo = new List<ProtoSegmentNavInfo>();

        [global::ProtoBuf.ProtoMember(5, Name = @"navInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoSegmentNavInfo> navInfo
        {
            get { return _navInfo; }
        }

        /// <summary>
        /// An int under tag 6. 0 is the default and is not sent, so consumers see 0 both when it is
        /// unset and when 0 was set.
        /// </summary>
        private int _audioAssembleType = default(int);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"audioAssembleType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int audioAssembleType
        {
            get { return _audioAssembleType; }
            set { _audioAssembleType = value; }
        }

        /// <summary>
        /// Written last in tag order (tag 7), but protobuf-net reads fields in any order, so its
        /// position among the properties has no effect on parsing.
        /// </summary>
        private readonly List<ProtoAudioData> _actionAudioDatas = new List<ProtoAudioData>();

        [global::ProtoBuf.ProtoMember(7, Name = @"actionAudioDatas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoAudioData> actionAudioDatas
        {
            get { return _actionAudioDatas; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// One navigation point: an int type, audio items, edge and point indexes, ahead distance and
    /// time, a string value and optional raw bytes.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ProtoSegmentNavInfo")]
    public class ProtoSegmentNavInfo : IExtensible
    {
        public ProtoSegmentNavInfo() { }

        /// <summary>
        /// Tag 1. 0 is the default and is omitted.
        /// </summary>
        private int _type = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }
        private readonly List<ProtoAudioData> _audioDatas = new List<ProtoAudioData>();

        [global::ProtoBuf.ProtoMember(2, Name = @"audioDatas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoAudioData> audioDatas
        {
            get { return _audioDatas; }
        }

        /// <summary>
        /// A negative index would cost ten bytes under TwosComplement. An index of 0 is not written
        /// and reads back as 0, which is also what a missing field gives.
        /// </summary>
        private int _edgeIndex = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"edgeIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int edgeIndex
        {
            get { return _edgeIndex; }
            set { _edgeIndex = value; }
        }
        private int _pointIndex = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"pointIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int pointIndex
        {
            get { return _pointIndex; }
            set { _pointIndex = value; }
        }
        /// <summary>
        /// Ints under tags 5 and 6. 0 is omitted, so a zero lead and a missing lead read the same.
        /// </summary>
        private int _aheadOfDistance = default(int);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"aheadOfDistance", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int aheadOfDistance
        {
            get { return _aheadOfDistance; }
            set { _aheadOfDistance = value; }
        }
        private int _aheadOfTime = default(int);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"aheadOfTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int aheadOfTime
        {
            get { return _aheadOfTime; }
            set { _aheadOfTime = value; }
        }
        /// <summary>
        /// A string under tag 7 that defaults to "" and is skipped when empty.
        /// </summary>
        private string _value = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
        /// <summary>
        /// Raw bytes under tag 8. A null array is skipped, and the array reference is stored as
        /// given.
        /// </summary>
        private byte[] _data;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public byte[] data
        {
            get { return _data; }
            set { _data = value; }
        }
        /// <summary>
        /// Keeps unknown tags read into this navigation entry so that re-serializing it preserves
        /// them.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
