/*
 * Carries a feedback submission with a nested ProtoFeedback and three optional text fields for
 * email, user agent and transaction id, under tags 1 to 4. Values equal to their defaults are
 * skipped when writing, and unknown tags are preserved through the extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoRateMeFeedback")]
    public class ProtoRateMeFeedback : global::ProtoBuf.IExtensible
    {
        public ProtoRateMeFeedback() {}

        private ProtoFeedback _feedback = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"feedback", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoFeedback feedback
        {
            get { return _feedback; }
            set { _feedback = value; }
        }
        /// <summary>
        /// Here email is tag 2 and userAgent tag 3, the reverse of ProtoPoiDetailFeedback; reusing
        /// another message's tag numbers would put the values into the wrong members.
        /// </summary>
        private string _email = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"email", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }
        private string _userAgent = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"userAgent", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string userAgent
        {
            get { return _userAgent; }
            set { _userAgent = value; }
        }
        private string _transactionId = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"transactionId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string transactionId
        {
            get { return _transactionId; }
            set { _transactionId = value; }
        }
        /// <summary>
        /// Created lazily: GetExtensionObject builds the store only when createIfMissing is true,
        /// so a message without unknown tags carries no extra object.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
