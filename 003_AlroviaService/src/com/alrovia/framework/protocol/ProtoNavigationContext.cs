/*
 * Groups geo codes for navigation, with three lists of points as repeated fields 1, 3 and 4 and a
 * single optional destination as field 2. The lists are created with the object and exposed
 * without setters, so protobuf-net fills them by adding items, and callers must add to them rather
 * than assign. Order within each list is preserved on the wire.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name = "ProtoNavigationContext")]
    public class ProtoNavigationContext : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Readonly and never null; an empty list writes nothing, and deserializing into an
        /// existing instance appends to items already present rather than replacing them.
        /// </summary>
        private readonly System.Collections.Generic.List<ProtoGeoCode> _originFix = new System.Collections.Generic.List<ProtoGeoCode>();
        [global::ProtoBuf.ProtoMember(1, Name = "originFix", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<ProtoGeoCode> originFix
        {
            get { return _originFix; }
        }

        private ProtoGeoCode _destination;
        /// <summary>
        /// Stays null unless set; a null destination is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = "destination", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public ProtoGeoCode destination
        {
            get { return _destination; }
            set { _destination = value; }
        }
        private readonly System.Collections.Generic.List<ProtoGeoCode> _deviationFix = new System.Collections.Generic.List<ProtoGeoCode>();
        [global::ProtoBuf.ProtoMember(3, Name = "deviationFix", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<ProtoGeoCode> deviationFix
        {
            get { return _deviationFix; }
        }

        private readonly System.Collections.Generic.List<ProtoGeoCode> _currentLocation = new System.Collections.Generic.List<ProtoGeoCode>();
        [global::ProtoBuf.ProtoMember(4, Name = @"currentLocation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<ProtoGeoCode> currentLocation
        {
            get { return _currentLocation; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        #region Implementation of IExtensible
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion

    }
}
