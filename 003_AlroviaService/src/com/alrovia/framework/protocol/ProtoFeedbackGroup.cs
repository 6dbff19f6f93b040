/*
 * Top of the feedback tree: a version string plus a list of ProtoFeedback. Each ProtoFeedback
 * holds its own ProtoFeedbackItem list, so one serialization nests three message levels.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoFeedbackGroup")]
    public class ProtoFeedbackGroup : global::ProtoBuf.IExtensible
    {
        public ProtoFeedbackGroup() {}

        /// <summary>
        /// An empty version is omitted on the wire, so a group without one reads back with "".
        /// </summary>
        private string _version = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        /// <summary>
        /// The list instance is created once and never replaced. Callers add to it rather than
        /// assign it, and a reader merges new entries onto it.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoFeedback> _feedback = new global::System.Collections.Generic.List<ProtoFeedback>();
        [global::ProtoBuf.ProtoMember(2, Name=@"feedback", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoFeedback> feedback
        {
            get { return _feedback; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
