/*
 * A protobuf-net message pairing a menu's text (tag 1) with its image as raw bytes (tag 2); either
 * may be absent, leaving empty text or a null image.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiDetailMenu")]
    public class ProtoPoiDetailMenu : global::ProtoBuf.IExtensible
    {
        public ProtoPoiDetailMenu() {}

        private string _menuText = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"menuText", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string menuText
        {
            get { return _menuText; }
            set { _menuText = value; }
        }
        /// <summary>
        /// Written and read as a length-prefixed byte block with no decoding here; null leaves the
        /// field off, so readers check for null.
        /// </summary>
        private byte[] _menuImage = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"menuImage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] menuImage
        {
            get { return _menuImage; }
            set { _menuImage = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
