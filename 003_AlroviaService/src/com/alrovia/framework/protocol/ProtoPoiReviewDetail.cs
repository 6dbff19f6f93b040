/*
 * Summarises reviews from one source as a link, an average score and a count under tags 1 to 3;
 * values equal to their defaults are skipped on write.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiReviewDetail")]
    public class ProtoPoiReviewDetail : global::ProtoBuf.IExtensible
    {
        public ProtoPoiReviewDetail() {}

        private string _url = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"url", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
        /// <summary>
        /// FixedSize stores the double as eight raw bytes after key 0x11, so a rating such as 4.5
        /// keeps its exact binary value; 0.0 is the default and is not written.
        /// </summary>
        private double _avgRating = default(double);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"avgRating", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(double))]
        public double avgRating
        {
            get { return _avgRating; }
            set { _avgRating = value; }
        }
        /// <summary>
        /// Varint encoded: a count of 150 becomes key 0x18 followed by the bytes 0x96 0x01.
        /// </summary>
        private int _reviewCount = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"reviewCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int reviewCount
        {
            get { return _reviewCount; }
            set { _reviewCount = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
