/*
 * Holds one review as a protobuf-net message: the review text, a star rating as a double, a
 * userId, and first and last name strings. It is the element type of ProtoPoiDetail.reviews. All
 * five fields are optional, default to the empty string or zero, and are left off the wire while
 * they hold that default.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name = "ProtoPoiReview")]
    public class ProtoPoiReview : global::ProtoBuf.IExtensible
    {

        private string _reviewString = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string reviewString
        {
            get { return this._reviewString; }
            set { this._reviewString = value; }
        }

        private double _reviewStarRating = default(double);
        /// <summary>
        /// A rating of exactly 0.0 equals the default and is not written, so a zero-star review and
        /// an unrated one decode the same.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(double))]
        public double reviewStarRating
        {
            get { return this._reviewStarRating; }
            set { this._reviewStarRating = value; }
        }

        private long _userId = default(long);
        /// <summary>
        /// Zero means no user id on the wire, and any negative id is sent as a ten-byte varint.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(long))]
        public long userId
        {
            get { return this._userId; }
            set { this._userId = value; }
        }

        private string _firstName = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string firstName
        {
            get { return this._firstName; }
            set { this._firstName = value; }
        }

        private string _lastName = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string lastName
        {
            get { return this._lastName; }
            set { this._lastName = value; }
        }
        #region IExtensible
        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion

    }
}
