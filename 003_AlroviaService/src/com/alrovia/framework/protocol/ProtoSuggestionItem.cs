/*
 * Pairs a displayLabel with a queryStr as a small protobuf-net message, the element type of
 * ProtoOneBoxSearchResp.suggestionItem. Both strings default to empty, are omitted from the wire
 * when empty, and read back as empty rather than null when absent.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name = "ProtoSuggestionItem")]
    public class ProtoSuggestionItem : global::ProtoBuf.IExtensible
    {

        private string _displayLabel = "";
        [global::ProtoBuf.ProtoMember(1), DefaultValue("")]
        public string displayLabel
        {
            get { return this._displayLabel; }
            set { this._displayLabel = value; }
        }

        private string _queryStr = "";
        [global::ProtoBuf.ProtoMember(2), DefaultValue("")]
        public string queryStr
        {
            get { return this._queryStr; }
            set { this._queryStr = value; }
        }
        #region IExtensible
        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion

    }
}
