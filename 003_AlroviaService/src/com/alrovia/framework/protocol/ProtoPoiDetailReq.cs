/*
 * Request message naming a place and an ad by 64-bit ids, a category, and height and width pairs
 * for a menu and a logo. The seven numeric fields sit under tags 1 through 7 and are all plain
 * varints. A field left at zero is not written at all, so a reader cannot tell zero from absent.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiDetailReq")]
    public class ProtoPoiDetailReq : global::ProtoBuf.IExtensible
    {
        public ProtoPoiDetailReq() {}

        /// <summary>
        /// TwosComplement means a plain varint: a poiId of 300 is written as key 0x08 then the
        /// bytes 0xAC 0x02, while any negative id costs ten bytes because the sign extends to 64
        /// bits.
        /// </summary>
        private long _poiId = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"poiId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long poiId
        {
            get { return _poiId; }
            set { _poiId = value; }
        }
        private long _adsId = default(long);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"adsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long adsId
        {
            get { return _adsId; }
            set { _adsId = value; }
        }
        /// <summary>
        /// The int fields use the same varint form; a negative int such as -1 is sign-extended to
        /// 64 bits on the wire and takes ten bytes rather than four.
        /// </summary>
        private int _categoryId = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"categoryId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int categoryId
        {
            get { return _categoryId; }
            set { _categoryId = value; }
        }
        /// <summary>
        /// Zero is the declared default for each size field, so leaving a dimension unset and
        /// setting it to 0 produce the same bytes, and the receiver sees 0 in both cases.
        /// </summary>
        private int _menuHeight = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"menuHeight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int menuHeight
        {
            get { return _menuHeight; }
            set { _menuHeight = value; }
        }
        private int _menuWidth = default(int);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"menuWidth", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int menuWidth
        {
            get { return _menuWidth; }
            set { _menuWidth = value; }
        }
        private int _logoHeight = default(int);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"logoHeight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int logoHeight
        {
            get { return _logoHeight; }
            set { _logoHeight = value; }
        }
        private int _logoWidth = default(int);
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"logoWidth", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int logoWidth
        {
            get { return _logoWidth; }
            set { _logoWidth = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
