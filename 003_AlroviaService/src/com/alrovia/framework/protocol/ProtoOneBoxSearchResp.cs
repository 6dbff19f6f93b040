/*
 * Carries a search response: a status code with error text, a total count held as text, four
 * result lists and two trailing strings. The lists hold ProtoSuggestionItem, ProtoAddressItem,
 * ProtoBasePoi and ProtoPoiDetail elements. Each list is created once and exposed without a
 * setter, so protobuf-net fills it by appending decoded elements in wire order. An empty list
 * writes nothing and reads back empty, never null.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name = "ProtoOneBoxSearchResp")]
    public class ProtoOneBoxSearchResp : global::ProtoBuf.IExtensible
    {

        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(1), DefaultValue(default(int))]
        public int status
        {
            get { return this._status; }
            set { this._status = value; }
        }

        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(2), DefaultValue("")]
        public string errorMessage
        {
            get { return this._errorMessage; }
            set { this._errorMessage = value; }
        }

        /// <summary>
        /// The count travels as a string, so nothing here parses it, and an absent field reads back
        /// as "" rather than "0".
        /// </summary>
        private string _totalCount = "";
        [global::ProtoBuf.ProtoMember(3), DefaultValue("")]
        public string totalCount
        {
            get { return this._totalCount; }
            set { this._totalCount = value; }
        }

		/// <summary>
		/// Because the field is readonly, callers and the deserializer share one instance, so
		/// replace its contents by clearing and adding rather than by assigning. On the wire,
		/// repeated field 4 sends each element as its own length-delimited entry.
		/// </summary>
		private readonly List<ProtoSuggestionItem> _suggestionItem = new List<ProtoSuggestionItem>();
        [global::ProtoBuf.ProtoMember(4)]
        public List<ProtoSuggestionItem> suggestionItem
        {
            get { return this._suggestionItem; }
        }

		private readonly List<ProtoAddressItem> _addressItem = new List<ProtoAddressItem>();
        [global::ProtoBuf.ProtoMember(5)]
        public List<ProtoAddressItem> addressItem
        {
            get { return this._addressItem; }
        }

		private readonly List<ProtoBasePoi> _pois = new List<ProtoBasePoi>();
        [global::ProtoBuf.ProtoMember(6)]
        public List<ProtoBasePoi> pois
        {
            get { return this._pois; }
        }

		private readonly List<ProtoPoiDetail> _sponsorPois = new List<ProtoPoiDetail>();
        /// <summary>
        /// Elements are full ProtoPoiDetail messages, so each one carries its own nested reviews,
        /// coupons and other lists.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7)]
        public List<ProtoPoiDetail> sponsorPois
        {
            get { return this._sponsorPois; }
        }

        private string _exactMatchStatus = "";
        [global::ProtoBuf.ProtoMember(8), DefaultValue("")]
        public string exactMatchStatus
        {
            get { return this._exactMatchStatus; }
            set { this._exactMatchStatus = value; }
        }

        private string _poiDetailUrl = "";
        [global::ProtoBuf.ProtoMember(9), DefaultValue("")]
        public string poiDetailUrl
        {
            get { return this._poiDetailUrl; }
            set { this._poiDetailUrl = value; }
        }
        #region IExtensible
        /// <summary>
        /// This stores fields whose numbers the class does not declare, so they can be written back
        /// out unchanged.
        /// </summary>
        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion

    }
}
