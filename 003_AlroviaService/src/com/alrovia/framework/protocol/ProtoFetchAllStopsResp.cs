/*
 * Combines a status and error text with two optional ProtoStop messages, homeStops and workStops,
 * in one protobuf-net message. It also carries a list of ProtoFavoriteCategory and two lists of
 * ProtoStopPoiWrapper, favoriteStops and recentStops. Tags the reader does not recognize are kept
 * in the extension object and written back on re-serialization.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoFetchAllStopsResp")]
    public class ProtoFetchAllStopsResp : global::ProtoBuf.IExtensible
    {
        public ProtoFetchAllStopsResp() {}

        /// <summary>
        /// Status 0 is omitted. A reply holding only the error text "x" with status 0 encodes as
        /// 0x12 0x01 0x78.
        /// </summary>
        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string errorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
        /// <summary>
        /// Null is the default and is not written. On read the field stays null when field 3 is
        /// absent, so callers must test for null before using it.
        /// </summary>
        private ProtoStop _homeStops = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"homeStops", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoStop homeStops
        {
            get { return _homeStops; }
            set { _homeStops = value; }
        }
        /// <summary>
        /// Each of the two stop fields is singular. If field 4 appears twice on the wire, the
        /// reader merges the second into the first rather than keeping both.
        /// </summary>
        private ProtoStop _workStops = null;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"workStops", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoStop workStops
        {
            get { return _workStops; }
            set { _workStops = value; }
        }
        /// <summary>
        /// Categories and stop lists are stored independently. This code neither links a favorite
        /// stop to a category nor checks that any ids match.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoFavoriteCategory> _favoriteCategory = new global::System.Collections.Generic.List<ProtoFavoriteCategory>();
        [global::ProtoBuf.ProtoMember(5, Name=@"favoriteCategory", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoFavoriteCategory> favoriteCategory
        {
            get { return _favoriteCategory; }
        }
        /// <summary>
        /// favoriteStops and recentStops share an element type but use tags 6 and 7. Entries keep
        /// the order in which they were written.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoStopPoiWrapper> _favoriteStops = new global::System.Collections.Generic.List<ProtoStopPoiWrapper>();
        [global::ProtoBuf.ProtoMember(6, Name=@"favoriteStops", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoStopPoiWrapper> favoriteStops
        {
            get { return _favoriteStops; }
        }
        private readonly global::System.Collections.Generic.List<ProtoStopPoiWrapper> _recentStops = new global::System.Collections.Generic.List<ProtoStopPoiWrapper>();
        [global::ProtoBuf.ProtoMember(7, Name=@"recentStops", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoStopPoiWrapper> recentStops
        {
            get { return _recentStops; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
