/*
 * A category node holding a long id, a name, an int flags value and a list of child categories of
 * the same type, so one message can carry a whole tree of categories.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoBizCategory")]
    public class ProtoBizCategory : global::ProtoBuf.IExtensible
    {
        public ProtoBizCategory() {}

        /// <summary>
        /// An id of 0 is the default and is not written, which makes a category with id 0 look the
        /// same as one with no id.
        /// </summary>
        private long _id = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// flags goes out as a plain varint; this class gives its bits no meaning of its own and
        /// checks none of them.
        /// </summary>
        private int _flags = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"flags", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int flags
        {
            get { return _flags; }
            set { _flags = value; }
        }
        /// <summary>
        /// Self-referencing list: each child can hold its own children, and deserialization
        /// descends one level per nesting; an empty list ends a branch and writes no tag 4.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoBizCategory> _category = new global::System.Collections.Generic.List<ProtoBizCategory>();
        [global::ProtoBuf.ProtoMember(4, Name=@"category", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoBizCategory> category
        {
            get { return _category; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
