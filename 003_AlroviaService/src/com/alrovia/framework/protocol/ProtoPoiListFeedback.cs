/*
 * Carries feedback about a list of search results: a nested ProtoFeedback, text fields for sender,
 * transaction, search category, keyword, page and email, and a nested ProtoStop for where the
 * search was made, under tags 1 through 8. Every member is optional, values equal to their
 * defaults are omitted on write, and unrecognised tags are kept in the extension object for round
 * trips.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiListFeedback")]
    public class ProtoPoiListFeedback : global::ProtoBuf.IExtensible
    {
        public ProtoPoiListFeedback() {}

        /// <summary>
        /// Null until assigned or read; the feedback body is left out entirely when null rather
        /// than sent as an empty nested message.
        /// </summary>
        private ProtoFeedback _feedback = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"feedback", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoFeedback feedback
        {
            get { return _feedback; }
            set { _feedback = value; }
        }
        /// <summary>
        /// userAgent and transactionId sit at tags 2 and 3 here but at other tags in
        /// ProtoPoiDetailFeedback and ProtoRateMeFeedback, so bytes from one of these feedback
        /// types cannot be read as another.
        /// </summary>
        private string _userAgent = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"userAgent", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string userAgent
        {
            get { return _userAgent; }
            set { _userAgent = value; }
        }
        private string _transactionId = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"transactionId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string transactionId
        {
            get { return _transactionId; }
            set { _transactionId = value; }
        }
        private string _searchCatName = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"searchCatName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string searchCatName
        {
            get { return _searchCatName; }
            set { _searchCatName = value; }
        }
        private string _searchKeyword = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"searchKeyword", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string searchKeyword
        {
            get { return _searchKeyword; }
            set { _searchKeyword = value; }
        }
        /// <summary>
        /// Held as text, not a number: a page index of "12" is written as key 0x32, length 0x02 and
        /// bytes 0x31 0x32, and nothing here checks that the text is numeric.
        /// </summary>
        private string _pageIndex = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"pageIndex", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string pageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }
        private string _email = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"email", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }
        /// <summary>
        /// Tag 8 with wire type 2 gives key 0x42; a null searchLocation writes nothing, so readers
        /// must null-check before using it.
        /// </summary>
        private ProtoStop _searchLocation = null;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"searchLocation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoStop searchLocation
        {
            get { return _searchLocation; }
            set { _searchLocation = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
