/*
 * Bundles one alert record: a ProtoCommuteAlertFreq, a ProtoCommuteAlertTime, status and alertType
 * strings and a long id, under tags 1 to 5. The two nested messages are read and written by
 * protobuf-net along with this one.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoCommuteAlertInfo")]
    public class ProtoCommuteAlertInfo : global::ProtoBuf.IExtensible
    {
        public ProtoCommuteAlertInfo() {}

        /// <summary>
        /// Both nested members start as null and stay null when their tag is absent, so code that
        /// reads freq.days or time.hour must check them first.
        /// </summary>
        private ProtoCommuteAlertFreq _freq = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"freq", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoCommuteAlertFreq freq
        {
            get { return _freq; }
            set { _freq = value; }
        }
        private ProtoCommuteAlertTime _time = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"time", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoCommuteAlertTime time
        {
            get { return _time; }
            set { _time = value; }
        }
        /// <summary>
        /// status and alertType are free strings; this class does not restrict them to any set of
        /// values, and empty is treated as unset.
        /// </summary>
        private string _status = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string status
        {
            get { return _status; }
            set { _status = value; }
        }
        private string _alertType = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"alertType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string alertType
        {
            get { return _alertType; }
            set { _alertType = value; }
        }
        /// <summary>
        /// Zero is the default and is not written; a record with id 0 reads back the same as one
        /// sent with no id.
        /// </summary>
        private long _id = default(long);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
