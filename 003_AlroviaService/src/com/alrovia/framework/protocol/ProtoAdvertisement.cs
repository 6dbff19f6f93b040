#pragma warning disable 1591, 0612
#region Designer generated code

using ProtoBuf;

namespace com.alrovia.framework.protocol{
    /// <summary>
    /// The ProtoContract Name is the message name in the contract. Renaming the C# class leaves the
    /// binary format the same. Changing or reusing a ProtoMember number breaks compatibility with
    /// data already written.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name="ProtoAdvertisement")]
    public class ProtoAdvertisement : global::ProtoBuf.IExtensible
    {











        /// <summary>
        /// Strings start as "" to match DefaultValue, so protobuf-net leaves out an empty value. A
        /// reader that finds the field missing keeps "". Field 1 is length-delimited, so its key
        /// byte is (1&lt;&lt;3)|2 = 10, and sourceAdId "ab" is written as 10, 2, 'a', 'b'. A null
        /// string is not written either, so it reads back as "".
        /// </summary>
        private string _sourceAdId = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="sourceAdId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string sourceAdId
        {
            get { return _sourceAdId; }
            set { _sourceAdId = value; }
        }

        private string _adSource = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="adSource", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string adSource
        {
            get { return _adSource; }
            set { _adSource = value; }
        }

        private string _message = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="message", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }

        private string _shortMessage = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="shortMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string shortMessage
        {
            get { return _shortMessage; }
            set { _shortMessage = value; }
        }

        /// <summary>
        /// Bools follow the same default rule. false is never written, and true costs two bytes:
        /// the key (5&lt;&lt;3)|0 = 40, then 1. A reader cannot tell a sent false from a missing
        /// field.
        /// </summary>
        private bool _payPerCall = default(bool);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="payPerCall", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
        public bool payPerCall
        {
            get { return _payPerCall; }
            set { _payPerCall = value; }
        }

        private bool _payPerClick = default(bool);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="payPerClick", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
        public bool payPerClick
        {
            get { return _payPerClick; }
            set { _payPerClick = value; }
        }

        private bool _poundEnabled = default(bool);
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="poundEnabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
        public bool poundEnabled
        {
            get { return _poundEnabled; }
            set { _poundEnabled = value; }
        }

        private bool _starEnabled = default(bool);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="starEnabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
        public bool starEnabled
        {
            get { return _starEnabled; }
            set { _starEnabled = value; }
        }

        /// <summary>
        /// eventPrice is carried as text. Nothing here parses or checks its format, so writer and
        /// reader must agree on its form.
        /// </summary>
        private string _eventPrice = "";
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="eventPrice", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string eventPrice
        {
            get { return _eventPrice; }
            set { _eventPrice = value; }
        }

        private string _adPageUrl = "";
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="adPageUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string adPageUrl
        {
            get { return _adPageUrl; }
            set { _adPageUrl = value; }
        }

        private string _buyerName = "";
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="buyerName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string buyerName
        {
            get { return _buyerName; }
            set { _buyerName = value; }
        }

        /// <summary>
        /// TwosComplement writes a plain varint. A startTime of 300 needs the key byte
        /// (12&lt;&lt;3)|0 = 96 plus two value bytes. A negative long takes ten value bytes,
        /// because the sign fills all 64 bits. Zero is the default and is not written, so 0 and a
        /// missing value read back the same.
        /// </summary>
        private long _startTime = default(long);
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="startTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(long))]
        public long startTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        private long _endTime = default(long);
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="endTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(long))]
        public long endTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        /// <summary>
        /// ranking and adType are plain ints with no enum or range check. Any int round-trips. A
        /// negative int is sign-extended, so it also takes ten value bytes.
        /// </summary>
        private int _ranking = default(int);
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name="ranking", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int ranking
        {
            get { return _ranking; }
            set { _ranking = value; }
        }

        /// <summary>
        /// Field 15 is the highest number whose key fits in one byte: (15&lt;&lt;3)|0 = 120. A
        /// field numbered 16 would need a two-byte key.
        /// </summary>
        private int _adType = default(int);
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name="adType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int adType
        {
            get { return _adType; }
            set { _adType = value; }
        }

        /// <summary>
        /// Holds fields read from the wire that this class does not declare, so they survive a read
        /// and a re-write. It stays null until protobuf-net asks for it.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// This is the explicit IExtensible member. Extensible.GetExtensionObject creates the store
        /// when createIfMissing is true and none exists yet. Otherwise it returns the current
        /// store, which may be null.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore 1591, 0612
#endregion
