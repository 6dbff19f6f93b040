/*
 * Groups two optional review summaries of the same ProtoPoiReviewDetail shape under tags 1 and 2,
 * each written as a nested length-delimited message and left null when not received; unrecognised
 * tags go to the extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiDetailReview")]
    public class ProtoPoiDetailReview : global::ProtoBuf.IExtensible
    {
        public ProtoPoiDetailReview() {}

        /// <summary>
        /// The two slots are independent: either, both or neither may be set, and a null slot is
        /// simply not written.
        /// </summary>
        private ProtoPoiReviewDetail _yelp = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"yelp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoPoiReviewDetail yelp
        {
            get { return _yelp; }
            set { _yelp = value; }
        }
        private ProtoPoiReviewDetail _tripAdvisor = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"tripAdvisor", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoPoiReviewDetail tripAdvisor
        {
            get { return _tripAdvisor; }
            set { _tripAdvisor = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
