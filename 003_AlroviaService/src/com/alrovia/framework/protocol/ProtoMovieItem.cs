/*
 * Pairs a name string with an optional nested ProtoMovieScheduleItem in one protobuf-net message.
 * ProtoMovieListResp holds a list of these.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoMovieItem")]
    public class ProtoMovieItem : global::ProtoBuf.IExtensible
    {
        public ProtoMovieItem() {}

        private string _name = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Null by default and left out of the output when null. A reader sets it only when field 2
        /// is present, so code using scheduleItem.showPageTimes must first check for null.
        /// </summary>
        private ProtoMovieScheduleItem _scheduleItem = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"scheduleItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoMovieScheduleItem scheduleItem
        {
            get { return _scheduleItem; }
            set { _scheduleItem = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
