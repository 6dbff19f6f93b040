/*
 * Holds a repeated list of strings under field 1. ProtoMovieItem embeds this message as its
 * scheduleItem.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoMovieScheduleItem")]
    public class ProtoMovieScheduleItem : global::ProtoBuf.IExtensible
    {
        public ProtoMovieScheduleItem() {}

        /// <summary>
        /// Each string goes out as its own field-1 entry, and the entries read back in the same
        /// order. The strings are kept as text and are not parsed into times.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _showPageTimes = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(1, Name=@"showPageTimes", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> showPageTimes
        {
            get { return _showPageTimes; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
