/*
 * Describes one stored address record as a protobuf-net contract. It holds two 64-bit numbers (id
 * and createTime), nine optional strings and a repeated list of receiver strings, at tags 1 to 12.
 * Every string starts empty and every number starts at zero, and those values are left out of the
 * encoding. A record built with only a label therefore serializes to just that one field.
 * ProtoSentAddressResp carries a list of these records.
 */
namespace com.alrovia.framework.protocol
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using global::ProtoBuf;

    [ProtoContract(Name="ProtoSentAddress")]
    public class ProtoSentAddress : IExtensible
    {
        private long _id;
        private string _label = "";
        private string _street = "";
        private string _city = "";
        private string _province = "";
        private string _postalCode = "";
        private string _country = "";
        private long _createTime;
        private string _sentOn = "";
        private string _sentAt = "";
        private string _displayCityText = "";
        private readonly List<string> _receiverList = new List<string>();
        private IExtension extensionObject;

        /// <summary>
        /// A long encoded as a varint. Values up to 127 take one byte, each further seven bits adds
        /// a byte, and a negative id always takes ten.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="id", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public long id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// An empty label is the default and is never sent. A record whose label is cleared to ""
        /// reads back with no label tag at all.
        /// </summary>
        [ProtoMember(2, IsRequired=false, Name="label", DataFormat=DataFormat.Default), DefaultValue("")]
        public string label
        {
            get
            {
                return this._label;
            }
            set
            {
                this._label = value;
            }
        }

        /// <summary>
        /// street, city, province, postalCode and country are independent strings. Nothing here
        /// builds displayCityText from them, so it changes only when assigned directly.
        /// </summary>
        [ProtoMember(3, IsRequired=false, Name="street", DataFormat=DataFormat.Default), DefaultValue("")]
        public string street
        {
            get
            {
                return this._street;
            }
            set
            {
                this._street = value;
            }
        }

        [ProtoMember(4, IsRequired=false, Name="city", DataFormat=DataFormat.Default), DefaultValue("")]
        public string city
        {
            get
            {
                return this._city;
            }
            set
            {
                this._city = value;
            }
        }

        [DefaultValue(""), ProtoMember(5, IsRequired=false, Name="province", DataFormat=DataFormat.Default)]
        public string province
        {
            get
            {
                return this._province;
            }
            set
            {
                this._province = value;
            }
        }

        [ProtoMember(6, IsRequired=false, Name="postalCode", DataFormat=DataFormat.Default), DefaultValue("")]
        public string postalCode
        {
            get
            {
                return this._postalCode;
            }
            set
            {
                this._postalCode = value;
            }
        }

        [DefaultValue(""), ProtoMember(7, IsRequired=false, Name="country", DataFormat=DataFormat.Default)]
        public string country
        {
            get
            {
                return this._country;
            }
            set
            {
                this._country = value;
            }
        }

        /// <summary>
        /// A long whose unit this class does not give. sentOn and sentAt are separate strings and
        /// are not derived from it.
        /// </summary>
        [ProtoMember(8, IsRequired=false, Name="createTime", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public long createTime
        {
            get
            {
                return this._createTime;
            }
            set
            {
                this._createTime = value;
            }
        }

        [ProtoMember(9, IsRequired=false, Name="sentOn", DataFormat=DataFormat.Default), DefaultValue("")]
        public string sentOn
        {
            get
            {
                return this._sentOn;
            }
            set
            {
                this._sentOn = value;
            }
        }

        [ProtoMember(10, IsRequired=false, Name="sentAt", DataFormat=DataFormat.Default), DefaultValue("")]
        public string sentAt
        {
            get
            {
                return this._sentAt;
            }
            set
            {
                this._sentAt = value;
            }
        }

        [DefaultValue(""), ProtoMember(11, IsRequired=false, Name="displayCityText", DataFormat=DataFormat.Default)]
        public string displayCityText
        {
            get
            {
                return this._displayCityText;
            }
            set
            {
                this._displayCityText = value;
            }
        }

        /// <summary>
        /// A getter-only repeated string field. Each decoded receiver is appended to the list,
        /// duplicates included, and an empty list writes nothing for tag 12.
        /// </summary>
        [ProtoMember(12, Name="receiverList", DataFormat=DataFormat.Default)]
        public List<string> receiverList
        {
            get
            {
                return this._receiverList;
            }
        }

        /// <summary>
        /// Stores unknown tags read from the wire, so a record passed along unchanged keeps them
        /// when it is written again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
