/*
 * Carries the reply to a resource sync as a protobuf-net message: a status and error text, then
 * optional sections for service mapping, sdp, parameter version, audio and image formats, business
 * categories and their version, hot categories, ace40Template and feedback. Each member is bound
 * to a fixed tag from 1 to 12. Under protobuf-net, a member whose value equals its DefaultValue is
 * not written, so an empty string, a zero or a null section is absent from the wire and reads back
 * as that same default. Fields the contract does not declare are kept by the extension object, so
 * they survive a read followed by a rewrite.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoSyncResourceResp")]
    public class ProtoSyncResourceResp : global::ProtoBuf.IExtensible
    {
        public ProtoSyncResourceResp() {}

        /// <summary>
        /// TwosComplement writes the int as a plain varint, so small positive codes take one byte
        /// while a negative status takes ten bytes on the wire.
        /// </summary>
        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// Starts as the empty string rather than null, matching its DefaultValue, so an unset
        /// message reads back as "" and no tag 2 is written for it.
        /// </summary>
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string errorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
        /// <summary>
        /// Nested sections start as null and are skipped when null, so a reply may carry any subset
        /// of sections 3 to 12 and readers must check each for null before use.
        /// </summary>
        private ProtoServiceMapping _serviceMapping = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"serviceMapping", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoServiceMapping serviceMapping
        {
            get { return _serviceMapping; }
            set { _serviceMapping = value; }
        }
        private ProtoSdpMessage _sdp = null;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"sdp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoSdpMessage sdp
        {
            get { return _sdp; }
            set { _sdp = value; }
        }
        private string _paramsVersion = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"paramsVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string paramsVersion
        {
            get { return _paramsVersion; }
            set { _paramsVersion = value; }
        }
        private string _audioFormat = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"audioFormat", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string audioFormat
        {
            get { return _audioFormat; }
            set { _audioFormat = value; }
        }
        private string _imageType = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"imageType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string imageType
        {
            get { return _imageType; }
            set { _imageType = value; }
        }
        private ProtoBizCategory _bizCategory = null;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"bizCategory", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBizCategory bizCategory
        {
            get { return _bizCategory; }
            set { _bizCategory = value; }
        }
        /// <summary>
        /// Travels as its own tag 9 string next to bizCategory at tag 8; the two are independent
        /// members and nothing in this class keeps them in step.
        /// </summary>
        private string _bizCategoryVersion = "";
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"bizCategoryVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string bizCategoryVersion
        {
            get { return _bizCategoryVersion; }
            set { _bizCategoryVersion = value; }
        }
        private ProtoHotPoiCategoryCollection _hotCategory = null;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"hotCategory", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoHotPoiCategoryCollection hotCategory
        {
            get { return _hotCategory; }
            set { _hotCategory = value; }
        }
        private ProtoACE40Template _ace40Template = null;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"ace40Template", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoACE40Template ace40Template
        {
            get { return _ace40Template; }
            set { _ace40Template = value; }
        }
        private ProtoFeedbackGroup _feedback = null;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"feedback", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoFeedbackGroup feedback
        {
            get { return _feedback; }
            set { _feedback = value; }
        }
        /// <summary>
        /// Holds data for tags this contract does not declare; GetExtensionObject creates it only
        /// when called with createIfMissing true, so a message that never met unknown fields keeps
        /// it null.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
