/*
 * Holds a time of day as hour and minute ints plus a halfDay string, under tags 1 to 3.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoCommuteAlertTime")]
    public class ProtoCommuteAlertTime : global::ProtoBuf.IExtensible
    {
        public ProtoCommuteAlertTime() {}

        /// <summary>
        /// No range checks: any int, including negatives, is accepted and sent; hour = 0 and minute
        /// = 0 are the defaults, are left off the wire and read back as 0.
        /// </summary>
        private int _hour = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"hour", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int hour
        {
            get { return _hour; }
            set { _hour = value; }
        }
        private int _minute = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"minute", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int minute
        {
            get { return _minute; }
            set { _minute = value; }
        }
        /// <summary>
        /// The class does not tie halfDay to hour; both are stored and sent exactly as given, and
        /// an empty halfDay is omitted.
        /// </summary>
        private string _halfDay = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"halfDay", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string halfDay
        {
            get { return _halfDay; }
            set { _halfDay = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
