/*
 * Holds one address result as a protobuf-net message: two integer coordinates, a stop type, a
 * geocoded flag and eight text parts, each property backed by a private field that starts at its
 * wire default. Serialization goes by the ProtoMember numbers, not the property names, so those
 * numbers must stay fixed and unique for both ends to decode each other. A field left at its
 * default (zero, false or the empty string) is left off the wire and reads back as that same
 * default. Fields the sender includes but this class does not declare are kept in the extension
 * object, so they survive a decode and re-encode.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name = "ProtoAddressItem")]
    public class ProtoAddressItem : global::ProtoBuf.IExtensible
    {

        private int _latitude = default(int);
        /// <summary>
        /// Field 1 is a plain int32 varint, so any negative value takes ten bytes on the wire, and
        /// a value of 0 cannot be told apart from an unset one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1), DefaultValue(default(int))]
        public int latitude
        {
            get { return this._latitude; }
            set { this._latitude = value; }
        }

        private int _lotitude = default(int);
        [global::ProtoBuf.ProtoMember(2), DefaultValue(default(int))]
        public int lotitude
        {
            get { return this._lotitude; }
            set { this._lotitude = value; }
        }

        private int _stopType = default(int);
        [global::ProtoBuf.ProtoMember(3), DefaultValue(default(int))]
        public int stopType
        {
            get { return this._stopType; }
            set { this._stopType = value; }
        }

        private bool _isGeocoded = default(bool);
        [global::ProtoBuf.ProtoMember(4), DefaultValue(default(bool))]
        public bool isGeocoded
        {
            get { return this._isGeocoded; }
            set { this._isGeocoded = value; }
        }

        private string _firstLine = "";
        /// <summary>
        /// Strings start as "" rather than null, so a reader that never received field 5 still gets
        /// an empty string and can call string methods without a null check.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5), DefaultValue("")]
        public string firstLine
        {
            get { return this._firstLine; }
            set { this._firstLine = value; }
        }

        private string _label = "";
        [global::ProtoBuf.ProtoMember(6), DefaultValue("")]
        public string label
        {
            get { return this._label; }
            set { this._label = value; }
        }

        private string _city = "";
        [global::ProtoBuf.ProtoMember(7), DefaultValue("")]
        public string city
        {
            get { return this._city; }
            set { this._city = value; }
        }

        private string _state = "";
        [global::ProtoBuf.ProtoMember(8), DefaultValue("")]
        public string state
        {
            get { return this._state; }
            set { this._state = value; }
        }

        private string _zipCode = "";
        [global::ProtoBuf.ProtoMember(9), DefaultValue("")]
        public string zipCode
        {
            get { return this._zipCode; }
            set { this._zipCode = value; }
        }

        private string _country = "";
        [global::ProtoBuf.ProtoMember(10), DefaultValue("")]
        public string country
        {
            get { return this._country; }
            set { this._country = value; }
        }

        private string _county = "";
        [global::ProtoBuf.ProtoMember(11), DefaultValue("")]
        public string county
        {
            get { return this._county; }
            set { this._county = value; }
        }

        private string _street = "";
        [global::ProtoBuf.ProtoMember(12), DefaultValue("")]
        public string street
        {
            get { return this._street; }
            set { this._street = value; }
        }
        #region IExtensible
        /// <summary>
        /// Extensible.GetExtensionObject creates this lazily, and only when createIfMissing is
        /// true, so it stays null for a message that carried no unknown fields.
        /// </summary>
        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion

    }
}
