/*
 * Defines a small protobuf-net message that holds a partner name, a partner POI id and a
 * reservable flag. It uses the same pattern as the other messages: fields with initializers,
 * numbered ProtoMember properties, and a store for fields the class does not declare.
 */
#pragma warning disable 1591, 0612
#region Designer generated code

using ProtoBuf;

namespace com.alrovia.framework.protocol{
    [global::ProtoBuf.ProtoContract(Name="ProtoOpenTableInfo")]
    public class ProtoOpenTableInfo : global::ProtoBuf.IExtensible
    {


        private string _partner = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="partner", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string partner
        {
            get { return _partner; }
            set { _partner = value; }
        }

        /// <summary>
        /// false is the default and is skipped on write. A message without field 2 and one that
        /// sends false both read as false.
        /// </summary>
        private bool _isReservable = default(bool);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="isReservable", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
        public bool isReservable
        {
            get { return _isReservable; }
            set { _isReservable = value; }
        }

        private string _partnerPoiId = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="partnerPoiId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string partnerPoiId
        {
            get { return _partnerPoiId; }
            set { _partnerPoiId = value; }
        }

        /// <summary>
        /// Keeps unknown incoming fields, so they are not dropped when this object is serialized
        /// again.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore 1591, 0612
#endregion
