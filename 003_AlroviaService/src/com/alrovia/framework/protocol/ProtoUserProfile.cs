/*
 * Describes the user and the client device in one protobuf-net message of 30 members at tags 1 to
 * 30: sign-in values (min, userId, password, eqpin, ssoToken and a credential type, id, value and
 * password), locale and region, product, platform, device and build details, audio, image and
 * screen settings, device identifiers, and ptnSource. Twenty-nine members are strings that start
 * as "", and ptnSource is an int that starts at 0. Any member still equal to that default is not
 * written, so a reader sees "" or 0 for both unset and explicitly empty values. Tags unknown to
 * this contract are kept by the extension object for round trips.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoUserProfile")]
    public class ProtoUserProfile : global::ProtoBuf.IExtensible
    {
        public ProtoUserProfile() {}

        /// <summary>
        /// The binary encoding identifies each member by its tag number, not by its Name, so
        /// changing a tag or a member type breaks messages written with the old layout.
        /// </summary>
        private string _min = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"min", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string min
        {
            get { return _min; }
            set { _min = value; }
        }
        /// <summary>
        /// userId and min are separate strings; this message neither requires either one nor
        /// relates them to each other.
        /// </summary>
        private string _userId = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"userId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        /// <summary>
        /// The password is stored and sent as an ordinary length-prefixed UTF-8 string at tag 3;
        /// this class does nothing to it beyond holding it.
        /// </summary>
        private string _password = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"password", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string password
        {
            get { return _password; }
            set { _password = value; }
        }
        private string _eqpin = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"eqpin", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string eqpin
        {
            get { return _eqpin; }
            set { _eqpin = value; }
        }
        /// <summary>
        /// locale and region are separate free-form strings; nothing here checks their format or
        /// whether they agree.
        /// </summary>
        private string _locale = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"locale", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string locale
        {
            get { return _locale; }
            set { _locale = value; }
        }
        private string _region = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"region", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string region
        {
            get { return _region; }
            set { _region = value; }
        }
        /// <summary>
        /// ssoToken sits beside userId and password as an independent optional field; the message
        /// does not demand any one of them.
        /// </summary>
        private string _ssoToken = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"ssoToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ssoToken
        {
            get { return _ssoToken; }
            set { _ssoToken = value; }
        }
        private string _guideTone = "";
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"guideTone", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string guideTone
        {
            get { return _guideTone; }
            set { _guideTone = value; }
        }
        private string _programCode = "";
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"programCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string programCode
        {
            get { return _programCode; }
            set { _programCode = value; }
        }
        /// <summary>
        /// product, platform, device, version and buildNumber are all strings, so values that look
        /// numeric, such as a build number, are sent as text rather than as numbers.
        /// </summary>
        private string _product = "";
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"product", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string product
        {
            get { return _product; }
            set { _product = value; }
        }
        private string _platform = "";
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"platform", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string platform
        {
            get { return _platform; }
            set { _platform = value; }
        }
        private string _device = "";
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"device", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string device
        {
            get { return _device; }
            set { _device = value; }
        }
        private string _version = "";
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        private string _buildNumber = "";
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"buildNumber", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string buildNumber
        {
            get { return _buildNumber; }
            set { _buildNumber = value; }
        }
        /// <summary>
        /// gpsType is one more free string; when left as "" it is simply not written.
        /// </summary>
        private string _gpsType = "";
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"gpsType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string gpsType
        {
            get { return _gpsType; }
            set { _gpsType = value; }
        }
        /// <summary>
        /// audioFormat and imageType are tags 16 and 17 here but tags 6 and 7 in
        /// ProtoSyncResourceResp; the names match but the tags do not, so one message's bytes
        /// cannot be read as the other.
        /// </summary>
        private string _audioFormat = "";
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"audioFormat", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string audioFormat
        {
            get { return _audioFormat; }
            set { _audioFormat = value; }
        }
        private string _imageType = "";
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"imageType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string imageType
        {
            get { return _imageType; }
            set { _imageType = value; }
        }
        private string _audioLevel = "";
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"audioLevel", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string audioLevel
        {
            get { return _audioLevel; }
            set { _audioLevel = value; }
        }
        /// <summary>
        /// audioLevel and dataProcessType are strings too, so any level or type code is sent as
        /// text.
        /// </summary>
        private string _dataProcessType = "";
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"dataProcessType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string dataProcessType
        {
            get { return _dataProcessType; }
            set { _dataProcessType = value; }
        }
        /// <summary>
        /// Screen size travels as two strings rather than ints, so a width of 480 is sent as the
        /// three characters "480" and a receiver has to parse it.
        /// </summary>
        private string _screenWidth = "";
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"screenWidth", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string screenWidth
        {
            get { return _screenWidth; }
            set { _screenWidth = value; }
        }
        private string _screenHeight = "";
        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"screenHeight", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string screenHeight
        {
            get { return _screenHeight; }
            set { _screenHeight = value; }
        }
        /// <summary>
        /// deviceCarrier keeps the "" default like its neighbours, so an unknown carrier is just
        /// absent from the message.
        /// </summary>
        private string _deviceCarrier = "";
        [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"deviceCarrier", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string deviceCarrier
        {
            get { return _deviceCarrier; }
            set { _deviceCarrier = value; }
        }
        /// <summary>
        /// deviceID, macID and openUDID are three separate identifier strings at tags 23, 24 and
        /// 29; any or all of them may be empty.
        /// </summary>
        private string _deviceID = "";
        [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"deviceID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string deviceID
        {
            get { return _deviceID; }
            set { _deviceID = value; }
        }
        private string _macID = "";
        [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"macID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string macID
        {
            get { return _macID; }
            set { _macID = value; }
        }
        /// <summary>
        /// The four credential members, tags 25 to 28, form a group of type, id, value and
        /// password, but each is serialized on its own, so a partial set is sent as it stands.
        /// </summary>
        private string _credentialType = "";
        [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name=@"credentialType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string credentialType
        {
            get { return _credentialType; }
            set { _credentialType = value; }
        }
        private string _credentialID = "";
        [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name=@"credentialID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string credentialID
        {
            get { return _credentialID; }
            set { _credentialID = value; }
        }
        private string _credentialValue = "";
        [global::ProtoBuf.ProtoMember(27, IsRequired = false, Name=@"credentialValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string credentialValue
        {
            get { return _credentialValue; }
            set { _credentialValue = value; }
        }
        private string _credentialPassword = "";
        [global::ProtoBuf.ProtoMember(28, IsRequired = false, Name=@"credentialPassword", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string credentialPassword
        {
            get { return _credentialPassword; }
            set { _credentialPassword = value; }
        }
        private string _openUDID = "";
        [global::ProtoBuf.ProtoMember(29, IsRequired = false, Name=@"openUDID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string openUDID
        {
            get { return _openUDID; }
            set { _openUDID = value; }
        }
        /// <summary>
        /// The only int member; under TwosComplement a value of 0 equals its DefaultValue and is
        /// omitted, and a negative value costs ten bytes.
        /// </summary>
        private int _ptnSource = default(int);
        [global::ProtoBuf.ProtoMember(30, IsRequired = false, Name=@"ptnSource", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ptnSource
        {
            get { return _ptnSource; }
            set { _ptnSource = value; }
        }
        /// <summary>
        /// Stores tags this contract does not declare, such as any past 30, so they are written
        /// back out when this object is serialized again.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
